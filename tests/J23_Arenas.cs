/*
 * Tests combat arenas and spawners: a forced combat area that raises a wall, centres the camera,
 * shows a boss bar and hands out a reward when its spawned enemies die, plus a continuous spawner
 * and an area enemy that spawns beside the camera. Scene sets the difficulty, floor, following
 * camera, player at (-8, 0.5) and reset manager; Arena then builds the trigger area with its wall,
 * chest reward, spawners and boss bar. The fields share the player, boss bar and camera across
 * helpers and tests, so Scene must run before Arena.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J23_Arenas : GameTest
{
    PlatformingController pc;
    BossHealth bar;
    Camera cam;

    void Scene(Difficulty.Level level = Difficulty.Level.medium)
    {
        Difficulty.DifficultyLevel = level;
        AddFloatingNumbers();
        Floor(80);
        cam = new GameObject("Cam", typeof(Camera), typeof(CameraFollow)).GetComponent<Camera>();
        pc = Player(new Vector2(-8, 0.5f));
        AddResetManager(pc);
    }

    ForcedCombatArea Arena(int enemies)
    {
        // ArenaBorders is later read through its static Instance, so it must exist before the area
        // activates.
        new GameObject("Borders", typeof(ArenaBorders));
        var grunt = Host.Prefab("Grunt");
        grunt.AddComponent<SpriteRenderer>();
        grunt.AddComponent<Health>().MaxHP = 8;
        var go = Inactive("Arena", new Vector2(0, 2));
        // An 8 by 3 trigger centred at (0, 2) spans x -4 to 4, so the player at -8 starts outside
        // it.
        go.AddComponent<BoxCollider2D>().size = new Vector2(8, 3);
        go.GetComponent<Collider2D>().isTrigger = true;
        var area = go.AddComponent<ForcedCombatArea>();
        // The wall starts inactive; the tests read its activeSelf to tell whether the fight is
        // running.
        area.Wall = Block("Wall", new Vector2(6, 2), new Vector2(1, 4));
        area.Wall.SetActive(false);
        area.Reward = Host.Prefab("Chest");
        // Each spawner gets the same grunt prefab; the spawner count is the number of enemies that
        // must die.
        area.enemies = new EnemySpawner[enemies];
        for (int i = 0; i < enemies; i++)
        {
            area.enemies[i] = new GameObject("Spawner").AddComponent<EnemySpawner>();
            area.enemies[i].Prefab = grunt;
        }
        go.SetActive(true);
        var ui = Inactive("BossBar");
        bar = ui.AddComponent<BossHealth>();
        bar.Portrait = new GameObject("Portrait").AddComponent<Image>();
        // The boss bar's first child is the one the tests check to see whether the bar is showing.
        new GameObject("Fill").transform.SetParent(ui.transform);
        ui.SetActive(true);
        return area;
    }

    /// <summary>
    /// Kills the creature the spawner produced, with a strike large enough to finish it.
    /// </summary>
    static void Kill(EnemySpawner s) => s.Creature.GetComponent<Health>().Strike(new AttackData { Damage = 99 });

    [Fact]
    public void J23_arena_locks_walls_camera_and_boss_bar_until_its_enemies_die()
    {
        Scene();
        var area = Arena(2);
        var tex = new Texture2D(1, 1);
        area.HealthSprites = new Sprite[3];
        for (int i = 0; i < 3; i++) area.HealthSprites[i] = Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero);
        Host.Run(0.5f);
        // Before the player enters, the bar's first child must stay hidden.
        Assert.False(bar.transform.GetChild(0).gameObject.activeSelf);
        Hold(pc, Vector2.right, 80);
        Host.Run(1);
        Assert.True(area.Wall.activeSelf);
        Assert.True(bar.enabled && bar.transform.GetChild(0).gameObject.activeSelf);
        // The portrait is expected to track how many enemies remain: with 2 alive it shows
        // HealthSprites[2], with 1 alive HealthSprites[1].
        Assert.Same(area.HealthSprites[2], bar.Portrait.sprite);
        Assert.Equal(0, cam.transform.position.x, 1);
        Assert.Equal(2, cam.transform.position.y, 1);
        // While the fight runs the camera is expected to lock onto the arena centre (0, 2) and the
        // borders to move to x 0.
        Assert.Equal(0, ArenaBorders.Instance.transform.position.x);

        Kill(area.enemies[0]);
        Host.Step();
        Assert.Same(area.HealthSprites[1], bar.Portrait.sprite);
        Assert.True(area.Wall.activeSelf);
        Kill(area.enemies[1]);
        Host.Run(1);
        Assert.False(area.Wall.activeSelf);
        Assert.False(bar.enabled || bar.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Chest(Clone)");
        Assert.False(area.GetComponent<Collider2D>().enabled);
        Assert.True(area.enemies[0].Blocked);
        // After clearing, the trigger is disabled, the spawners are blocked, and the camera
        // follows the player again.
        Assert.Equal(pc.transform.position.x, cam.transform.position.x, 1);
        Assert.Empty(Host.Exceptions);
    }

    void Enter()
    {
        // Puts the player back outside the arena, then walks them right into the trigger.
        pc.transform.position = new Vector3(-8, 0.5f);
        Host.Step(2);
        Hold(pc, Vector2.right, 80);
        Host.Step(5);
    }

    [Fact]
    public void Cleared_arena_stays_open_on_hard_and_a_reset_fails_a_running_fight()
    {
        Scene(Difficulty.Level.hard);
        var area = Arena(1);
        int fails = 0;
        area.OnFail_UE.AddListener(() => fails++);
        Enter();
        Kill(area.enemies[0]);
        Host.Step();
        Enter();
        Assert.False(area.Wall.activeSelf);
        Assert.False(bar.enabled);
        // On hard a cleared arena keeps its trigger enabled but does not restart the fight when
        // entered.
        Assert.True(area.GetComponent<Collider2D>().enabled);
        Object.FindObjectOfType<ResetManager>().Reset();
        Host.Step();
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Chest(Clone)");
        // A reset removes the reward chest and brings the spawned enemy back.
        Assert.True(area.enemies[0].IsAlive);
        Enter();
        Assert.True(area.Wall.activeSelf && bar.enabled);
        Object.FindObjectOfType<ResetManager>().Reset();
        Host.Run(1);
        // Resetting during a running fight should fire OnFail exactly once and drop the wall and
        // bar.
        Assert.Equal(1, fails);
        Assert.False(area.Wall.activeSelf || bar.enabled);
        Assert.Equal(pc.transform.position.x, cam.transform.position.x, 1);
    }

    [Fact]
    public void Continuous_spawner_keeps_its_pace_and_each_spawn_lives_only_its_lifetime()
    {
        Scene();
        var go = Inactive("Nest", new Vector2(3, 3));
        var cs = go.AddComponent<ContinousSpawner>();
        cs.Prefab = Host.Prefab("Bat");
        cs.cooldown = 1;
        cs.LifeTime = 2.5f;
        go.SetActive(true);
        Host.Step();
        Assert.Equal(1, go.transform.childCount);
        Host.Run(5.2f);
        // Worked example with cooldown 1 and lifetime 2.5: spawns around t = 0, 1, 2, 3, 4 and 5
        // each die 2.5 s later, so at about 5.2 s only the last three are alive.
        Assert.Equal(3, go.transform.childCount);
        go.transform.position += Vector3.right;
        // Spawns are children of the nest, so moving it from x 3 to 4 moves the first child to x
        // 4.
        Assert.Equal(4, go.transform.GetChild(0).position.x);
    }

    [Fact]
    public void Area_enemy_on_hard_spawns_one_at_once_then_up_to_its_limit_beside_the_camera()
    {
        Scene(Difficulty.Level.hard);
        // Turning off player push keeps the player in place so the spawn position is judged
        // against a fixed camera.
        pc.push = false;
        var go = Inactive("Ambush", new Vector2(0, 2));
        go.AddComponent<BoxCollider2D>().size = new Vector2(20, 3);
        go.GetComponent<Collider2D>().isTrigger = true;
        var ghost = Host.Prefab("Ghost");
        ghost.AddComponent<BoxCollider2D>();
        go.AddComponent<AreaEnemy>().Prefab = ghost;
        go.SetActive(true);
        Host.Step(20);
        var ghosts = Object.FindObjectsOfType<Transform>();
        var first = System.Array.Find(ghosts, t => t.name == "Ghost(Clone)");
        // The first ghost should appear 8 units right of the camera, within 0.5 either way.
        Assert.Equal(cam.transform.position.x + 8, first.position.x, 0);
        Assert.InRange(first.position.y, 0.5f, 1.5f);
        Host.Run(10);
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Ghost(Clone)").Length);
        Object.Destroy(first.gameObject);
        Host.Step(40);
        // Destroying one ghost is expected to let a replacement spawn, keeping the count at the
        // limit of 2.
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Ghost(Clone)").Length);
        Assert.Empty(Host.Exceptions);
    }
}
