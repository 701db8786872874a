/*
 * Drives dialogue features end to end through the GameTest host. Level builds a floor, a player
 * with an InteractController and marker, and a DialogueUI plus DialogueRunner on one object, then
 * stores the UI in the shared ui field that every test reads. Each test then adds an NPC, trigger
 * or cutscene and advances time, frame by frame with Host.Step or in seconds with Host.Run. It
 * checks the text box, the text and DialogueUI.Running. Next presses Space and steps two frames to
 * advance one line.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;

public class J08_InteractionAndDialogue : GameTest
{
    /// <summary>
    /// Two-node Yarn script: Start shows one line and jumps to Next, which shows a second line and
    /// ends, so a full run needs two advances and ends on node Next.
    /// </summary>
    const string Yarn = "title: Start\n---\nHello there.\n[[Next]]\n===\ntitle: Next\n---\nFarewell.\n===\n";
    /// <summary>
    /// Reassigned by every call to Level, so Level must run before a test reads ui.
    /// </summary>
    DialogueUI ui;

    /// <summary>
    /// x is the player's start; 1.2 puts the player beside an NPC at 2, while 0 starts left of the
    /// walk-in triggers at 3.
    /// </summary>
    PlatformingController Level(float x = 1.2f)
    {
        Floor(60);
        var pc = Player(new Vector2(x, 0.5f), typeof(InteractController));
        pc.GetComponent<InteractController>().marker = new GameObject("Marker");
        // The dialogue object stays inactive while TextBox and Text are wired and is activated
        // only afterwards, so its components first enable with both references set.
        var go = Inactive("Dialogue");
        ui = go.AddComponent<DialogueUI>();
        ui.TextBox = new GameObject("TextBox");
        // The box starts hidden so tests can assert that starting dialogue shows it.
        ui.TextBox.SetActive(false);
        ui.Text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        go.AddComponent<DialogueRunner>();
        go.SetActive(true);
        // Two frames let the newly enabled components run their first updates before the test
        // continues.
        Host.Step(2);
        return pc;
    }

    static T Npc<T>(float x) where T : Interactable
    {
        // A trigger block on the Interactable layer at height 0.5, the player's height, with an
        // Animator added before the requested component.
        var npc = Block("Npc", new Vector2(x, 0.5f), Vector2.one, "Interactable", true);
        npc.AddComponent<Animator>();
        return npc.AddComponent<T>();
    }

    static void Next()
    {
        Host.PressKey(KeyCode.Space);
        Host.Step(2);
    }

    [Fact]
    public void J08_player_presses_up_by_an_npc_and_reads_the_dialogue()
    {
        var pc = Level();
        var npc = Npc<InteractableDialoguestarter>(2);
        npc.YarnFile = new TextAsset(Yarn);
        npc.StartNode = "Start";
        // Thirty frames let the player's interact check find the NPC, seen here as the marker
        // turning on.
        Host.Step(30);
        Assert.True(pc.GetComponent<InteractController>().marker.activeSelf);
        Tap(pc, "Move", Vector2.up);
        Host.Step(2);
        Assert.True(ui.TextBox.activeSelf);
        Assert.Equal("Hello there.", ui.Text.text);
        // The NPC's collider is expected off while the conversation runs and back on after it
        // ends.
        Assert.False(npc.GetComponent<Collider2D>().enabled);
        Next();
        Assert.Equal("Farewell.", ui.Text.text);
        // The second advance passes the last line, which hides the box and clears Running.
        Next();
        Assert.False(ui.TextBox.activeSelf);
        Assert.False(DialogueUI.Running);
        Assert.True(npc.GetComponent<Collider2D>().enabled);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Walk_in_dialogue_plays_once_and_once_handlers_wait_for_their_own_dialogue()
    {
        var pc = Level(0);
        // A trigger block at x 3 that the player reaches by walking right from 0.
        var area = Block("Area", new Vector2(3, 1), new Vector2(1, 2), "PhysicsTriggers", true).AddComponent<AreaDialogueTrigger>();
        area.YarnFile = new TextAsset(Yarn);
        string last = null;
        int first = 0, second = 0;
        ui.OnEndDialogue += n => last = n;
        // This once-handler adds another once-handler from inside its own call; the counts (1,0)
        // after the first dialogue and (1,1) after the second require the nested one to wait for
        // the next dialogue.
        DialogueUI.OnEndDialogueOnce += (a, b) => { first++; DialogueUI.OnEndDialogueOnce += (c, d) => second++; };
        Hold(pc, Vector2.right, 60);
        // After starting, the area is expected to deactivate itself, so walking through it plays
        // it only once.
        Assert.False(area.gameObject.activeSelf);
        Assert.True(DialogueUI.Running);
        Next();
        Next();
        Assert.Equal("Next", last);
        Assert.Equal((1, 0), (first, second));
        // Play can still be called directly with a different start node; one frame shows its first
        // line.
        area.StartNode = "Next";
        area.Play();
        Host.Step();
        Assert.Equal("Farewell.", ui.Text.text);
        Next();
        Assert.Equal((1, 1), (first, second));
        Assert.False(DialogueUI.Running);
    }

    [Fact]
    public void Bubbles_show_one_at_a_time_and_multi_dialogue_stops_or_loops_at_the_end()
    {
        var pc = Level();
        var b = AddSpeechBubbler();
        var npc = Npc<InteractableMultiDialogue>(2);
        npc.Texts = new[] { "Hi.", "Bye." };
        int uses = 0, finals = 0;
        npc.OnInteractUE.AddListener(() => uses++);
        npc.OnReachFinal.AddListener(() => finals++);
        Host.Step(2);
        // Sixty frames of held up are expected to produce exactly three interactions.
        Hold(pc, Vector2.up, 60);
        Assert.Equal(3, uses);
        Assert.True(b.TextBackground.activeSelf);
        // After four seconds the bubble is hidden and its text is left wrapped in a color tag.
        Host.Run(4);
        Assert.Equal("<color=#00000000>Hi.</color>", b.Text.text);
        Assert.False(b.TextBackground.activeSelf);
        // The second interaction shows the last text and counts one OnReachFinal.
        npc.Interact();
        Host.Run(1);
        Assert.Equal("Bye.", b.Text.text);
        Assert.Equal(1, finals);
        Host.Run(4);
        // With loopLast off, interacting after the last text hides the bubble and still counts as
        // reaching the final.
        npc.Interact();
        Host.Run(1);
        Assert.False(b.TextBackground.activeSelf);
        Assert.Equal(2, finals);
        npc.loopLast = true;
        // The field play is set to true through the Set helper before the next interaction.
        Set(npc, "play", true);
        npc.Interact();
        Host.Run(1);
        Assert.Equal("Bye.", b.Text.text);
    }

    [Fact]
    public void Silver_repeats_her_last_line_and_looks_back_from_the_third()
    {
        var pc = Level(4);
        var b = AddSpeechBubbler();
        var silver = Npc<SilverInterctableTalk>(2);
        silver.Text = new[] { "One.", "Two.", "Three." };
        // The Animator's triggers set, read through Get, must stay empty for the first four lines.
        var triggers = Get<System.Collections.Generic.HashSet<string>>(silver.GetComponent<Animator>(), "triggers");
        Host.Step(2);
        // Four interactions: three lines, then the last line repeated.
        foreach (var line in new[] { "One.", "Two.", "Three.", "Three." })
        {
            silver.Interact();
            Host.Run(1);
            Assert.Equal(line, b.Text.text);
            Assert.Empty(triggers);
            // Four seconds between interactions let each bubble finish before the next.
            Host.Run(4);
        }
        // The player moves from x 4 to x 0, the other side of Silver at 2, before the next
        // interaction, which must set LookBack.
        pc.transform.position = new Vector3(0, 0.5f);
        silver.Interact();
        Host.Step(2);
        Assert.Contains("LookBack", triggers);
    }

    [Fact]
    public void Cutscene_binds_its_text_track_shows_the_box_and_plays_once()
    {
        Level(0);
        // Two one-second clips within a fixed two-second duration, so each line is expected to
        // show for one second.
        var timeline = new TimelineAsset { fixedDuration = 2 };
        var track = timeline.CreateTrack<DialogueTrack>("Lines");
        foreach (var line in new[] { "One.", "Two." })
        {
            var clip = track.CreateClip<DialogueClip>();
            clip.duration = 1;
            ((DialogueClip)clip.asset).text = line;
        }
        var go = Block("Cutscene", new Vector2(3, 1), new Vector2(1, 2), "PhysicsTriggers", true);
        var director = go.AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        go.AddComponent<StartCutscene>();
        var pc = Object.FindObjectOfType<PlatformingController>();
        Hold(pc, Vector2.right, 60);
        Assert.True(ui.TextBox.activeSelf);
        // The director's bindings dictionary, read through Get, must map the track to the dialogue
        // Text.
        Assert.Same(ui.Text, Get<System.Collections.Generic.Dictionary<Object, Object>>(director, "bindings")[track]);
        Assert.Equal("One.", ui.Text.text);
        Host.Run(1);
        Assert.Equal("Two.", ui.Text.text);
        Host.Run(1);
        Assert.False(ui.TextBox.activeSelf);
        // Walking back out and in again must not replay the cutscene, so the box stays hidden.
        Hold(pc, Vector2.left, 60);
        Hold(pc, Vector2.right, 60);
        Assert.False(ui.TextBox.activeSelf);
    }
}
