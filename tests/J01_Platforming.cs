/*
 * Runs player platforming scenarios frame by frame in the stepped host. Each test builds geometry
 * from blocks, tilemaps or a circle hill, spawns a player, drives input with Host.Perform,
 * Host.Release, Tap and Hold, advances time with Host.Step, and then asserts on the controller's
 * position, momentum and state flags. Until and Peak are the shared loops that most tests use to
 * wait for a state or to measure jump height.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class J01_Platforming : GameTest
{
    /// <summary>
    /// Checks done before every step, so a condition that already holds costs no frame. After the
    /// cap (300 frames by default) it returns without failing, so a timeout shows up in the next
    /// assertion rather than here.
    /// </summary>
    static void Until(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Step(1);
    }

    /// <summary>
    /// Samples y before each step: the first sample is the current position, and the step after the
    /// last sample is never measured. With frames = 0 it returns float.MinValue.
    /// </summary>
    static float Peak(Component c, int frames)
    {
        float peak = float.MinValue;
        for (int i = 0; i < frames; i++, Host.Step(1)) peak = Mathf.Max(peak, c.transform.position.y);
        return peak;
    }

    static void Ledge(Vector2 at, bool hangOnly = false)
    {
        var ledge = Block("Ledge", at, Vector2.one, "Ledges", true);
        ledge.AddComponent<WallGrabPoint>().HangOnly = hangOnly;
        ledge.transform.SetForward(1);
    }

    // A round hill: its sides are slopes up to 37 degrees.
    static void Hill(string layer)
    {
        var hill = new GameObject("Hill") { layer = LayerMask.NameToLayer(layer) };
        hill.transform.position = new Vector2(6, -4);
        // The circle is centred at (6, -4) with radius 5, so its top is at y 1 above x 6. It
        // crosses y 0 at x 3 and x 9 (dx 3, dy 4), where the surface leans about 36.9 degrees from
        // flat.
        hill.AddComponent<CircleCollider2D>().radius = 5;
    }

    [Fact]
    public void J01_player_lands_walks_jumps_a_gap_and_climbs_a_ledge()
    {
        Floor(10);
        Block("Wall", new Vector2(9.5f, 0), new Vector2(4, 3));
        Ledge(new Vector2(7, 1.5f));
        var pc = Player(new Vector2(0, 3), typeof(PlatformingAnimator));
        Host.Step(60);
        Assert.True(pc.Grounded);
        // A grounded player rests 0.5 above a surface top, which is the offset later asserts rely
        // on, such as 2 on the wall top and 1.7 on the shelf.
        Assert.Equal(0.5f, pc.transform.position.y, 2);

        Host.Perform(InputOf(pc), "Move", Vector2.right);
        Until(() => pc.OnEdge);
        Tap(pc, "Jump");
        Until(() => pc.LedgeGrabDuration > 0);
        // The wall spans x 7.5 to 11.5 with its top at 1.5, and the one-unit ledge sits just left
        // of that corner. The grab snaps the player exactly to the ledge centre.
        Assert.Equal(new Vector3(7, 1.5f), pc.transform.position);
        Assert.True(pc.GetComponent<Animator>().bools["OnLedge"]);

        Host.Step(90);
        Assert.True(pc.Grounded);
        Assert.Equal(2f, pc.transform.position.y, 2);
        // After climbing, the player stands on the wall top (1.5 + 0.5) and well past its left
        // edge.
        Assert.True(pc.transform.position.x > 9);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Jump_press_is_buffered_briefly_coyote_time_is_short_and_down_makes_a_long_jump()
    {
        Block("Floor", new Vector2(-5, -0.5f), new Vector2(30, 1));
        Block("Pit", new Vector2(20, -5.5f), new Vector2(20, 1));
        var pc = Player(new Vector2(0, 3));
        var input = InputOf(pc);

        // The jump is tapped while still falling, so this assertion passes only if the press is
        // kept until landing.
        Until(() => pc.transform.position.y < 1);
        Tap(pc, "Jump");
        Assert.True(Peak(pc, 40) > 1.5f);
        Until(() => pc.Grounded);
        pc.transform.position = new Vector3(0, 3);
        // This press comes earlier, at y 2.6. Peak < 0.6 after landing shows the press has expired
        // by then.
        Until(() => pc.transform.position.y < 2.6f);
        Tap(pc, "Jump");
        Until(() => pc.Grounded);
        Assert.True(Peak(pc, 30) < 0.6f);

        Host.Perform(input, "Move", Vector2.right);
        Host.Step(20);
        float x = pc.transform.position.x;
        Tap(pc, "Jump");
        float high = Peak(pc, 30) - 0.5f;
        Until(() => pc.Grounded);
        float far = pc.transform.position.x - x;
        Host.Perform(input, "Move", new Vector2(1, -1).normalized);
        Host.Step(10);
        x = pc.transform.position.x;
        Tap(pc, "Jump");
        // Holding down-right gives a jump under 70 % of the plain running jump's height that still
        // lands farther.
        Assert.True(Peak(pc, 30) - 0.5f < high * 0.7f);
        Until(() => pc.Grounded);
        Assert.True(pc.transform.position.x - x > far);

        Host.Perform(input, "Move", Vector2.right);
        // The floor ends at x 10 (centre -5, width 30), so this waits for the first airborne frame
        // past the edge. The jump still works there, but 12 frames later it does not, and the
        // player keeps falling.
        Until(() => !pc.Grounded && pc.transform.position.x > 10);
        Tap(pc, "Jump");
        Assert.True(Peak(pc, 20) > 1);
        pc.transform.position = new Vector3(8, 0.5f);
        Until(() => !pc.Grounded && pc.transform.position.x > 10);
        Host.Step(12);
        Tap(pc, "Jump");
        Assert.True(pc.VMomentum < -2);
    }

    [Fact]
    public void Stairs_are_only_taken_holding_up_and_semi_solids_are_jumped_through()
    {
        Floor(30);
        Block("Shelf", new Vector2(-4, 1.1f), new Vector2(3, 0.2f), "SemiSolid");
        Hill("Stairs");
        var pc = Player(new Vector2(0, 0.5f));
        pc.Stairs = LayerMask.GetMask("Stairs");
        pc.SemiSolids = LayerMask.GetMask("SemiSolid");
        var input = InputOf(pc);

        Host.Perform(input, "Move", Vector2.right);
        Until(() => pc.transform.position.x > 6);
        Assert.Equal(0.5f, pc.transform.position.y, 2);
        pc.transform.position = new Vector3(0, 0.5f);
        Host.Perform(input, "Move", new Vector2(1, 1).normalized);
        Until(() => pc.transform.position.x > 6);
        // The shelf top is at 1.2 and the hill top at 1. Holding up lifts the player onto the
        // Stairs hill (1 + 0.5), while walking right alone keeps y at 0.5 through it.
        Assert.Equal(1.5f, pc.transform.position.y, 2);
        Assert.True(pc.OnStairs);

        Host.Release(input, "Move");
        pc.transform.position = new Vector3(-4, 0.5f);
        Host.Step(10);
        Tap(pc, "Jump");
        Host.Step(60);
        Assert.True(pc.Grounded);
        Assert.Equal(1.7f, pc.transform.position.y, 2);
    }

    [Fact]
    public void Slippery_slope_slides_the_player_down_and_a_jump_launches_off_it()
    {
        Floor(30);
        Hill("Solid");
        Block("Ice", new Vector2(9, 1), new Vector2(4, 4), "PhysicsTriggers", true).AddComponent<PhysicsZone>().Slippery = true;
        Block("Pool", new Vector2(5, 1), Vector2.one, "Water", true);
        var pc = Player(new Vector2(5, 2));
        Host.Step(60);
        Assert.True(pc.Grounded);
        // The hill top here is not slippery, so the player stays at x 5. The Pool block
        // overlapping the player sets Swimming.
        Assert.Equal(5f, pc.transform.position.x, 2);
        Assert.True(pc.Swimming);

        pc.transform.position = new Vector3(7.2f, 2);
        Host.Step(60);
        // The Ice block covers x 7 to 11, so from x 7.2 the hill slope inside it slides the player
        // further right.
        Assert.True(pc.Sliding);
        Assert.True(pc.transform.position.x > 8);
        Tap(pc, "Jump");
        Host.Step(6);
        Assert.Equal(5f, pc.HMomentum, 1);
        Assert.True(pc.VMomentum > 0);
    }

    [Fact]
    public void Hang_only_ledge_holds_the_player_who_drops_with_down_or_leaps_away_with_jump()
    {
        Floor(30);
        Block("Wall", new Vector2(10, 0), new Vector2(4, 3));
        Ledge(new Vector2(7.5f, 1.5f), true);
        var pc = Player(new Vector2(7.5f, 1.9f));
        var input = InputOf(pc);
        Host.Step(30);
        // With no input the player falls past the hang-only ledge (x 7 to 8) to the floor.
        // Pressing toward the wall is what makes the grab.
        Assert.Equal(0.5f, pc.transform.position.y, 2);
        pc.transform.position = new Vector3(7.5f, 1.9f);
        Host.Perform(input, "Move", Vector2.right);
        Until(() => pc.LedgeGrabDuration > 0);
        Host.Perform(input, "Move", Vector2.up);
        Host.Step(60);
        // Holding up on a hang-only ledge keeps the player hanging instead of climbing.
        Assert.Equal(new Vector3(7.5f, 1.5f), pc.transform.position);
        Assert.True(pc.LedgeGrabDuration > 0.7f);

        Hold(pc, Vector2.down, 40);
        Assert.True(pc.Grounded);
        Assert.True(pc.transform.position.x < 7);

        pc.transform.position = new Vector3(7.5f, 1.9f);
        Host.Perform(input, "Move", Vector2.right);
        Until(() => pc.LedgeGrabDuration > 0);
        Host.Release(input, "Move");
        Host.Step(10);
        Tap(pc, "Jump");
        Host.Step(10);
        Assert.False(pc.FaceRight);
        Assert.True(pc.transform.position.y > 1.8f);
        Assert.True(pc.transform.position.x < 7);
    }

    [Fact]
    public void Ledge_markers_go_on_open_tops_of_terrain_edges_but_not_beside_excluded_tiles()
    {
        var grid = new GameObject("Grid");
        var terrain = grid.AddComponent<Tilemap>();
        var semi = new GameObject("Semi").AddComponent<Tilemap>();
        Tile rock = ScriptableObject.CreateInstance<Tile>(), spike = ScriptableObject.CreateInstance<Tile>();
        Tile deco = ScriptableObject.CreateInstance<Tile>(), plank = ScriptableObject.CreateInstance<Tile>();
        deco.colliderType = Tile.ColliderType.None;
        for (int x = 0; x < 10; x++) terrain.SetTile(new Vector3Int(x, 0, 0), rock);
        terrain.SetTile(new Vector3Int(3, 1, 0), rock);
        terrain.SetTile(new Vector3Int(4, 1, 0), rock);
        terrain.SetTile(new Vector3Int(6, 1, 0), spike);
        semi.SetTile(new Vector3Int(3, 2, 0), deco);
        semi.SetTile(new Vector3Int(8, 1, 0), plank);
        var list = ScriptableObject.CreateInstance<LedgeExlusionList>();
        list.Exlude = new System.Collections.Generic.List<TileBase> { spike };
        var prefab = Host.Prefab("LedgeMarker");
        prefab.AddComponent<WallGrabPoint>();
        var gen = new GameObject("Ledges").AddComponent<LedgeGeneration>();
        gen.Terrain = terrain;
        gen.SemiSolid = semi;
        gen.Prefab = prefab.transform;
        gen.Exluded = list;

        // Generate is called twice and the count still matches, so regenerating does not add
        // duplicate markers. Markers are children of gen and are sorted by x for the ordered array
        // compare.
        gen.Generate();
        gen.Generate();
        var spots = gen.transform.Cast<Transform>().Select(t => (Vector2)t.position).OrderBy(p => p.x).ToArray();
        // No marker appears at x 5.5 or 6.5, beside the excluded spike at cell (6, 1).
        Assert.Equal(new[] { new Vector2(2.5f, 1.5f), new Vector2(4.5f, 1.5f), new Vector2(7.5f, 1.5f), new Vector2(8.5f, 1.5f), new Vector2(9.5f, 0.5f) }, spots);
        gen.SemiSolid = null;
        gen.Generate();
        // Without the semi-solid tilemap, two of the five markers disappear.
        Assert.Equal(3, gen.transform.childCount);
    }

    [Fact]
    public void Stick_half_tilt_walks_slowly_and_down_diagonal_crouches_in_place()
    {
        NewInputSystem.DiagonalCrouch = true;
        Floor(30);
        var pc = Player(new Vector2(0, 0.5f), typeof(PlatformingAnimator));
        var input = InputOf(pc);
        Host.Step(1);
        Host.Perform(input, "Move", new Vector2(0.5f, 0));
        Host.Step(30);
        // Half tilt gives 0.35 × 3.5 = 1.225. A tilt of 0.2, or a mostly-up stick, gives no
        // movement.
        Assert.Equal(0.35f * 3.5f, pc.HMomentum, 2);
        Host.Perform(input, "Move", new Vector2(0.2f, 0));
        Host.Step(30);
        Assert.Equal(0, pc.HMomentum);
        Host.Perform(input, "Move", new Vector2(0.3f, 0.95f));
        Host.Step(30);
        Assert.Equal(0, pc.HMomentum);
        Host.Perform(input, "Move", new Vector2(1, -1).normalized);
        Host.Step(30);
        Assert.True(pc.Crouching);
        Assert.True(pc.GetComponent<Animator>().bools["Crouching"]);
        Assert.Equal(0, pc.HMomentum);
    }
}
