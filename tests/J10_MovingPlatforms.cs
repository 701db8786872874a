/*
 * Checks moving platforms. Each test builds an object inactive, sets its fields, activates it,
 * then steps time and reads positions. The lift tests use MakeLift: a Lift at x 10 with height 4,
 * whose trolley is a separate transform read by Y. Their timings expect a full run to finish
 * within seven seconds. The freeform lift, swing and minecart tests each build their own object
 * and check path shape, radius and arc, or hit lag, damage and reset.
 */
using UnityEngine;
using Xunit;

public class J10_MovingPlatforms : GameTest
{
    static Lift MakeLift()
    {
        var go = Inactive("Lift", new Vector3(10, 0));
        var lift = go.AddComponent<Lift>();
        lift.height = 4;
        lift.trolley = new GameObject("Trolley").transform;
        go.SetActive(true);
        return lift;
    }

    /// <summary>
    /// World y of the trolley, which Lift moves between 0 and height.
    /// </summary>
    static float Y(Lift lift) => lift.trolley.position.y;

    [Fact]
    public void J10_lift_carries_the_trolley_up_and_back_down()
    {
        Player(new Vector2(0, 0.5f));
        var lift = MakeLift();
        Host.Step(2);
        lift.Move();
        // Half of the seven seconds must leave the trolley between 0.5 and 3.5, still moving.
        Host.Run(3.5f);
        Assert.InRange(Y(lift), 0.5f, 3.5f);
        Host.Run(3.5f);
        Assert.Equal(4f, Y(lift), 3);
        lift.Move();
        Host.Run(7);
        Assert.Equal(0f, Y(lift), 3);
    }

    [Fact]
    public void Lift_moves_from_where_MoveInstantly_put_it_timed_by_the_farther_end()
    {
        Player(new Vector2(0, 0.5f));
        var lift = MakeLift();
        Host.Step(2);
        // MoveInstantly takes a fraction of height: 1 gives y 4, and 0.25 gives 0.25 × 4 = 1.
        lift.MoveInstantly(1);
        Assert.Equal(4f, Y(lift), 3);
        lift.Move();
        Host.Run(7);
        Assert.Equal(0f, Y(lift), 3);

        lift.MoveInstantly(0.25f);
        Assert.Equal(1f, Y(lift), 3);
        // From 1 to 4 is three quarters of the travel, and the test expects arrival between 4.8
        // and 5.4 seconds, which fits 0.75 × 7 = 5.25.
        lift.Move();
        Host.Run(4.8f);
        Assert.True(Y(lift) < 3.99f);
        Host.Run(0.6f);
        Assert.Equal(4f, Y(lift), 3);

        // Two calls in the same frame with the trolley at the top; it must be back at 0 after
        // seven seconds.
        lift.Move(0);
        lift.Move(1);
        Host.Run(7);
        Assert.Equal(0f, Y(lift), 3);
    }

    [Fact]
    public void Freeform_lift_comes_to_the_players_end_along_its_sag()
    {
        Block("Low", new Vector2(0, -0.5f), new Vector2(3, 1));
        // A high ledge under the top anchor at (20, 8), where the player is later placed.
        Block("High", new Vector2(20, 7.5f), new Vector2(3, 1));
        var pc = Player(new Vector2(0, 0.5f));
        var go = Inactive("Freeform");
        var lift = go.AddComponent<LiftFreeform>();
        lift.comesToPlayer = true;
        // Slack of the path; the sag check below expects its lowest dip to be about 2.
        lift.hang = 2;
        lift.trolley = new GameObject("Trolley").transform;
        lift.BottomAnchor = new GameObject("A").transform;
        lift.TopAnchor = new GameObject("B").transform;
        lift.TopAnchor.position = new Vector3(20, 8);
        go.SetActive(true);
        Host.Run(2);
        // While the player is at the low end, the trolley stays at the bottom anchor, the origin.
        Assert.Equal(Vector3.zero, lift.trolley.position);

        // Moving the player to the high ledge must call the trolley to the top anchor.
        pc.transform.position = new Vector3(20, 8.5f);
        float lowest = 0;
        for (int i = 0; i < 480; i++)
        {
            Host.Step();
            var p = lift.trolley.position;
            // The anchors are (0,0) and (20,8), so the straight line is y = 0.4x, since 8 / 20 =
            // 0.4. p.y − 0.4 p.x is how far the trolley dips below that line, and the lowest value
            // must be about −2.
            lowest = Mathf.Min(lowest, p.y - p.x * 0.4f);
        }
        Assert.Equal(new Vector3(20, 8), lift.trolley.position);
        Assert.InRange(lowest, -2.01f, -1.9f);
    }

    [Fact]
    public void Swing_keeps_its_radius_and_swings_angle_either_side()
    {
        var go = Inactive("Swing", new Vector3(0, 5));
        var swing = go.AddComponent<Swing>();
        swing.swing = new GameObject("Seat").transform;
        swing.radius = 3;
        // With radius 3 and angle π/6, the seat swings out to 3 × sin(π/6) = 1.5 either side.
        swing.angle = Mathf.PI / 6;
        go.SetActive(true);
        Host.Step(2);
        float min = 0, max = 0;
        for (int i = 0; i < 400; i++)
        {
            Host.Step();
            var d = swing.swing.position - go.transform.position;
            Assert.Equal(3f, d.magnitude, 3);
            // The seat stays below the pivot at a fixed distance of 3 on every frame.
            Assert.True(d.y < 0);
            min = Mathf.Min(min, d.x);
            max = Mathf.Max(max, d.x);
        }
        Assert.Equal(1.5f, max, 2);
        Assert.Equal(-1.5f, min, 2);
    }

    [Fact]
    public void Minecart_struck_rolls_after_hit_lag_hurts_what_it_meets_and_resets()
    {
        AddFloatingNumbers();
        Floor(40);
        var pc = Player(new Vector2(-8, 0.5f));
        AddResetManager(pc);

        var go = Inactive("Cart", new Vector3(0, 0.5f), "Enemy");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        var hp = go.AddComponent<Health>();
        var cart = go.AddComponent<Minecart>();
        cart.sprites = new Sprite[1];
        var box = Block("CartHitbox", new Vector2(0, 0.5f), new Vector2(1.2f, 1), "Hitbox", true);
        box.transform.SetParent(go.transform);
        cart.PassiveHitbox = box.AddComponent<PassiveHitbox>();
        cart.PassiveHitbox.Collider = box.GetComponent<Collider2D>();
        go.SetActive(true);

        var target = Block("Crate", new Vector2(3, 0.5f), Vector2.one, "Enemy");
        target.AddComponent<SpriteRenderer>();
        var crate = target.AddComponent<Health>();
        Host.Step(4);

        // A strike with force 6 is expected to leave HMomentum at 7.
        hp.Strike(new AttackData { Damage = 1, ForceAndDirection = 6, Source = pc.gameObject });
        Assert.Equal(7f, cart.HMomentum, 3);
        // During nine frames of hit lag the cart must not move.
        Host.Step(9);
        Assert.Equal(0f, go.transform.position.x, 3);
        Host.Step(45);
        Assert.True(go.transform.position.x > 3);
        // The crate at x 3 loses 4, and the player who struck the cart loses none.
        Assert.Equal(4, crate.Loss);
        Assert.Equal(0, pc.Health.Loss);

        // Reset must restore the start position and clear the momentum.
        ResetManager.Instance.Reset();
        Assert.Equal(new Vector3(0, 0.5f), go.transform.position);
        Assert.Equal(0f, cart.HMomentum);
    }
}
