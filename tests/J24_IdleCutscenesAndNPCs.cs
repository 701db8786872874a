/*
 * Tests an idle cutscene, a talking NPC, a guide that takes over the player, and a dance party
 * triggered by crouching. In the first test an IdleInteractionStarter waits for the spawner's
 * creature, binds its Animator to the enemy dialogue track, and the timeline plays until the
 * player comes close enough to wake the enemy. The other tests check that an idle scene with
 * nothing to bind raises no exceptions, that FollowMe drives the player's movement until it is
 * deactivated, and that DanceParty's Dancing flag follows quick crouches.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class J24_IdleCutscenesAndNPCs : GameTest
{
    [Fact]
    public void J24_idle_scene_plays_on_the_spawned_enemy_until_it_wakes_and_the_npc_turns_to_the_player()
    {
        Floor(40);
        var pc = Player(new Vector2(-8.5f, 0.5f));
        AddResetManager(pc);
        var npc = new GameObject("Npc", typeof(Animator), typeof(NPCAnimator));
        npc.transform.position = new Vector3(-6, 0.5f);
        var enemy = Host.Prefab("Enemy");
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<Health>();
        enemy.AddComponent<MobileEnemy>();
        enemy.AddComponent<AggroRadius>();
        enemy.AddComponent<BasicAI>();
        var spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
        spawner.transform.position = new Vector3(2.5f, 0.5f);
        spawner.Prefab = enemy;
        var idle = new GameObject("Idle", typeof(PlayableDirector)).AddComponent<IdleInteraction>();
        idle.PlayableDirector = idle.GetComponent<PlayableDirector>();
        idle.PlayableDirector.playableAsset = idle.TimelineAsset = new TimelineAsset { fixedDuration = 60 };
        idle.TimelineAsset.CreateTrack<DialogueTrack>("Player");
        var track = idle.TimelineAsset.CreateTrack<DialogueTrack>("Enemy");
        // Index 1 selects the "Enemy" track, created after the "Player" track at index 0.
        idle.EnemyTrackIndex = 1;
        var starter = Inactive("Starter").AddComponent<IdleInteractionStarter>();
        starter.IdleInteraction = idle;
        starter.EnemySpawner = spawner;
        starter.gameObject.SetActive(true);

        Host.Step(5);
        Assert.True(idle.PlayableDirector.playing);
        // Once playing, the director's binding for the enemy track must be the spawned creature's
        // Animator, not the prefab's.
        Assert.Same(spawner.Creature.GetComponent<Animator>(), idle.PlayableDirector.bindings[track]);
        // The player at -8.5 starts near enough to the NPC at -6 to set PlayerClose.
        Assert.True(npc.GetComponent<Animator>().bools["PlayerClose"]);
        Hold(pc, Vector2.right, 60);
        // After the player walks past the NPC to its right, the NPC is expected to face right,
        // with Forward equal to 1.
        Assert.Equal(1, npc.transform.Forward());
        Assert.True(idle.PlayableDirector.playing);
        Hold(pc, Vector2.right, 60);
        Host.Step(20);
        // Walking on toward the enemy should wake it and stop the idle timeline, and the player
        // leaving the NPC clears PlayerClose.
        Assert.False(idle.PlayableDirector.playing);
        Assert.False(npc.GetComponent<Animator>().bools["PlayerClose"]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Idle_scene_waits_without_errors_for_an_enemy_to_spawn()
    {
        new GameObject("Idle", typeof(PlayableDirector)).AddComponent<IdleInteraction>();
        Host.Step(3);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Guide_takes_over_the_player_walks_and_jumps_them_after_it_and_hands_control_back()
    {
        Floor(40);
        var pc = Player(new Vector2(-3, 0.5f));
        Host.Step(2);
        var guide = new GameObject("Guide", typeof(FollowMe));
        guide.transform.position = new Vector3(2, 0.5f);
        Host.Perform(InputOf(pc), "Move", Vector2.left);
        Host.Step(1);
        // The guide overrides the held left input, so the player must not move left of the start.
        Assert.True(pc.transform.position.x >= -3);
        Host.Run(2);
        // Within 2 seconds the player should reach the guide's x of 2, within 0.5.
        Assert.Equal(2, pc.transform.position.x, 0);
        guide.transform.position = new Vector3(2, 2.5f);
        float top = 0;
        // Raising the guide to y 2.5 should make the player jump; the peak height over 30 frames
        // is tracked.
        for (int i = 0; i < 30; i++, Host.Step()) top = Mathf.Max(top, pc.transform.position.y);
        Assert.True(top > 1.2f);
        guide.SetActive(false);
        Host.Run(1.5f);
        // Once the guide is inactive the left input still held takes effect, moving the player
        // left of x 0.
        Assert.True(pc.transform.position.x < 0);
    }

    [Fact]
    public void Dancing_needs_more_than_six_quick_crouches_and_fades_when_they_stop()
    {
        var pc = Player(Vector2.zero);
        var party = Inactive("Party").AddComponent<DanceParty>();
        party.Animator = party.gameObject.AddComponent<Animator>();
        party.gameObject.SetActive(true);
        Host.Step(3);
        for (int i = 0; i < 4; i++)
        {
            // Dancing must still be off before the fourth downward tap and on right after it.
            if (i == 3) Assert.False(party.Animator.bools["Dancing"]);
            Tap(pc, "Move", Vector2.down);
            Host.Step();
        }
        Assert.True(party.Animator.bools["Dancing"]);
        Host.Run(1);
        // Without more crouches the flag is expected to clear within one second.
        Assert.False(party.Animator.bools["Dancing"]);
    }
}
