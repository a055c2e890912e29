/*
 * Exercises the world simulation through small hand-built scenes: a cloud with idle, rain and
 * storm states, plus plants, fire, walkers, a tappable creature and a volcano, all driven by taps
 * and simulated time. Clouds come from a manager that copies a template, rise along an orbit of
 * angle and height, and change state on taps, falling back after each state's cooldown. Rain and
 * lightning then act on what lies below: rain grows plants and solves a shore aspect, and
 * lightning strikes targets within its angle range and lights a fire. Helpers fix each random
 * range to a single value so that timings and positions can be checked exactly.
 */
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Stubs.Host;

public class WorldTests : GameTest
{
    /// <summary>
    /// One clip stands for every sound in these scenes, so a test can check which clip a source was
    /// given.
    /// </summary>
    private readonly AudioClip _clip = new AudioClip { name = "Rain" };

    /// <summary>
    /// Builds a cloud template and a manager that spawns copies of it, with the cloud count capped
    /// at max.
    /// </summary>
    private CloudManager Clouds(int max = 10)
    {
        var cloud = Obj("Cloud");
        Add<Orbit>(cloud);
        Add<Collider>(cloud);
        // The template's sorting order of 5 is the base that spawned clouds count up from, which
        // gives 5, 6 and 7 in the ocean test.
        Add<Renderer>(cloud).sortingOrder = 5;
        SkeletonAnimation skeleton = Skeleton(cloud, 1f, "Idle", "Rain", "Storm");
        AudioTrigger sound = Add<AudioTrigger>(cloud, "_source", Add<AudioSource>(cloud), "_defaultClips", new[] { _clip }, "_fadeTime", 0.5f);
        GameObject rain = Obj("Rain", cloud);
        rain.tag = "Rain";
        // The rain collider hangs below the cloud: an offset of -20 with height 40 spans from 0 to
        // 40 units down; the rain test sees this offset while raining and 100 while idle.
        Add<Collider2D>(rain, "offset", new Vector2(0, -20), "size", new Vector2(10, 40));
        Rain rainBehaviour = Add<Rain>(rain);
        GameObject storm = Obj("Storm", cloud);
        Lightning lightning = Add<Lightning>(storm, "_light", Add<Light>(storm), "_lightningSounds", new[] { _clip }, "_angleRange", 60f);
        // Each state maps its ID to an animation of the same name, a tint, a three-second cooldown
        // and the behaviour enabled while that state is active; Idle has no behaviour.
        Cloud.State State(Cloud.ID id, Color color, MonoBehaviour behaviour) =>
            new Cloud.State { ID = id, Animations = new[] { id.ToString() }, Color = color, Cooldown = 3, Behaviour = behaviour };
        // Spawn duration and target height are single-value ranges, so a cloud rises for exactly 1
        // s to height 60.
        Add<Cloud>(cloud, "_states", new[] { State(Cloud.ID.Idle, Color.white, null), State(Cloud.ID.Rain, Color.gray, rainBehaviour),
            State(Cloud.ID.Storm, Color.blue, lightning) }, "_skeletonAnimation", skeleton, "_animTrigger", Add<SpineAnimationTrigger>(cloud),
            "_rainTrigger", sound, "_spawnDuration", new Range(1, 1), "_targetHeight", new Range(60, 60));
        Host.Prefab(cloud);
        return Add<CloudManager>(Obj("Clouds"), "_cloudPrefab", cloud, "_maxCloudCount", max);
    }

    /// <summary>
    /// Spawns one cloud at radius 30 at the given angle and depth, then waits 1.5 s, past the 1 s
    /// rise, so the cloud has reached its height before the test uses it.
    /// </summary>
    private Cloud RisenCloud(float z = 0, float angle = 90)
    {
        CloudManager manager = Clouds();
        Host.Step();
        manager.SpawnCloud(((Vector3)Utility.GetPositionFromAngle(angle, 30)).SetZ(z));
        Run(1.5f);
        return manager.GetComponentInChildren<Cloud>();
    }

    private static PointerEventData At(float x, float y)
    {
        return new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = new Vector3(x, y, 0) } };
    }

    private Plant Plant(string name, float angle, out SpineAnimationTrigger trigger)
    {
        // Plants sit at radius 30 at the given angle and are tagged as lightning targets.
        GameObject go = Obj(name, null, Utility.GetPositionFromAngle(angle, 30));
        go.tag = "LightningTarget";
        SkeletonAnimation skeleton = Skeleton(go, 1f, "Spawn", "Idle", "Zap");
        trigger = Add<SpineAnimationTrigger>(go, "_idleAnimations", new[] { "Idle" });
        Add<Collider2D>(go, "size", new Vector2(4, 4));
        // A grow speed fixed at 2 makes timing predictable; the rain test sees the plant solved
        // 0.6 s after the rain starts.
        return Add<Plant>(go, "_skeletonAnim", skeleton, "_spineTrigger", trigger, "_fx", Add<ParticleSystem>(go),
            "_spawnAnimation", "Spawn", "_idleAnimation", "Idle", "_lightningAnimation", "Zap", "_growSpeed", new Range(2, 2));
    }

    [Fact]
    public void TapTheOceanACloudRises()
    {
        CloudManager manager = Clouds(max: 2);
        GameObject oceanObject = Obj("Ocean");
        Add<AudioSource>(oceanObject);
        Ocean ocean = Add<Ocean>(oceanObject, "_cloudManager", manager);
        Host.Step();
        // Before the ocean's phase action, a tap spawns nothing.
        ocean.OnPointerClick(At(0, 30));
        Assert.Equal(0, Cloud.Count);

        ocean.OnPhaseAction();
        // After the phase action, the tap at angle 90 spawns a cloud, and the immediate second tap
        // is expected to add none.
        ocean.OnPointerClick(At(0, 30));
        ocean.OnPointerClick(At(30, 0));
        Cloud first = manager.GetComponentInChildren<Cloud>();
        Assert.Equal(1, Cloud.Count);
        Assert.Same(manager.transform, first.transform.parent);
        Assert.InRange(first.transform.position.z, -10f, 30f);
        // References on the spawned copy point to its own components, not to the template's.
        Assert.Same(first.GetComponent<SkeletonAnimation>(), Get<SkeletonAnimation>(first, "_skeletonAnimation"));
        Assert.Same(first.GetComponent<AudioTrigger>(), Get<AudioTrigger>(first, "_rainTrigger"));
        Assert.Same(first.GetComponentInChildren<Rain>(), Get<Cloud.State[]>(first, "_states")[1].Behaviour);
        // While the cloud is rising its collider is off; after 1.2 s, past the 1 s spawn duration,
        // it sits at height 60 and angle 90 with the collider on.
        Host.Step();
        Assert.False(first.GetComponent<Collider>().enabled);

        Run(1.2f);
        Orbit orbit = first.GetComponent<Orbit>();
        Assert.Equal(60f, orbit.Height, 3);
        Assert.Equal(90f, orbit.Angle, 2);
        Assert.True(first.GetComponent<Collider>().enabled);

        // Two more taps 0.3 s apart bring the count to 3 with max 2, and the sorting orders run 5,
        // 6, 7 in spawn order.
        ocean.OnPointerClick(At(30, 0));
        Run(0.3f);
        ocean.OnPointerClick(At(-30, 0));
        Assert.Equal(3, Cloud.Count);
        Assert.Equal(new[] { 5, 6, 7 }, System.Array.ConvertAll(manager.GetComponentsInChildren<Cloud>(), c => c.GetComponent<Renderer>().sortingOrder));
        // After 2.2 s the count is back to 2, and the first cloud spawned has been destroyed.
        Run(2.2f);
        Assert.Equal(2, Cloud.Count);
        Assert.True(first == null);
    }

    [Fact]
    public void TapACloudRainThenStorm()
    {
        Cloud cloud = RisenCloud();
        AudioSource sound = cloud.GetComponent<AudioSource>();
        // A tap during a drag leaves the state at Idle; taps count again once the drag ends.
        Host.Send<IBeginDragHandler>(cloud.gameObject, h => h.OnBeginDrag(null));
        Host.Tap(cloud.gameObject, At(0, 0));
        Assert.Equal(Cloud.ID.Idle, cloud.CurrentState);
        Host.Send<IEndDragHandler>(cloud.gameObject, h => h.OnEndDrag(null));

        // A tap moves Idle to Rain: the rain behaviour is enabled, the looping rain sound plays
        // and the Rain animation starts.
        Host.Tap(cloud.gameObject, At(0, 0));
        Assert.Equal(Cloud.ID.Rain, cloud.CurrentState);
        Assert.True(cloud.GetComponentInChildren<Rain>().enabled);
        Assert.True(sound.isPlaying && sound.loop);
        Assert.Equal("Rain", Playing(cloud.GetComponent<SkeletonAnimation>()));
        // After 1.1 s the skeleton tint has reached the rain colour; Color.gray has a red channel
        // of 0.5.
        Run(1.1f);
        Assert.Equal(0.5f, cloud.GetComponent<SkeletonAnimation>().skeleton.r, 3);

        // Two taps in a row leave the cloud in Storm with lightning enabled.
        Host.Tap(cloud.gameObject, At(0, 0));
        Host.Tap(cloud.gameObject, At(0, 0));
        Assert.Equal(Cloud.ID.Storm, cloud.CurrentState);
        Assert.True(cloud.GetComponentInChildren<Lightning>().enabled);
        // Once the three-second cooldown passes, Storm falls back to Rain and lightning is
        // disabled; Rain then falls back to Idle, which stops the rain and its sound.
        Run(3.1f);
        Assert.Equal(Cloud.ID.Rain, cloud.CurrentState);
        Assert.False(cloud.GetComponentInChildren<Lightning>().enabled);
        Run(3.6f);
        Assert.Equal(Cloud.ID.Idle, cloud.CurrentState);
        Assert.False(cloud.GetComponentInChildren<Rain>().enabled);
        Assert.False(sound.isPlaying);

        // SetState jumps straight to a state without going through the tap order.
        cloud.SetState(Cloud.ID.Storm);
        Assert.Equal(Cloud.ID.Storm, cloud.CurrentState);
        Assert.Equal("Storm", Playing(cloud.GetComponent<SkeletonAnimation>()));

        // Setting Idle directly and waiting past the cooldown keeps the cloud Idle and logs no
        // exception.
        cloud.SetState(Cloud.ID.Idle);
        Run(3.1f);
        Assert.Equal(Cloud.ID.Idle, cloud.CurrentState);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void RainGrowsPlants()
    {
        // The cloud hangs at angle 0, above the plant at angle 0 and the shore at (35, 0).
        Cloud cloud = RisenCloud(angle: 0);
        Plant plant = Plant("Plant", 0, out SpineAnimationTrigger trigger);
        GameObject shore = Obj("Shore", null, new Vector3(35, 0, 0));
        Add<Collider2D>(shore, "size", new Vector2(4, 4));
        OceanTriggerAspect oceanTrigger = Add<OceanTriggerAspect>(shore);
        var solved = new List<Aspect>();
        plant.Begin(solved.Add);
        oceanTrigger.Begin(solved.Add);
        // While the cloud is idle, the rain collider sits at offset 100, its line renderer sorts
        // at 90, and the plant reports WasActivated and is not clickable.
        Run(0.5f);
        Collider2D rain = cloud.GetComponentInChildren<Rain>().GetComponent<Collider2D>();
        Assert.Equal(100f, rain.offset.y);
        Assert.Equal(90, rain.GetComponent<LineRenderer>().sortingOrder);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Error"));
        Assert.True(plant.WasActivated);
        Assert.False(trigger.IsClickable);

        // Raining puts the collider back at -20; the shore aspect is solved after 0.1 s and the
        // plant after a further 0.5 s, after which the plant is clickable.
        Host.Tap(cloud.gameObject, At(0, 0));
        Assert.Equal(-20f, rain.offset.y);
        Run(0.1f);
        Assert.Equal(new Aspect[] { oceanTrigger }, solved);
        Run(0.5f);
        Assert.Equal(new Aspect[] { oceanTrigger, plant }, solved);
        Assert.True(trigger.IsClickable);
        Assert.False(plant.WasActivated);
        // After 6.6 s more, past the rain cooldown, the collider is back at 100.
        Run(6.6f);
        Assert.Equal(100f, rain.offset.y);
    }

    /// <summary>
    /// A walker on a radius-30 orbit that moves between its start angle and secondAngle, with
    /// speed, times and target offset fixed to single values.
    /// </summary>
    private WalkerAI Walker(string name, float angle, float secondAngle)
    {
        GameObject go = Obj(name, null, Utility.GetPositionFromAngle(angle, 30));
        Add<Orbit>(go, "_angle", angle, "_height", 30f);
        Skeleton(go, 1f, "Idle", "Walk", "Wave");
        SpineAnimationTrigger trigger = Add<SpineAnimationTrigger>(go, "_idleAnimations", new[] { "Idle", "Idle" }, "_reactionAnimations", new[] { "Wave" });
        Add<Renderer>(go);
        return Add<WalkerAI>(go, "_secondAngle", secondAngle, "_animationTrigger", trigger, "_walkAnimation", "Walk", "_idleSounds", new[] { _clip },
            "_randomSpeed", new Range(6, 6), "_pingPongTime", new Range(5, 5), "_idleTime", new Range(1, 1), "_targetOffset", new Range(0, 0));
    }

    [Fact]
    public void LightningStrikes()
    {
        Add<Camera>(Obj("Camera")).tag = "MainCamera";
        GameObject fireObject = Obj("Fire", null, new Vector3(0, 30, 0));
        fireObject.tag = "LightningTarget";
        GameObject flames = Obj("Flames", fireObject);
        GameObject crackle = Obj("Crackle", fireObject);
        AudioSource fireSound = Add<AudioSource>(crackle);
        Add<AudioTrigger>(crackle, "_source", fireSound, "_defaultClips", new[] { _clip });
        WalkerAI walker = Walker("Walker", 60, 70);
        // The fire lists the walker as a human, and the walker is expected to switch to
        // WalkToTarget once the fire is lit.
        FireLightningTarget fire = Add<FireLightningTarget>(fireObject, "_humans", new[] { walker }, "_flames", flames);
        // A grown plant at angle 100 is also within range, yet the strike ends on the fire at (0,
        // 30), directly under the cloud at angle 90.
        Plant("Plant", 100, out _).OnPhaseAction();
        bool solved = false;
        fire.Begin(a => solved = true);
        var calls = new List<int>();
        // The two sound actions record the order in which they are used: the first strike plays
        // index 0 and the next one plays index 1.
        var sounds = new[] { new SoundAction(), new SoundAction() };
        sounds[0].AddListener((c, loop) => calls.Add(0));
        sounds[1].AddListener((c, loop) => calls.Add(1));
        Cloud cloud = RisenCloud();
        Lightning lightning = cloud.GetComponentInChildren<Lightning>();
        Host.Set(lightning, "_soundActions", sounds);
        // With the repeat time fixed at 2 s, one more strike falls inside the 3.1 s wait.
        Host.Set(lightning, "_repeatTime", new Range(2, 2));

        cloud.SetState(Cloud.ID.Storm);
        LineRenderer line = lightning.GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(0, 30, 0), line.positions[line.positions.Count - 1]);
        Assert.Equal(new Vector3(0, 30, 0), (Vector3)(Vector2)lightning.GetComponent<Light>().transform.position);
        Assert.False(flames.activeSelf);
        Assert.Equal(new[] { 0 }, calls);

        // The first strike left the flames off; after OnPhaseAction the next strike lights them,
        // solves the fire and starts its sound.
        fire.OnPhaseAction();
        Run(3.1f);
        Assert.Equal(new[] { 0, 1 }, calls);
        Assert.True(flames.activeSelf && fire.WasActivated && solved);
        Assert.True(fireSound.isPlaying);
        Assert.Equal(WalkerAI.State.WalkToTarget, Get<WalkerAI.State>(walker, "_currentState"));
        // The light intensity is back at 0 between strikes.
        Assert.Equal(0f, lightning.GetComponent<Light>().intensity);
    }

    [Fact]
    public void LightningStrikesAGrownPlantInItsAngleOnly()
    {
        Add<Camera>(Obj("Camera")).tag = "MainCamera";
        // With the cloud at angle 90 and an angle range of 60, the plant at 100 is 10 degrees off
        // and gets hit, while the one at 170 is 80 degrees off and stays idle, even after the near
        // plant is destroyed.
        Plant plant = Plant("Plant", 100, out _);
        Plant far = Plant("Far", 170, out _);
        Cloud cloud = RisenCloud(z: 40);
        plant.OnPhaseAction();
        far.OnPhaseAction();
        Run(0.6f);
        // A repeat time of 5 s keeps a second strike out of the 3.1 s wait.
        Host.Set(cloud.GetComponentInChildren<Lightning>(), "_repeatTime", new Range(5, 5));

        cloud.SetState(Cloud.ID.Storm);
        Assert.Equal("Zap", Playing(plant.GetComponent<SkeletonAnimation>()));
        Assert.True(plant.WasActivated);
        Assert.Equal("Idle", Playing(far.GetComponent<SkeletonAnimation>()));
        // The Zap reaction ends within 3.1 s and the plant goes back to Idle.
        Run(3.1f);
        Assert.False(plant.WasActivated);
        Assert.Equal("Idle", Playing(plant.GetComponent<SkeletonAnimation>()));

        Object.Destroy(plant.gameObject);
        Run(0.1f);
        cloud.SetState(Cloud.ID.Storm);
        Assert.Equal("Idle", Playing(far.GetComponent<SkeletonAnimation>()));
    }

    [Fact]
    public void PeopleWalkAndIdle()
    {
        WalkerAI walker = Walker("Walker", 80, 100);
        Orbit orbit = walker.GetComponent<Orbit>();
        SkeletonAnimation skeleton = walker.GetComponent<SkeletonAnimation>();
        // Walking from 80 towards 100 at speed 6, the walker is near angle 86 after 1 s and
        // mirrored to an x scale of -1; by 3.5 s it has reached the far end and idles with scale
        // 1.
        Run(1f);
        Assert.Equal("Walk", Playing(skeleton));
        Assert.InRange(orbit.Angle, 85f, 87f);
        Assert.Equal(-1f, walker.transform.localScale.x);
        Run(2.5f);
        Assert.Equal("Idle", Playing(skeleton));
        Assert.InRange(orbit.Angle, 97f, 100f);
        Assert.Equal(1f, walker.transform.localScale.x);

        // A reaction plays Wave over the idle, and Idle returns after the one-second clip.
        walker.PlayReaktion();
        Assert.Equal("Wave", Playing(skeleton));
        Run(1.1f);
        Assert.Equal("Idle", Playing(skeleton));

        // MoveTo sends the walker to the point at angle 60 and radius 35; once it arrives it stays
        // idle and reports IdleForever.
        walker.MoveTo(Utility.GetPositionFromAngle(60, 35));
        Run(8f);
        Assert.InRange(orbit.Angle, 60f, 63f);
        Assert.Equal(35f, orbit.Height, 0);
        Assert.Equal("Idle", Playing(skeleton));
        Assert.True(walker.IdleForever);
    }

    [Fact]
    public void PeopleSortAgainstWhatTheyOverlap()
    {
        WalkerAI walker = Walker("Walker", 90, 90);
        Add<Collider>(walker.gameObject);
        GameObject rock = Obj("Rock", null, walker.transform.position);
        Add<Orbit>(rock, "_height", 40f);
        Add<Renderer>(rock).sortingOrder = 3;
        Add<Collider>(rock);
        Run(0.1f);
        // An overlapping rock at height 40 with order 3 puts the walker at order 4, drawn in
        // front; with the rock lowered to height 20 the walker drops to 2, behind it.
        Assert.Equal(4, walker.GetComponent<Renderer>().sortingOrder);

        Host.Set(rock.GetComponent<Orbit>(), "_height", 20f);
        Run(0.1f);
        Assert.Equal(2, walker.GetComponent<Renderer>().sortingOrder);
    }

    [Fact]
    public void TapACreature()
    {
        GameObject bird = Obj("Bird");
        SkeletonAnimation skeleton = Skeleton(bird, 1f, "Idle", "Wave");
        SpineAnimationTrigger trigger = Add<SpineAnimationTrigger>(bird, "_idleAnimations", new[] { "Idle" }, "_reactionAnimations", new[] { "Wave" });
        Add<IsClickableHack>(bird);
        AudioSource source = Add<AudioSource>(bird);
        AudioTrigger audio = Add<AudioTrigger>(bird, "_source", source, "_animationTrigger", trigger);
        // Before the first step, a reaction request plays no animation.
        trigger.TriggerRandomReaction();
        Assert.Null(Playing(skeleton));
        Host.Step();
        Assert.True(trigger.IsClickable);

        // While the trigger is clickable a reaction sound plays; during a Wave reaction the sound
        // is refused and the trigger stays unclickable until the clip ends.
        audio.PlayReaktionSound(_clip);
        Assert.True(source.isPlaying);
        Assert.Same(_clip, source.clip);
        source.Stop();
        trigger.TriggerRandomReaction();
        Assert.Equal("Wave", Playing(skeleton));
        Assert.False(trigger.IsClickable);
        audio.PlayReaktionSound(_clip);
        Assert.False(source.isPlaying);
        Run(1.1f);
        Assert.Equal("Idle", Playing(skeleton));
        Assert.True(trigger.IsClickable);

        // A forced idle makes the trigger unclickable, while TriggerRandomRection(false) still
        // starts Wave.
        trigger.TriggerRandomIdle(true);
        Assert.False(trigger.IsClickable);
        trigger.TriggerRandomRection(false);
        Assert.Equal("Wave", Playing(skeleton));
    }

    [Fact]
    public void TapTheVolcano()
    {
        GameObject go = Obj("Volcano");
        SkeletonAnimation skeleton = Skeleton(go, 1f, "Idle", "Ausbrechen");
        GameObject eruption = Obj("Eruption", go);
        ParticleSystem particles = Add<ParticleSystem>(eruption);
        AudioSource audio = Add<AudioSource>(go);
        Add<MaterialFader>(go, "_fadeDuration", 1f);
        VolcanoAspect volcano = Add<VolcanoAspect>(go, "_eruption", eruption, "_eruptionAudio", audio);
        int solved = 0;
        volcano.Begin(a => solved++);
        // The eruption object stays hidden until tapped; two taps start it once, so the solve
        // callback runs only once.
        Run(1.1f);
        Assert.False(eruption.activeSelf);

        Host.Tap(go, new PointerEventData());
        Host.Tap(go, new PointerEventData());
        Assert.True(eruption.activeSelf && audio.isPlaying);
        Assert.Equal("Ausbrechen", Playing(skeleton));
        Assert.Equal(1, solved);

        // After the phase action, a tap stops the particles, stops and disables the audio, and
        // returns the skeleton to Idle.
        volcano.OnPhaseAction();
        Host.Tap(go, new PointerEventData());
        Assert.False(particles.isPlaying || audio.isPlaying || audio.enabled);
        Assert.Equal("Idle", Playing(skeleton));

        // Despawning fades the material to alpha 0 within the one-second fade duration and
        // deactivates the volcano.
        volcano.OnDespawnAction();
        Run(1.1f);
        Assert.False(go.activeSelf);
        Assert.Equal(0f, skeleton.skeleton.a);
    }
}
