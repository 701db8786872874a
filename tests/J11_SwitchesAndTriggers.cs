/*
 * Checks switches and trigger volumes by placing objects, moving the player by held input or by
 * setting its position, and counting listener calls. Switches carry a Health on the Enemy layer so
 * that they can be struck, and the tests expect strikes to cost them nothing. Time is stepped in
 * frames or seconds between checks. Playing counts every AudioSource in the scene that is playing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class J11_SwitchesAndTriggers : GameTest
{
    /// <summary>
    /// The Health comes back through out so a test can strike the switch.
    /// </summary>
    static Switch MakeSwitch(out Health hp)
    {
        var go = Inactive("Switch", new Vector3(2, 0.5f), "Enemy");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        hp = go.AddComponent<Health>();
        var sw = go.AddComponent<Switch>();
        go.SetActive(true);
        return sw;
    }

    /// <summary>
    /// A one-high trigger block on the Default layer at y 0.6, where a player at 0.5 overlaps it.
    /// </summary>
    static GameObject Trigger(string name, float x, float width = 1) => Block(name, new Vector2(x, 0.6f), new Vector2(width, 1), "Default", true);

    static int Playing() => Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying);

    [Fact]
    public void J11_hitting_a_switch_sends_the_lift_and_spares_the_switch()
    {
        Floor(20);
        Player(new Vector2(0, 0.5f));
        var sw = MakeSwitch(out var hp);
        var go = Inactive("Lift", new Vector3(6, 0));
        var lift = go.AddComponent<Lift>();
        lift.height = 5;
        lift.trolley = new GameObject("Trolley").transform;
        go.SetActive(true);
        // The switch drives the lift through OnSwitch.
        sw.OnSwitch.AddListener(lift.Move);
        Host.Step(2);

        // Even a strike of 8 with stun must leave Loss at 0 while still sending the lift to height
        // 5 and flipping the sprite.
        hp.Strike(new AttackData { Damage = 8, StunFrames = 10 });
        Host.Run(7);
        Assert.Equal(5f, lift.trolley.position.y, 3);
        Assert.Equal(0, hp.Loss);
        Assert.True(sw.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void Switch_waits_a_second_between_toggles_and_does_nothing_when_disabled()
    {
        var sw = MakeSwitch(out var hp);
        var button = Block("Button", new Vector2(2, 2), Vector2.one, "Interactable", true).AddComponent<Interactable>();
        sw.Interactable = button;
        int toggles = 0;
        sw.OnSwitch.AddListener(() => toggles++);
        Host.Step(2);

        // Strike at 0 s, then an interaction at 0.5 s that is ignored, so toggles stays 1; the
        // interaction at 1.1 s counts.
        hp.Strike(new AttackData { Damage = 1 });
        Host.Run(0.5f);
        button.Interact();
        Assert.Equal(1, toggles);
        Host.Run(0.6f);
        button.Interact();
        Assert.Equal(2, toggles);
        // Two toggles bring flipX back to false.
        Assert.False(sw.GetComponent<SpriteRenderer>().flipX);

        // After another wait, a disabled switch must neither toggle nor take damage.
        Host.Run(1.2f);
        sw.enabled = false;
        hp.Strike(new AttackData { Damage = 1 });
        Assert.Equal(2, toggles);
        Assert.Equal(0, hp.Loss);
    }

    [Fact]
    public void Plunger_is_pressed_by_a_fall_tripwire_by_a_walk_each_once_after_its_delay()
    {
        Floor(30);
        var pc = Player(new Vector2(-3, 0.5f));
        var plunger = Trigger("Plunger", 0).AddComponent<Plunger>();
        plunger.delay = 1;
        var wire = Trigger("Wire", 4).AddComponent<Plunger>();
        // The tripwire is expected to fire on a walk, and the plain plunger only on a fall.
        wire.TripWire = true;
        int before = 0, pressed = 0, tripped = 0;
        plunger.BeforeTrigger.AddListener(() => before++);
        plunger.OnTrigger.AddListener(() => pressed++);
        wire.OnTrigger.AddListener(() => tripped++);
        Host.Step(30);

        // Walking past both must trip the wire once and leave the plunger untouched.
        Hold(pc, Vector2.right, 150);
        Assert.True(pc.transform.position.x > 5);
        Assert.Equal(0, before + pressed);
        Assert.Equal(1, tripped);

        Host.Step(30);
        // Dropping the player from y 3 onto the plunger fires BeforeTrigger at once and OnTrigger
        // after its one-second delay.
        pc.transform.position = new Vector3(0, 3);
        Host.Step(60);
        Assert.Equal(1, before);
        Assert.Equal(0, pressed);
        Host.Run(1);
        Assert.Equal(1, pressed);
        // A second drop and a direct Press must not fire either event again.
        pc.transform.position = new Vector3(0, 3);
        Host.Step(60);
        plunger.Press();
        Host.Run(1.5f);
        Assert.Equal(1, before);
        Assert.Equal(1, pressed);
    }

    [Fact]
    public void Secret_unveils_for_good_or_hides_again_when_left()
    {
        Floor(30);
        var pc = Player(new Vector2(-5, 0.5f));
        Secret Make(float x, bool hide)
        {
            var go = Trigger("Secret", x, 2);
            var s = go.AddComponent<Secret>();
            // HideWhenLeave decides whether the cover comes back after the player leaves.
            s.HideWhenLeave = hide;
            s.SecretCover = new GameObject("Cover").AddComponent<Tilemap>();
            s.Sprites = new[] { new GameObject("Leaf").AddComponent<SpriteRenderer>() };
            return s;
        }
        var once = Make(0, false);
        var again = Make(6, true);
        Host.Step(2);

        // A secret without HideWhenLeave, once entered, hides its cover and sprites and disables
        // its collider.
        pc.transform.position = new Vector3(0, 0.5f);
        Host.Run(1.5f);
        Assert.False(once.SecretCover.gameObject.activeSelf);
        Assert.False(once.Sprites[0].gameObject.activeSelf);
        Assert.False(once.GetComponent<Collider2D>().enabled);

        pc.transform.position = new Vector3(6, 0.5f);
        Host.Run(1.5f);
        Assert.True(again.SecretCover.gameObject.activeSelf);
        // While the player is inside, the hiding secret keeps its cover active but fully clear.
        Assert.Equal(Color.clear, again.SecretCover.color);
        // After the player leaves, the cover and leaf return to white, and the collider stays
        // enabled for the next entry.
        pc.transform.position = new Vector3(12, 0.5f);
        Host.Run(1.5f);
        Assert.Equal(Color.white, again.SecretCover.color);
        Assert.True(again.Sprites[0].gameObject.activeSelf);
        Assert.Equal(Color.white, again.Sprites[0].color);
        Assert.True(again.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void PlayClip_once_only_sounds_on_the_first_entry()
    {
        Floor(30);
        var pc = Player(new Vector2(-5, 0.5f));
        var clip = Trigger("Sound", 0).AddComponent<PlayClip>();
        // One second of audio: 44100 samples at 44100 Hz.
        clip.clip = AudioClip.Create("Bell", 44100, 1, 44100, false);
        clip.onceOnly = true;
        clip.delay = 0.5f;
        Host.Step(2);

        pc.transform.position = new Vector3(0, 0.5f);
        Host.Step(3);
        // Three frames after entry, exactly one source is playing.
        Assert.Equal(1, Playing());
        pc.transform.position = new Vector3(-5, 0.5f);
        // Two seconds later the one-second clip has finished.
        Host.Run(2);
        Assert.Equal(0, Playing());
        pc.transform.position = new Vector3(0, 0.5f);
        Host.Step(3);
        // Re-entering and calling Play directly must both stay silent.
        clip.Play();
        Assert.Equal(0, Playing());
    }
}
