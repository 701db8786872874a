/*
 * Tests CameraFollow and the effects that track the camera. Rig puts a CameraRoot holding the
 * Camera and PixelPerfectCamera under the follow object. Volume makes a CameraConstraints box that
 * limits where the camera may go. The tests check how the camera trails the player, the bounds
 * that clamp it, focus shifts, arena locks and Snap. They also check that background layers,
 * parallax and rain place themselves from the camera's position.
 */
using UnityEngine;
using UnityEngine.U2D;
using Xunit;

public class J41_Camera : GameTest
{
    static CameraFollow Rig(out Transform root)
    {
        var follow = new GameObject("CameraFollow").AddComponent<CameraFollow>();
        follow.transform.position = new Vector3(0, 0, -10);
        var r = new GameObject("CameraRoot", typeof(Camera), typeof(PixelPerfectCamera), typeof(CameraRoot));
        r.transform.SetParent(follow.transform, false);
        root = r.transform;
        return follow;
    }

    static CameraConstraints Volume(Vector2 center, Vector2 size) => Block("Bounds", center, size, "Default").AddComponent<CameraConstraints>();

    /// <summary>
    /// Positions within 0.05 units count as equal.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 0.05f, $"{a} vs {b}");

    [Fact]
    public void J41_camera_follows_the_player_within_the_stage_bounds()
    {
        Floor(60);
        Volume(new Vector2(0, 5), new Vector2(12, 12));
        var pc = Player(new Vector2(0, 0.5f));
        var cam = Rig(out var root);
        cam.ShiftFocus(new Vector2(0, 0.5f));
        Host.Run(1);
        // The focus shift of 0.5 puts the camera half a unit above the player.
        Assert.Equal(pc.transform.position.y + 0.5f, cam.transform.position.y, 2);
        Hold(pc, Vector2.right, 60);
        // After one second of walking the camera trails: past its start but not yet at the player.
        Assert.InRange(cam.transform.position.x, 0.5f, pc.transform.position.x);
        Hold(pc, Vector2.right, 180);
        Host.Run(1);
        Assert.True(pc.transform.position.x > 8);
        // The player is past x 8, but the camera stops at 6, the right edge of the 12-wide bounds
        // centred on 0.
        Assert.Equal(6, cam.transform.position.x, 2);
        Assert.Equal(-10, root.position.z);
        // The root is snapped to a 1/16-unit grid, so x times 16 is a whole number.
        Assert.Equal(root.position.x * 16, Mathf.Round(root.position.x * 16));
    }

    [Fact]
    public void Focus_shift_arena_lock_and_nearest_bounds_set_the_goal()
    {
        Volume(new Vector2(0, 0), new Vector2(10, 10));
        Volume(new Vector2(30, 0), new Vector2(10, 10));
        var pc = Player(new Vector2(0, 2));
        pc.Gravity = 0;
        var cam = Rig(out _);
        Block("Shift", new Vector2(3, 2), Vector2.one, "Default", true).AddComponent<CameraFocusShift>().direction = new Vector2(1, 0);
        // Two frames let the pieces wake before the player is put inside the focus-shift trigger.
        Host.Step(2);
        pc.transform.position = new Vector3(3, 2);
        Host.Step(3);
        cam.Snap();
        // Snap jumps straight to the goal: the player's (3, 2) plus the trigger's direction of 1
        // on x.
        Near(new Vector3(4, 2, -10), cam.transform.position);
        pc.transform.position = new Vector3(21, 2);
        cam.Snap();
        // At x 21 the nearer volume is the one centred at 30, whose left edge is at 25, so the
        // camera is held at 25.
        Assert.Equal(25, cam.transform.position.x);
        cam.StartArena(new Vector3(10, 1), 4);
        cam.Snap();
        // In an arena the goal comes from the arena call, not from the player at x 21.
        Near(new Vector3(12, 1, -10), cam.transform.position);
        cam.StopArena();
        pc.transform.position = new Vector3(9, 9);
        cam.Snap();
        // With the arena stopped and the player at (9, 9), the first volume's corner (5, 5) holds
        // the camera.
        Near(new Vector3(5, 5, -10), cam.transform.position);
    }

    [Fact]
    public void Background_layers_and_rain_follow_the_camera()
    {
        var pc = Player(new Vector2(0, 2));
        pc.Gravity = 0;
        var cam = Rig(out var root);
        var bg = new GameObject("Hills").AddComponent<BackgroundElement>();
        bg.distance = 0.5f;
        bg.element = new GameObject("Art").transform;
        bg.element.SetParent(bg.transform);
        var para = new GameObject("Sky").AddComponent<Paralax>();
        para.Near = new GameObject("Near").transform;
        para.Far = new GameObject("Far").transform;
        var rain = new GameObject("Rain").AddComponent<RainEffectFollow>();
        Host.Step(2);
        pc.transform.position = new Vector3(8, 2);
        pc.HMomentum = 4;
        cam.Snap();
        para.transform.position = new Vector3(10, 0);
        Host.Step(1);
        // The camera is at (8, 2); at distance 0.5 the art sits at half of that, (4, 1).
        Near(new Vector3(4, 1, 0), bg.element.localPosition);
        // The parallax object is two units right of the camera, and its near and far layers are
        // offset by -2 and -0.5.
        Near(new Vector3(-2, 0, 0), para.Near.localPosition);
        Near(new Vector3(-0.5f, 0, 0), para.Far.localPosition);
        Assert.True(pc.HMomentum > 1);
        // Rain leads the camera root on x by half the player's horizontal momentum; HMomentum
        // above 1 makes that lead visible.
        Near(new Vector3(root.position.x + pc.HMomentum * 0.5f, root.position.y, 0), rain.transform.position);
    }
}
