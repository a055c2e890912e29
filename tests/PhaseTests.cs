/*
 * Builds small phase scenes from game objects and, by advancing simulated time, checks how the
 * phase manager moves through phases and how a phase prepares its scene. It also checks how the
 * hint system places and reuses highlights, how music follows the phase index, and how camera
 * animation events find their targets by name. Helpers create a manager that owns a hint system,
 * phases that each wrap one puzzle of a given type, and aspects that the tests solve by hand.
 * Results are read from component state, PlayerPrefs and the captured log lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Stubs.Host;

public class PhaseTests : GameTest
{
    private HelpSystem Help(GameObject parent)
    {
        GameObject help = Obj("Help", parent);
        // The highlight template gets a particle system and starts inactive, so the hint test can
        // tell which highlights are shown by their active state.
        GameObject highlight = Stubs.Host.Prefab(Obj("Highlight"));
        Add<ParticleSystem>(highlight);
        highlight.SetActive(false);
        // Components are added with field names paired with values; here the hint system gets a
        // pool built on the highlight template and the button whose interactable flag the hint
        // test watches.
        return Add<HelpSystem>(help, "_pool", Add<ObjectPool>(help, "_prefab", highlight), "_button", Add<Button>(help));
    }

    private PhaseManager Manager(params Phase[] phases)
    {
        GameObject go = Obj("PhaseManager");
        return Add<PhaseManager>(go, "_phases", phases, "_helpSystem", Help(go));
    }

    private static Phase Phase<T>(string name, params Aspect[] aspects) where T : Puzzle
    {
        GameObject go = Obj(name);
        // The type argument picks the puzzle kind, and the aspects are copied into a new list
        // rather than sharing the caller's array.
        return Add<Phase>(go, "_puzzle", Add<T>(go, "_aspects", new List<Aspect>(aspects)));
    }

    private static Aspect Aspect(string name) { return Add<DisableAspect>(Obj(name)); }

    [Fact]
    public void PhasesFollowOneAnother()
    {
        Aspect a1 = Aspect("A1"), a2 = Aspect("A2"), a3 = Aspect("A3");
        PhaseManager manager = Manager(Phase<Cutscene>("First", a1, a2), Phase<FirePuzzle>("Second", a3));
        Run(0.2f);
        // With two phases configured, the test expects StartPhase to read 2 after startup.
        Assert.Equal(2, PlayerPrefs.GetInt("StartPhase", 0));

        // The first phase needs both of its aspects: solving a1 keeps index 0, and solving a2
        // advances to index 1.
        a1.Solve();
        Assert.Equal(0, manager.CurrentPhaseIndex);
        a2.Solve();
        Assert.Equal(1, manager.CurrentPhaseIndex);
        Run(0.2f);
        // Solving the last phase's only aspect leaves the index at 1, the last index, and logs no
        // error or exception.
        a3.Solve();
        Assert.Equal(1, manager.CurrentPhaseIndex);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void StartPhaseComesFromPlayerPrefsAndStraySolvesAreLogged()
    {
        // Setting StartPhase to 1 before the scene runs makes the manager open the second phase
        // directly.
        PlayerPrefs.SetInt("StartPhase", 1);
        Aspect a1 = Aspect("A1"), a2 = Aspect("A2");
        PhaseManager manager = Manager(Phase<Cutscene>("First", a1), Phase<Cutscene>("Second", a2));
        Run(0.2f);
        Assert.Equal(1, manager.CurrentPhaseIndex);

        // The current puzzle is begun again with an empty callback; solving a2 afterwards is
        // expected to log that the aspect is not in the aspects list.
        manager.CurrentPhase._puzzle.Begin(p => { });
        Run(0.2f);
        a2.Solve();
        Assert.Contains(Logs, l => l.Contains("Solved aspect is not in aspects list"));
    }

    [Fact]
    public void APhaseSetsItsSceneUp()
    {
        GameObject first = Obj("First"), second = Obj("Second");
        first.SetActive(false);
        second.SetActive(false);
        DisableAspect action = Add<DisableAspect>(Obj("Action"));
        DisableAspect sleeping = Add<DisableAspect>(Obj("Sleeping"));
        // A disabled aspect in the action list is expected to log "Aspect in ActionList is not
        // enabled" while the rest of the setup goes on.
        sleeping.enabled = false;
        GameObject lamp = Obj("Lamp");
        EnableScriptAspect despawn = Add<EnableScriptAspect>(lamp, "_script", Add<ObjectPool>(lamp));
        int ready = 0;
        var onReady = new UnityEvent();
        onReady.AddListener(() => ready++);
        Phase phase = Phase<Cutscene>("Phase", Aspect("Unsolved"));
        Add<Phase>(phase.gameObject, "_enableList", new[] { first, second }, "_actionList", new Aspect[] { action, sleeping },
            "_despawnList", new Aspect[] { despawn }, "OnPhaseReady", onReady);
        Manager(phase);

        // The enable list is worked through over time: after 0.1 s only the first object is
        // active, and by 0.6 s the second is too; by then the action aspect has deactivated its
        // object and the despawn aspect has disabled the pool script.
        Run(0.1f);
        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);
        Assert.False(action.gameObject.activeSelf);
        Assert.False(lamp.GetComponent<ObjectPool>().enabled);
        Run(0.5f);
        Assert.True(second.activeSelf);
        Assert.Contains(Logs, l => l.Contains("Aspect in ActionList is not enabled"));
        // OnPhaseReady has not fired at 0.6 s, and it has fired exactly once by 1.1 s.
        Assert.Equal(0, ready);
        Run(0.5f);
        Assert.Equal(1, ready);
    }

    [Fact]
    public void HintButton()
    {
        Aspect plain = Aspect("Plain"), pinned = Aspect("Pinned");
        pinned.HighlightAttachPoint = Obj("Pin", pinned.gameObject).transform;
        PhaseManager manager = Manager(Phase<Cutscene>("Phase", plain, pinned));
        HelpSystem help = manager.GetComponentInChildren<HelpSystem>();
        Button button = help.GetComponent<Button>();
        Run(0.2f);
        Assert.False(button.interactable);

        // Each ShowHint call highlights one unsolved aspect, so two calls fill the pool with two
        // highlights; the pinned aspect's highlight goes under its attach point, and the plain
        // one's goes under the aspect itself.
        help.ShowHint();
        help.ShowHint();
        List<GameObject> pool = help.GetComponent<ObjectPool>().Pool;
        Assert.Equal(2, pool.Count);
        Assert.Equal(plain.transform, pool[0].transform.parent);
        Assert.Equal(pinned.HighlightAttachPoint, pool[1].transform.parent);
        Assert.All(pool, p => Assert.True(p.activeInHierarchy));

        // Solving one aspect stops the particles of every highlight; after 2.1 s all of them are
        // inactive and the button is interactable.
        plain.Solve();
        Assert.All(pool, p => Assert.False(p.GetComponent<ParticleSystem>().isPlaying));
        Run(2.1f);
        Assert.All(pool, p => Assert.False(p.activeSelf));
        Assert.True(button.interactable);

        // A new hint reuses a pooled highlight instead of adding a third one, and with plain
        // solved it goes to the pinned aspect.
        help.ShowHint();
        Assert.Equal(2, pool.Count);
        Assert.Equal(pinned.HighlightAttachPoint, pool[0].transform.parent);
        Assert.True(pool[0].activeSelf && pool[0].GetComponent<ParticleSystem>().isPlaying);

        // Toggling the hint object and then calling the static Hide still lets the highlight go
        // inactive and the button return after 2.1 s.
        help.gameObject.SetActive(false);
        help.gameObject.SetActive(true);
        HelpSystem.Hide();
        Run(2.1f);
        Assert.True(button.interactable && !pool[0].activeSelf);
    }

    [Fact]
    public void MusicFollowsThePhase()
    {
        var mixer = new AudioMixer();
        // Both snapshots share one mixer, so mixer.snapshot shows which one the music manager
        // chose last.
        var snapshots = new[] { new AudioMixerSnapshot { audioMixer = mixer }, new AudioMixerSnapshot { audioMixer = mixer } };
        GameObject go = Obj("Music");
        MusicManager music = Add<MusicManager>(go, "_snapshots", snapshots);
        Aspect solve = Aspect("Solve");
        Phase first = Phase<Cutscene>("First", solve), last = Phase<Cutscene>("Last", Aspect("Open"));
        // Each phase lists the music manager as its action: phase 0 selects snapshots[0] without
        // playing the source, and phase 1 selects snapshots[1] and starts it.
        Actions(first, music);
        Actions(last, music);
        PhaseManager manager = Manager(first, last);
        Stubs.Host.Set(music, "_phaseManager", manager);
        AudioSource source = Add<AudioSource>(go);

        Run(0.1f);
        Assert.Same(snapshots[0], mixer.snapshot);
        Assert.False(source.isPlaying);
        solve.Solve();
        Run(0.1f);
        Assert.Same(snapshots[1], mixer.snapshot);
        Assert.True(source.isPlaying);
        Assert.DoesNotContain(Logs, l => l.Contains("SnapshotArray"));

        // A second music manager with a one-element snapshot array, set on the two-phase manager,
        // is expected to log a SnapshotArray message.
        Add<MusicManager>(Obj("Short"), "_phaseManager", manager, "_snapshots", new AudioMixerSnapshot[1]);
        Run(0.1f);
        Assert.Contains(Logs, l => l.Contains("SnapshotArray"));
    }

    private static void Actions(Phase phase, Aspect action) { Stubs.Host.Set(phase, "_actionList", new[] { action }); }

    [Fact]
    public void AnimationEvents()
    {
        GameObject hidden = Obj("Hidden");
        hidden.SetActive(false);
        DisableAspect door = Add<DisableAspect>(Obj("Door"));
        GameObject lamp = Obj("Lamp");
        EnableScriptAspect light = Add<EnableScriptAspect>(lamp, "_script", Add<ObjectPool>(lamp));
        // The camera events look objects up by name in these buffers: EnableObject activates an
        // object, TriggerAspect runs an aspect's action and DespawnAspect runs its despawn.
        CameraAnimationEvents events = Add<CameraAnimationEvents>(Obj("Camera"), "_enableBuffer", new[] { hidden },
            "_aspectBuffer", new Aspect[] { door, light });
        Run(0.1f);

        events.EnableObject("Hidden");
        events.TriggerAspect("Door");
        events.DespawnAspect("Lamp");
        Assert.True(hidden.activeSelf);
        Assert.False(door.gameObject.activeSelf);
        Assert.False(lamp.GetComponent<ObjectPool>().enabled);
        Assert.Empty(Logs);

        // A name found in no buffer logs one error per call naming the search string, which makes
        // three errors here.
        events.EnableObject("Nothing");
        events.TriggerAspect("Nothing");
        events.DespawnAspect("Nothing");
        Assert.Equal(3, Logs.FindAll(l => l.StartsWith("Error") && l.Contains("Seachstring: Nothing")).Count);
    }
}

public class ExampleTests : GameTest
{
    [Fact]
    public void TheStartGrowsTheFirstPhase()
    {
        // Runs the whole program against a scripted console: the commands come from standard
        // input, and the report lines come back through the captured output.
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        System.Console.SetIn(new System.IO.StringReader("wait 3\ntap Ocean 0 29\nwait 3\ntap Cloud(Clone)\nwait 1\ntap Cloud(Clone)\nwait 6\n"));
        Program.Main();
        // Standard output is pointed back at the real console so later output does not go into the
        // captured writer.
        System.Console.SetOut(new System.IO.StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        string[] lines = output.ToString().Split('\n');
        // Report lines start with '>'; after the ocean tap one cloud rains at height 6, and the
        // last report shows phase 1 with that cloud in Storm.
        Assert.Contains("> level Main, phase 0, clouds 0", lines);
        Assert.Contains(lines, l => l.StartsWith("> level Main, phase 0, clouds 1: Rain at height 6"));
        Assert.StartsWith("> level Main, phase 1, clouds 1: Storm at height ", System.Array.FindLast(lines, l => l.StartsWith(">")));
    }
}
