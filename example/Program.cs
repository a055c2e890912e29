// The start: loads the intro, then Main, as Unity's player would, and passes typed taps in.
// Commands on standard input: "wait SECONDS" and "tap NAME [X Y]" (X Y: the world point tapped).
using System;
using System.Globalization;
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Stubs.Host;

public static class Program
{
    /// <summary>
    /// Registers both level builders, requests the intro and steps once, then handles standard
    /// input line by line until input ends, printing a status line after each.
    /// </summary>
    public static void Main()
    {
        // The builders are handed over as delegates and not called here, so a level's objects are
        // made only when that level loads.
        Host.Level("Urknall", BuildUrknall);
        Host.Level("Main", BuildMain);
        Application.LoadLevel("Urknall");
        Host.Step();
        Status();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A wait needs exactly two words and an invariant-culture number: 'wait 2.5' passes
            // 2.5 to Host.Run, while 'wait 2,5' or 'wait 2 s' is reported as unknown, as is a lone
            // 'tap'.
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                Host.Run(seconds);
            else if (words.Length >= 2 && words[0] == "tap")
                Tap(words);
            else if (words.Length > 0)
                Console.WriteLine("unknown command: " + line);
            Status();
        }
    }

    /// <summary>
    /// Finds the target by name, wraps the tapped point in a pointer event whose other fields keep
    /// their defaults, delivers it, and steps one frame before the status line.
    /// </summary>
    private static void Tap(string[] words)
    {
        GameObject target = Host.Find(words[1]);
        if (target == null)
        {
            Console.WriteLine("no object named " + words[1]);
            return;
        }
        var point = Vector3.zero;
        // The point is parsed only when exactly two numbers follow the name: 'tap Ocean 3 -2'
        // gives (3, -2, 0), while three or five words silently keep the origin.
        if (words.Length == 4 && !(float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out point.x)
            && float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out point.y)))
        {
            Console.WriteLine("not a point: " + words[2] + " " + words[3]);
            return;
        }
        var data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = point } };
        Host.Tap(target, data);
        // The ocean's click is an EventTrigger wiring in the scene.
        target.GetComponent<Ocean>()?.OnPointerClick(data);
        Host.Step();
    }

    /// <summary>
    /// Looks objects up by name on each call, so it works in either level; during the intro it
    /// prints '&gt; level Urknall, phase -, clouds 0'.
    /// </summary>
    private static void Status()
    {
        PhaseManager phases = Host.Find("PhaseManager")?.GetComponent<PhaseManager>();
        Cloud[] clouds = Host.Find("Clouds")?.GetComponentsInChildren<Cloud>() ?? new Cloud[0];
        // Every Cloud under Clouds must carry an Orbit, as BuildCloud gives each one; heights
        // print with one decimal, so 12.345 shows as 12.3.
        string sky = string.Join(", ", clouds.Select(c => c.CurrentState + " at height " + c.GetComponent<Orbit>().Height.ToString("F1", CultureInfo.InvariantCulture)));
        Console.WriteLine("> level " + Host.LoadedLevel + ", phase " + (phases != null ? phases.CurrentPhaseIndex.ToString() : "-") + ", clouds " + clouds.Length + (sky.Length > 0 ? ": " + sky : ""));
    }

    /// <summary>
    /// Parenting with worldPositionStays false and setting localPosition afterwards makes the
    /// position relative to the parent; a null parent leaves a root object.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Every animation lasts 1.5 seconds, so a looping entry raises Complete every 1.5 seconds of
    /// scaled time.
    /// </summary>
    private static Spine.SkeletonData Skeleton(params string[] animations)
    {
        var data = new Spine.SkeletonData();
        foreach (string name in animations)
            data.animations.Add(new Spine.Animation(name, 1.5f));
        return data;
    }

    private static void BuildUrknall()
    {
        GameObject camera = Child("Camera", null);
        // Camera.main returns only an active Camera on an object tagged MainCamera.
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        var intro = new GameObject("Urknall");
        var data = Skeleton("Baang");
        var skeleton = Add<SkeletonAnimation>(intro, "skeletonData", data);
        Add<Urknall>(intro, "_audioSource", Add<AudioSource>(intro), "_skeletonAnim", skeleton, "_soundWaitDuration", 1f);
    }

    private static void BuildMain()
    {
        // Camera rig turned by drags, with its zooming camera.
        var rig = new GameObject("CameraRig");
        var input = Add<InputManager>(rig);
        Add<Rigidbody>(rig);
        Add<PhysicsInputRotation>(rig, "_inputManager", input);
        // Placed 40 up and 120 back in the rig's space, so turning the rig swings the camera
        // around the rig's origin.
        GameObject camera = Child("Camera", rig, new Vector3(0, 40, -120));
        camera.tag = "MainCamera";
        Add<CameraZoom>(camera, "_inputManager", input);
        Add<PhysicsRaycaster>(camera);

        // Planet: ocean, cloud manager, two plants.
        var planet = new GameObject("Planet");
        var clip = new AudioClip { name = "Rain" };
        GameObject cloudPrefab = Host.Prefab(BuildCloud(clip));
        GameObject clouds = Child("Clouds", planet);
        var manager = Add<CloudManager>(clouds, "_cloudPrefab", cloudPrefab, "_maxCloudCount", 3);
        GameObject oceanObject = Child("Ocean", planet);
        Add<AudioSource>(oceanObject);
        var ocean = Add<Ocean>(oceanObject, "_cloudManager", manager);
        var plants = new Aspect[2];
        for (int i = 0; i < plants.Length; i++)
        {
            // Plants sit 30 units from the planet centre at 85 and 95 degrees, at about (2.6,
            // 29.9) and (-2.6, 29.9).
            float angle = (85 + 10 * i) * Mathf.Deg2Rad;
            GameObject plant = Child("Plant" + (i + 1), planet, new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 30f);
            plant.tag = "LightningTarget";
            // Inactive, so Engine.Load does not wake their behaviours after the build.
            plant.SetActive(false);
            var skeleton = Add<SkeletonAnimation>(plant, "skeletonData", Skeleton("Spawn", "Idle", "Lightning", "Reaction"));
            var trigger = Add<SpineAnimationTrigger>(plant, "_idleAnimations", new[] { "Idle" }, "_reactionAnimations", new[] { "Reaction" });
            // A cloud's rain box must overlap this 4 by 4 box for the engine to send
            // OnTriggerEnter2D to both objects.
            Add<Collider2D>(plant).size = new Vector2(4, 4);
            plants[i] = Add<Plant>(plant, "_skeletonAnim", skeleton, "_spineTrigger", trigger, "_fx", Add<ParticleSystem>(plant),
                "_spawnAnimation", "Spawn", "_idleAnimation", "Idle", "_lightningAnimation", "Lightning");
        }

        // Phases: grow the plants, then an open end.
        var phaseManager = new GameObject("PhaseManager");
        GameObject firstPhase = Child("Phase1", phaseManager);
        var puzzle = Add<Cutscene>(firstPhase, "_aspects", new System.Collections.Generic.List<Aspect>(plants));
        var phase1 = Add<Phase>(firstPhase, "_puzzle", puzzle, "_enableList", new[] { oceanObject, plants[0].gameObject, plants[1].gameObject },
            "_actionList", new Aspect[] { ocean });
        GameObject secondPhase = Child("Phase2", phaseManager);
        var phase2 = Add<Phase>(secondPhase, "_puzzle", Add<Cutscene>(secondPhase));
        // Deactivated after its components are added, so the load pass leaves Ocean unwoken as
        // well.
        oceanObject.SetActive(false);

        // Hint button with its pool of highlights.
        var highlight = Host.Prefab(new GameObject("Highlight"));
        Add<ParticleSystem>(highlight);
        // Clones copy activeSelf and the pool hands out only inactive instances, so each new
        // highlight starts hidden.
        highlight.SetActive(false);
        GameObject help = Child("HelpSystem", phaseManager);
        var helpSystem = Add<HelpSystem>(help, "_pool", Add<ObjectPool>(help, "_prefab", highlight), "_button", Add<Button>(help));
        Add<PhaseManager>(phaseManager, "_phases", new[] { phase1, phase2 }, "_helpSystem", helpSystem);
    }

    private static GameObject BuildCloud(AudioClip rainClip)
    {
        var cloud = new GameObject("Cloud");
        Add<Orbit>(cloud);
        Add<Collider>(cloud).size = new Vector3(10, 6, 6);
        Add<Renderer>(cloud);
        var skeleton = Add<SkeletonAnimation>(cloud, "skeletonData", Skeleton("Idle", "Rain", "Storm"));
        var trigger = Add<SpineAnimationTrigger>(cloud);
        var rainSound = Add<AudioTrigger>(cloud, "_source", Add<AudioSource>(cloud), "_defaultClips", new[] { rainClip });

        GameObject rain = Child("Rain", cloud);
        rain.tag = "Rain";
        var rainCollider = Add<Collider2D>(rain);
        // Centred 20 below the cloud and 40 tall, the rain box reaches from the cloud's centre to
        // 40 units beneath it, before scaling.
        rainCollider.offset = new Vector2(0, -20);
        rainCollider.size = new Vector2(10, 40);
        var rainBehaviour = Add<Rain>(rain, "_rainCollider", rainCollider);

        GameObject storm = Child("Storm", cloud);
        var lightning = Add<Lightning>(storm, "_light", Add<Light>(Child("Flash", storm)), "_lightningSounds", new[] { rainClip });

        // Each state's only animation is named after its ID, so the skeleton must hold 'Idle',
        // 'Rain' and 'Storm'; setting an unknown name throws ArgumentException.
        Cloud.State State(Cloud.ID id, Color color, float cooldown, MonoBehaviour behaviour) =>
            new Cloud.State { ID = id, Animations = new[] { id.ToString() }, Color = color, Cooldown = cooldown, Behaviour = behaviour };
        Add<Cloud>(cloud, "_states", new[] { State(Cloud.ID.Idle, Color.white, 0, null), State(Cloud.ID.Rain, Color.gray, 8, rainBehaviour),
            State(Cloud.ID.Storm, new Color(0.3f, 0.3f, 0.4f), 8, lightning) },
            "_skeletonAnimation", skeleton, "_animTrigger", trigger, "_rainTrigger", rainSound);
        return cloud;
    }
}
