using Stubs;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static Stubs.Host;

public class AmbientTests : GameTest
{
    [Fact]
    public void BigBangIntro()
    {
        GameObject go = Obj("Intro");
        AudioSource audio = Add<AudioSource>(go);
        Add<Urknall>(go, "_audioSource", audio, "_skeletonAnim", Skeleton(go, 2f, "Baang"), "_soundWaitDuration", 1f);
        Host.Level("Main", () => Obj("Planet"));
        Run(1.1f);
        Assert.True(audio.isPlaying);
        Run(1.8f);
        Assert.Equal("", Host.LoadedLevel);
        Run(0.2f);
        Assert.Equal("Main", Host.LoadedLevel);
        Assert.NotNull(Host.Find("Planet"));
        Assert.True(go == null);
    }

    [Fact]
    public void WhiteFlashEnding()
    {
        var mixer = new AudioMixer();
        GameObject go = Obj("Flash");
        Image flash = Add<Image>(go);
        Add<WhiteFlash>(go, "_duration", 1f, "_image", flash, "_masterMixer", mixer);
        Image fadeIn = Add<Image>(Obj("In"), "color", Color.red), fadeOut = Add<Image>(Obj("Out"));
        Add<ImageFadeIn>(fadeIn.gameObject, "_image", fadeIn, "_delay", 0.5f, "_duration", 1f, "_fadeIn", true);
        Add<ImageFadeIn>(fadeOut.gameObject, "_image", fadeOut, "_delay", 0.5f, "_duration", 1f);
        Host.Level("Main", () => { });
        Run(0.6f);
        Assert.Equal(0.6f, flash.color.a, 1);
        Assert.InRange(fadeIn.color.a, 0f, 0.1f);
        Run(1f);
        Assert.Equal(Color.white, fadeIn.color);
        Assert.Equal(Color.clear, fadeOut.color);
        mixer.GetFloat("Master", out float master);
        Assert.InRange(master, -80f, -1f);
        Run(1.5f);
        Assert.Equal("Main", Host.LoadedLevel);
        mixer.GetFloat("Master", out master);
        Assert.Equal(-80f, master);
    }

    [Fact]
    public void Volume()
    {
        var mixer = new AudioMixer();
        GameObject go = Obj("Volume");
        Slider slider = Add<Slider>(go, "value", 0.5f);
        FadeAudioMixer fader = Add<FadeAudioMixer>(go, "_audioMixer", mixer, "_exposedFloat", "Music", "_slider", slider, "_fadeInOnAwake", true);
        Host.Step();
        Assert.Equal(1f, slider.value);
        Run(1.1f);
        mixer.GetFloat("Music", out float music);
        Assert.Equal(0f, music);
        fader.SetVolume(0.25f);
        mixer.GetFloat("Music", out music);
        Assert.Equal(-60f, music);

        Add<FadeAudioMixer>(Obj("Silent"));
        Host.Step();
        Assert.Contains(Logs, l => l.StartsWith("Error: Silent"));
    }

    [Fact]
    public void PauseKeepDisable()
    {
        GameObject pauser = Obj("Pause");
        Add<GamePauser>(pauser);
        pauser.SetActive(false);
        GameObject sun = Obj("Sun");
        SpriteRenderer sprite = Add<SpriteRenderer>(sun);
        SpriteFaderAspect fader = Add<SpriteFaderAspect>(sun, "_fadeDuration", 1f, "_fadeInOnEnable", false);
        Run(0.1f);
        pauser.SetActive(true);
        fader.OnDespawnAction();
        Run(2f);
        Assert.True(Game.Paused);
        Assert.True(sprite.color.a > 0.99f && sun.activeSelf);
        pauser.SetActive(false);
        Assert.Equal(1f, Time.timeScale);
        Run(1.1f);
        Assert.False(Game.Paused || sun.activeSelf);

        GameObject kept = Obj("Kept");
        Add<DontDestroy>(kept);
        Button button = Add<Button>(kept);
        Add<DisableAfterClick>(kept).Disable();
        Assert.False(button.interactable);
        Host.Level("Main", () => { });
        Application.LoadLevel("Main");
        Host.Step();
        Assert.False(kept == null);
        Assert.True(sun == null);
    }

    [Fact]
    public void RenderSettings()
    {
        GameObject spine = Obj("Spine");
        SkeletonAnimation skeleton = Skeleton(spine, 1f);
        Add<SpineAnimationTrigger>(spine, "_freezeOnStart", true);
        spine.SetActive(false);
        Add<RenderController>(Obj("Render"), "_preCacheSpine", true, "_spineObjects", new[] { skeleton }, "_targetFrameRate", 30, "_timeScale", 2f);
        Host.Step();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(2f, Time.timeScale);
        Assert.Contains(Logs, l => l.Contains("Time Scale is not set to one"));
        Assert.Equal(0f, skeleton.timeScale);
        Assert.False(spine.activeSelf);
    }

    [Fact]
    public void ThingsThatCircle()
    {
        GameObject rotor = Obj("Rotor");
        Add<Rotator>(rotor, "_speed", new Range(90, 90));
        GameObject moon = Obj("Moon", null, new Vector3(0, 40, 0));
        Orbit orbit = Add<Orbit>(moon, "_angle", 90f, "_height", 40f);
        Add<MoveCircle>(moon, "_speedVariation", new Range(90, 90));
        Run(1f);
        Assert.Equal(90f, rotor.transform.localEulerAngles.z, 1);
        Assert.Equal(180f, orbit.Angle, 1);
        Assert.Equal(-40f, moon.transform.position.x, 1);
        Assert.Equal(90f, moon.transform.localEulerAngles.z, 1);
        Run(3f);
        Assert.Equal(90f, orbit.Angle, 1);

        orbit.Move(10, 5);
        Assert.Equal(45f, Vector3.Distance(moon.transform.position, Vector3.zero), 3);
        moon.transform.position = new Vector3(30, -30, 0);
        orbit.UpdateFromPosition();
        Assert.Equal(315f, orbit.Angle, 2);
        Assert.Equal(42.43f, orbit.Height, 2);
    }

    [Fact]
    public void ShootingStars()
    {
        GameObject trail = Host.Prefab(Obj("Trail"));
        Add<ShootingStar>(Obj("Star", trail), "MinLifeTime", 1f, "MaxLifeTime", 1f, "MinDistance", 5f, "MaxDistance", 5f, "MinHeight", 4f, "MaxHeight", 4f);
        Add<ShootingstarEmitter>(Obj("Sky", null, new Vector3(0, 100, 0)), "ObjectPrefab", trail.transform, "BoxWidth", 20f, "BoxHeight", 10f,
            "TimeBetweenSpawns", 0.1f, "MinAngle", 10f, "MaxAngle", 20f);
        Run(1.1f);
        GameObject first = Host.Find("Trail(Clone)");
        Assert.InRange(first.transform.position.x, -10f, 10f);
        Assert.InRange(first.transform.position.y, 95f, 105f);
        float tilt = first.transform.rotation.eulerAngles.z;
        Assert.True(tilt >= 10f && tilt <= 20f || tilt >= 340f && tilt <= 350f);
        Transform star = first.transform.GetChild(0);
        Run(1f);
        Assert.InRange(star.localPosition.x, 4.5f, 5f);
        Assert.InRange(star.localPosition.y, -0.2f, -0.15f);
        Run(1f);
        Assert.True(first == null);
    }

    [Fact]
    public void ParticleAndTrailSettings()
    {
        GameObject fx = Obj("Fx");
        ParticleSystem system = Add<ParticleSystem>(fx, "startSize", 2f);
        ParticleSystem spark = Add<ParticleSystem>(Obj("Spark", fx), "startSize", 3f);
        Obj("Empty", fx);
        Add<SizeParticles>(fx, "_SizeMulti", 2f, "_Color", Color.red);
        GameObject trail = Obj("Trail");
        TrailRenderer renderer = Add<TrailRenderer>(trail);
        Add<LineRendererSortingLayer>(trail, "_LayerName", "Stars", "_orderInLayer", 7);
        Host.Step();
        Assert.Equal(4f, system.startSize);
        Assert.Equal(6f, spark.startSize);
        Assert.Equal(Color.red, spark.startColor);
        Assert.Equal("Stars", renderer.sortingLayerName);
        Assert.Equal(7, renderer.sortingOrder);
    }
}
