using Stubs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Stubs.Host;

/// <summary>
/// Every fade, move and delay here is 1 s long unless set otherwise. Checks wait 1.1 s so that each
/// one has surely finished before its end values are compared.
/// </summary>
public class AspectTests : GameTest
{
    [Fact]
    public void SoundAspects()
    {
        var clip = new AudioClip();
        GameObject go = Obj("Sea");
        AudioSource source = Add<AudioSource>(go, "volume", 0.8f);
        AudioAspect aspect = Add<AudioAspect>(go, "_clip", clip);
        // Each variation range has equal bounds, so the pitch is always 1.2 and the volume target
        // is always 0.5. That makes exact comparisons possible.
        AudioTrigger trigger = Add<AudioTrigger>(go, "_source", source, "_fadeTime", 1f, "_fadeInOnStart", true,
            "_pitchVariation", new Range(1.2f, 1.2f), "_volumeVariation", new Range(0.5f, 0.5f), "_defaultClips", new[] { clip });
        // With fade-in on start, one step leaves the volume near 0. After the fade it reaches the
        // 0.8 set on the source beforehand.
        Host.Step();
        Assert.InRange(source.volume, 0f, 0.02f);
        Run(1.1f);
        Assert.Equal(0.8f, source.volume);

        // The phase action plays the clip looped at the varied pitch. The volume then fades to the
        // varied 0.5 rather than back to 0.8.
        aspect.OnPhaseAction();
        Assert.True(source.isPlaying && source.loop);
        Assert.Same(clip, source.clip);
        Assert.Equal(1.2f, source.pitch);
        Run(1.1f);
        Assert.Equal(0.5f, source.volume);
        // Despawn fades out over _fadeTime and only then stops, so the check comes after the wait.
        aspect.OnDespawnAction();
        Run(1.1f);
        Assert.False(source.isPlaying);
        // Without an argument, PlayFromDefaults plays once, not looped.
        trigger.PlayFromDefaults();
        Assert.True(source.isPlaying && !source.loop);
        trigger.Pause();
        Assert.False(source.isPlaying);
        // With a fade time of 0, despawn must stop playback at once, with no wait in between.
        Host.Set(trigger, "_fadeTime", 0f);
        trigger.PlayFromDefaults(true);
        aspect.OnDespawnAction();
        Assert.False(source.isPlaying);

        // A missing clip is logged with the object's name as prefix instead of failing.
        Add<AudioAspect>(Obj("Mute")).OnPhaseAction();
        Assert.Contains(Logs, l => l.Contains("Mute: Attempting to play trigger audio play. Clip is null."));
    }

    [Fact]
    public void SpineAspects()
    {
        GameObject go = Obj("Whale");
        // All animations last 1 s, so once Spawn ends Idle takes over.
        SkeletonAnimation skeleton = Skeleton(go, 1f, "Spawn", "Idle", "Jump");
        // The skin is added to the data so the skin change below has a name to find.
        skeleton.skeletonData.skins.Add("Winter");
        AnimationTriggerAspect trigger = Add<AnimationTriggerAspect>(go, "_spawnAnimation", "Spawn", "_idleAnimation", "Idle", "_phaseActionAnimation", "Jump");
        Host.Step();
        Assert.Equal("Spawn", Playing(skeleton));
        Run(1.1f);
        Assert.Equal("Idle", Playing(skeleton));
        trigger.OnPhaseAction();
        Assert.Equal("Jump", Playing(skeleton));

        Add<ChangeSkinAspect>(go, "_skin", "Winter").OnPhaseAction();
        Assert.Equal("Winter", skeleton.skeleton.Skin);
        Add<OceanOfDoom>(go, "_fadeDuration", 1f).OnPhaseAction();
        Run(1.1f);
        Assert.Equal(Color.green, new Color(skeleton.skeleton.r, skeleton.skeleton.g, skeleton.skeleton.b));

        GameObject forest = Obj("Forest");
        // The skeleton sits on a child, so the fader on the parent must reach child skeletons. It
        // starts from alpha 0 and ends fully red, including alpha 1.
        SkeletonAnimation trees = Skeleton(Obj("Trees", forest), 1f);
        MaterialFader fader = Add<MaterialFader>(forest, "_targetColor", Color.red, "_fadeDuration", 1f);
        Run(0.05f);
        Assert.InRange(trees.skeleton.a, 0f, 0.05f);
        Run(1.1f);
        Assert.Equal(Color.red, new Color(trees.skeleton.r, trees.skeleton.g, trees.skeleton.b, trees.skeleton.a));

        Add<AnimationTriggerAspect>(Obj("Blank"));
        Add<ChangeSkinAspect>(Obj("Bare")).OnPhaseAction();
        // Blank logs on its first step and Bare logs on its phase action. Both messages start with
        // the object name.
        Host.Step();
        Assert.Contains(Logs, l => l.Contains("Blank: Missing reference to animation."));
        Assert.Contains(Logs, l => l.Contains("Bare: Trying to change skin on SkeletonAnimation. Is null."));
    }

    [Fact]
    public void SpriteFaders()
    {
        GameObject sun = Obj("Sun");
        SpriteRenderer sprite = Add<SpriteRenderer>(sun);
        SpriteFaderAspect fader = Add<SpriteFaderAspect>(sun, "_targetColor", Color.red, "_fadeDuration", 1f);
        GameObject group = Obj("Group");
        SpriteRenderer[] sprites = { Add<SpriteRenderer>(Obj("A", group)), Add<SpriteRenderer>(Obj("B", group)) };
        SpriteGroupFaderAspect groupFader = Add<SpriteGroupFaderAspect>(group, "_fadeDuration", 1f);
        // Both faders start from clear. The single fader heads for its red target, and the group
        // fader, given no target, heads for white.
        Host.Step();
        Assert.Equal(Color.clear, sprite.color);
        Assert.Equal(Color.clear, sprites[1].color);
        Run(1.1f);
        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(Color.white, sprites[1].color);

        // A target changed after start is used by the next phase action.
        Host.Set(fader, "_targetColor", Color.blue);
        fader.OnPhaseAction();
        Run(1.1f);
        Assert.Equal(Color.blue, sprite.color);
        // Despawn fades to clear and then deactivates the object that holds the fader.
        fader.OnDespawnAction();
        groupFader.OnDespawnAction();
        Run(1.1f);
        Assert.Equal(Color.clear, sprite.color);
        Assert.Equal(Color.clear, sprites[0].color);
        Assert.False(sun.activeSelf || group.activeSelf);
    }

    [Fact]
    public void ShowHideAspects()
    {
        GameObject box = Obj("Box");
        box.transform.localScale = new Vector3(2, 2, 2);
        // The starting scale of 2 is the size grown back to after the phase action snaps it to
        // zero. Despawn shrinks it to zero again.
        ObjectScaler scaler = Add<ObjectScaler>(box);
        GameObject lamp = Obj("Lamp");
        Light light = Add<Light>(lamp);
        // Any component can serve as the script. Despawn disables it and the phase action enables
        // it.
        EnableScriptAspect script = Add<EnableScriptAspect>(lamp, "_script", Add<ObjectPool>(lamp));
        Host.Step();
        scaler.OnPhaseAction();
        Assert.Equal(Vector3.zero, box.transform.localScale);
        Run(1.1f);
        Assert.Equal(new Vector3(2, 2, 2), box.transform.localScale);
        scaler.OnDespawnAction();
        Run(1.1f);
        Assert.Equal(Vector3.zero, box.transform.localScale);

        script.OnDespawnAction();
        Assert.False(lamp.GetComponent<ObjectPool>().enabled);
        script.OnPhaseAction();
        Assert.True(lamp.GetComponent<ObjectPool>().enabled);
        Add<DisableAspect>(lamp).OnDespawnAction();
        Assert.False(lamp.activeSelf);
    }

    private static BlackBars Bars(Camera camera)
    {
        GameObject go = Obj("Bars");
        // The bars are 100 high. When hidden they are expected to sit one bar height out, at +100
        // and -100.
        RectTransform top = Add<RectTransform>(Obj("Top", go), "sizeDelta", new Vector2(0, 100));
        return Add<BlackBars>(go, "bartop", top, "barbottom", Add<RectTransform>(Obj("Bottom", go), "sizeDelta", new Vector2(0, 100)), "_camera", camera);
    }

    [Fact]
    public void ScreenEffects()
    {
        GameObject go = Obj("Camera");
        Camera camera = Add<Camera>(go);
        ScreenOverlay overlay = Add<ScreenOverlay>(go, "intensity", 0f);
        // The overlay starts disabled, so the check below shows that RedOverlay turns it on.
        overlay.enabled = false;
        RedOverlay red = Add<RedOverlay>(go, "_overlay", overlay, "_fadeDuration", 1f);
        CameraShake shake = Add<CameraShake>(go);
        BlackBars bars = Bars(camera);
        Host.Step();
        red.OnPhaseAction();
        shake.OnPhaseAction();
        bars.OnDespawnAction();
        Run(0.5f);
        Assert.True(overlay.enabled);
        Assert.NotEqual(0f, go.transform.localEulerAngles.z);
        Run(1.6f);
        Assert.Equal(0.8f, overlay.intensity);
        // The rotation is recorded after the shake ends. It must not change again when the overlay
        // and bars animate back.
        Vector3 settled = go.transform.localEulerAngles;
        Assert.Equal(100f, bars.bartop.anchoredPosition.y);
        Assert.Equal(-100f, bars.barbottom.anchoredPosition.y);

        red.OnDespawnAction();
        bars.OnPhaseAction();
        Run(2.1f);
        Assert.Equal(0f, overlay.intensity);
        Assert.Equal(settled, go.transform.localEulerAngles);
        Assert.Equal(0f, bars.bartop.anchoredPosition.y);
        // Showing the bars brings them back to 0 and shrinks the camera rect height to 0.84.
        Assert.Equal(0.84f, camera.rect.height);
    }

    private static GameObject Rig(out GameObject arm, out Camera camera)
    {
        GameObject rig = Obj("Rig");
        Add<Rigidbody>(rig);
        Add<PhysicsInputRotation>(rig);
        // The arm sits 60 up and 100 back from the pivot. The rig carries the input components
        // that cutscenes switch off.
        arm = Obj("Arm", rig, new Vector3(0, 60, -100));
        camera = Add<Camera>(arm);
        Add<CameraZoom>(arm);
        return rig;
    }

    [Fact]
    public void StartCutscene()
    {
        GameObject rig = Rig(out GameObject arm, out Camera camera);
        var target = new StartCutscene.Target { PivotRotation = new Vector3(0, 0, 30), ArmLocalPosition = new Vector3(0, 10, -50),
            ArmWorldPosition = new Vector3(-30, 50, 0), ArmRotation = new Vector3(10, 0, 0), FieldOfView = 30 };
        PhysicsRaycaster raycaster = Add<PhysicsRaycaster>(arm);
        StartCutscene cutscene = Add<StartCutscene>(rig, "_cameraArm", arm.transform, "_duration", 1f, "_target", target,
            "_physicsRaycaster", raycaster, "_cinemaBars", Bars(camera));
        Animation animation = Add<Animation>(rig);
        Host.Step();
        cutscene.OnPhaseAction();
        // While the cutscene runs, input rotation, zoom and raycasts are disabled and the body is
        // made kinematic.
        Assert.False(raycaster.enabled || rig.GetComponent<PhysicsInputRotation>().enabled || arm.GetComponent<CameraZoom>().enabled);
        Assert.True(rig.GetComponent<Rigidbody>().isKinematic);
        Run(0.5f);
        // Halfway through the 1 s move, the field of view must lie strictly between its start and
        // the target 30.
        Assert.InRange(camera.fieldOfView, 31f, 59f);
        Run(0.6f);
        Assert.Equal(30f, rig.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(new Vector3(0, 10, -50), arm.transform.localPosition);
        Assert.Equal(10f, arm.transform.localEulerAngles.x, 3);
        Assert.Equal(30f, camera.fieldOfView);
        Assert.Equal("Kamerafahrt", animation.playing);
    }

    [Fact]
    public void CameraSequence()
    {
        GameObject rig = Rig(out GameObject arm, out Camera camera);
        var sequence = new[] { new CameraSequencer.Target { AddAngle = 90, Height = 50, EaseTime = 0.5f },
            new CameraSequencer.Target { AddAngle = 45, Height = 0, EaseTime = 0.5f }, new CameraSequencer.Target { AddAngle = 10, Height = 40, EaseTime = 0.5f } };
        CameraSequencer sequencer = Add<CameraSequencer>(rig, "_cameraArm", arm.transform, "_sequence", sequence, "_physicsRaycaster", Add<PhysicsRaycaster>(arm));
        bool solved = false;
        sequencer.Begin(a => solved = true);
        Run(0.6f);
        Assert.True(rig.GetComponent<Rigidbody>().isKinematic);
        Assert.False(rig.GetComponent<PhysicsInputRotation>().enabled || arm.GetComponent<CameraZoom>().enabled);
        Run(1f);
        Assert.Equal(50f, arm.transform.localPosition.y);
        Run(1f);
        Assert.True(solved);
        // 145 is the sum of the AddAngle values: 90 + 45 + 10.
        Assert.Equal(145f, Utility.GetOrthographicAngle(arm.transform.position), 1);
        Assert.Equal(40f, arm.transform.localPosition.y);
        Run(2f);
        Assert.Equal(25f, camera.fieldOfView);
    }

    [Fact]
    public void Rocket()
    {
        GameObject station = Obj("Station");
        SkeletonAnimation crane = Skeleton(Obj("Crane", station), 1f);
        GameObject rocket = Obj("Rocket", station, new Vector3(0, 30, 0));
        GameObject smoke = Obj("Smoke", rocket), explosion = Obj("Explosion");
        explosion.SetActive(false);
        Skeleton(rocket, 1f, "Fly");
        // The launch curve is linear over 1 s toward a flight height of 50. The target orbit sits
        // at angle 180.
        Add<Rocket>(rocket, "_orbit", Add<Orbit>(rocket, "_angle", 90f, "_height", 30f), "_flightHeight", 50f, "_launchDuration", 1f,
            "_launchSpeed", AnimationCurve.Linear(0, 0, 1, 1), "_maxSpeed", 90f, "_target", Add<Orbit>(Obj("Moon", null, new Vector3(-30, 0, 0)), "_angle", 180f, "_height", 30f),
            "_smoke", new[] { smoke }, "_flightAnimation", "Fly", "_explosion", explosion);
        LaunchStation launch = Add<LaunchStation>(station, "_animations", new[] { crane }, "_rocket", rocket.GetComponent<Rocket>(), "_launchDelay", 1f);
        Host.Step();
        // The crane animation stays frozen (time scale 0) until the phase action. The smoke only
        // appears after the 1 s launch delay.
        Assert.Equal(0f, crane.timeScale);
        Assert.False(smoke.activeSelf);

        launch.OnPhaseAction();
        Assert.Equal(1f, crane.timeScale);
        Run(1.05f);
        Assert.True(smoke.activeSelf);
        Assert.Equal("Fly", Playing(rocket.GetComponent<SkeletonAnimation>()));
        Run(1f);
        Assert.InRange(rocket.GetComponent<Orbit>().Height, 45f, 50f);
        Assert.InRange(rocket.transform.localEulerAngles.z, 90f, 150f);
        Run(1.5f);
        // On arrival the rocket deactivates and the explosion activates, within 3 degrees of the
        // target angle.
        Assert.False(rocket.activeSelf);
        Assert.True(explosion.activeSelf);
        Assert.InRange(rocket.GetComponent<Orbit>().Angle, 177f, 180f);
    }
}
