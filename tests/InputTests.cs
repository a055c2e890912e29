using Stubs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Stubs.Host;

public class InputTests : GameTest
{
    /// <summary>
    /// dx only matters for pinch zoom, which compares two touches moving apart.
    /// </summary>
    private static Touch T(TouchPhase phase, float x, float y = 0, float dx = 0)
    {
        return new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0) };
    }

    private static PointerEventData P(float x, float y) { return new PointerEventData { position = new Vector2(x, y) }; }

    private static float Sum(Vector2 delta) { return delta.x + delta.y; }

    private static InputManager Manager() { return Add<InputManager>(Obj("Input")); }

    [Fact]
    public void TouchAndMouseInput()
    {
        InputModule touch = Manager().GetPlatformDependentInput();
        Assert.IsType<MobileInput>(touch);
        Host.Touches(T(TouchPhase.Began, 100, 100));
        Assert.True(touch.PointerDown && touch.PointerHold);
        Assert.Equal(0f, Sum(touch.GetDragDelta()));
        Host.Touches(T(TouchPhase.Moved, 292, 208));
        // Deltas are screen fractions: 192 / 1920 + 108 / 1080 = 0.1 + 0.1 = 0.2.
        Assert.Equal(0.2f, Sum(touch.GetDragDelta()), 4);
        // While input is blocked the drag delta is always zero, even though the touch moved.
        InputModule.BlockInput = true;
        Host.Touches(T(TouchPhase.Moved, 500, 208));
        Assert.Equal(0f, Sum(touch.GetDragDelta()));
        InputModule.BlockInput = false;
        Host.Touches(T(TouchPhase.Ended, 692, 208));
        Assert.Equal(0f, Sum(touch.GetDragDelta()));
        Assert.True(touch.PointerUp);
        // The touches move -10 and +10 apart, so the pinch delta is 20.
        Host.Touches(T(TouchPhase.Moved, 0, 0, -10), T(TouchPhase.Moved, 100, 0, 10));
        Assert.Equal(20f, touch.GetZoomDelta());

        var mouse = new DesktopInput();
        // On the press frame there is no drag delta yet, and the scroll of 0.5 becomes the zoom
        // delta.
        Host.Mouse(new Vector3(100, 100, 0), true, 0.5f);
        Assert.True(mouse.PointerDown);
        Assert.Equal(0f, Sum(mouse.GetDragDelta()));
        Assert.Equal(0.5f, mouse.GetZoomDelta());
        // A step is needed because PointerDown holds only on the frame of the press.
        Host.Step();
        Host.Mouse(new Vector3(292, 208, 0), true);
        Assert.False(mouse.PointerDown);
        Assert.Equal(0.2f, Sum(mouse.GetDragDelta()), 4);
        Host.Mouse(new Vector3(292, 208, 0), false);
        Assert.True(mouse.PointerUp);
    }

    [Fact]
    public void DragToTurnTheWorld()
    {
        GameObject rig = Obj("Rig");
        Add<PhysicsInputRotation>(rig, "_inputManager", Manager());
        Rigidbody body = Add<Rigidbody>(rig);
        Host.Touches(T(TouchPhase.Began, 0));
        Host.Step();
        for (int i = 1; i <= 30; i++)
        {
            // Each step drags one full screen width, a delta of 1.
            Host.Touches(T(TouchPhase.Moved, 1920 * i));
            Host.Step();
        }
        Assert.InRange(rig.transform.rotation.eulerAngles.z, 3f, 20f);

        // While paused, dragging adds no spin and the existing spin decays.
        Game.Paused = true;
        Host.Step();
        Vector3 spin = body.angularVelocity;
        Host.Touches(T(TouchPhase.Moved, 1920 * 40));
        Run(0.1f);
        Assert.True(body.angularVelocity.z < spin.z);

        Add<PhysicsInputRotation>(Obj("Unwired"));
        Host.Step();
        Assert.Contains(Logs, l => l.Contains("Unwired: Is missing input module"));
    }

    [Fact]
    public void PinchToZoom()
    {
        GameObject camera = Obj("Camera");
        Add<CameraZoom>(camera, "_inputManager", Manager());
        Host.Touches(T(TouchPhase.Moved, 0, 0, -10), T(TouchPhase.Moved, 100, 0, 10));
        Host.Step();
        // Zoom starts halfway and moves by delta / 60. For example, 0.5 + 20 / 60 ≈ 0.833 gives a
        // field of view of about 23.3 between 40 and 20.
        Assert.Equal(Mathf.Lerp(40, 20, 0.5f + 20f / 60f), camera.GetComponent<Camera>().fieldOfView, 3);
        Run(0.1f);
        Assert.Equal(20f, camera.GetComponent<Camera>().fieldOfView);
        Assert.Equal(45f, camera.transform.localPosition.y);
        // Fully zoomed in, the camera sits at y 45 and pitch 345; fully zoomed out, at y 35 and
        // pitch 335.
        Assert.Equal(345f, camera.transform.localEulerAngles.x, 2);

        Host.Touches(T(TouchPhase.Moved, 0, 0, 10), T(TouchPhase.Moved, 100, 0, -10));
        Run(0.2f);
        Assert.Equal(40f, camera.GetComponent<Camera>().fieldOfView);
        Assert.Equal(35f, camera.transform.localPosition.y);
        Assert.Equal(335f, camera.transform.localEulerAngles.x, 2);
        Game.Paused = true;
        Host.Touches(T(TouchPhase.Moved, 0, 0, -10), T(TouchPhase.Moved, 100, 0, 10));
        Run(0.2f);
        Assert.Equal(40f, camera.GetComponent<Camera>().fieldOfView);
    }

    private static void MainCamera() { Add<Camera>(Obj("Camera", null, new Vector3(0, 0, -100))).tag = "MainCamera"; }

    [Fact]
    public void DragAlongTheOrbit()
    {
        MainCamera();
        GameObject star = Obj("Star", null, new Vector3(0, 50, 0));
        Orbit orbit = Add<Orbit>(star);
        Add<Draggable>(star);
        Host.Step();
        Host.Send<IBeginDragHandler>(star, h => h.OnBeginDrag(P(960, 540)));
        // Dragging an object blocks other input, such as world rotation, until the drag ends.
        Assert.True(InputModule.BlockInput);
        Host.Send<IDragHandler>(star, h => h.OnDrag(P(1920, 540)));
        Assert.Equal(70f, orbit.Height, 3);
        // At distance 100, half the screen width is 100 · tan 30° · 16 / 9 ≈ 102.6 units. The
        // distance to that point, about 114, is held to a height of 70.
        Assert.Equal(Mathf.Atan2(50, 102.6f) * Mathf.Rad2Deg, orbit.Angle, 0);
        Host.Send<IDragHandler>(star, h => h.OnDrag(P(960, 540)));
        Assert.Equal(new Vector3(0, 50, 0), star.transform.position);

        // Releasing after a 60 px move to the left gives momentum. The star keeps sliding, then
        // stops with its height in range.
        Host.Send<IEndDragHandler>(star, h => h.OnEndDrag(P(900, 540)));
        Assert.False(InputModule.BlockInput);
        Run(0.1f);
        Assert.True(star.transform.position.x < -7f);
        Run(1f);
        Vector3 settled = star.transform.position;
        Run(0.5f);
        Assert.Equal(settled, star.transform.position);
        Assert.InRange(orbit.Height, 30f, 70.01f);
    }

    [Fact]
    public void PuzzlePieceSnaps()
    {
        MainCamera();
        GameObject target = Obj("Target", null, new Vector3(0, 40, 0));
        GameObject piece = Obj("Piece", null, new Vector3(0, 50, 0));
        Add<Orbit>(piece, "_angle", 90f, "_height", 50f);
        Add<ScaleOnTap>(piece);
        Add<Collider>(piece);
        SpriteRenderer sprite = Add<SpriteRenderer>(piece);
        AudioSource snap = Add<AudioSource>(piece);
        PuzzlePiece puzzlePiece = Add<PuzzlePiece>(piece, "_target", target.transform, "_threshhold", 5f, "_snapTime", 1f, "_snapSound", snap);
        bool solved = false;
        puzzlePiece.Begin(a => solved = true);
        Run(0.5f);
        // The orbit drifts by itself: about 0.5 degrees in 0.5 s.
        Assert.InRange(piece.GetComponent<Orbit>().Angle, 90.4f, 90.6f);

        Host.Send<IPointerDownHandler>(piece, h => h.OnPointerDown(P(960, 540)));
        Assert.Equal(1.2f, piece.transform.localScale.x, 3);
        Host.Send<IPointerUpHandler>(piece, h => h.OnPointerUp(P(960, 540)));
        Assert.Equal(1f, piece.transform.localScale.x, 3);

        Host.Send<IBeginDragHandler>(piece, h => h.OnBeginDrag(P(960, 540)));
        Vector3 held = piece.transform.position;
        Host.Step();
        Assert.Equal(held, piece.transform.position);
        // Half the screen height, 540 px, spans 100 · tan 30° ≈ 57.7 units. This moves the piece
        // down 8 units to y 42, which is 2 from the target and within the threshold of 5.
        Host.Send<IDragHandler>(piece, h => h.OnDrag(P(960, 540 - 0.08f / 0.57735f * 540)));
        Host.Step();
        // Snapping reparents the piece to the target, turns off its interaction and sends it
        // behind other sprites.
        Assert.Same(target.transform, piece.transform.parent);
        Assert.False(piece.GetComponent<ScaleOnTap>().enabled || piece.GetComponent<Draggable>().enabled || piece.GetComponent<Collider>().enabled);
        Assert.Equal(-10, sprite.sortingOrder);
        Assert.False(solved);
        Run(0.5f);
        // The colour dips to dark mid-snap and returns to white. The solve callback and sound come
        // only at the end.
        Assert.InRange(sprite.color.r, 0f, 0.1f);
        Run(0.6f);
        Assert.True(solved && snap.isPlaying);
        Assert.Equal(target.transform.position, piece.transform.position);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void StarConstellation()
    {
        GameObject sky = Obj("Sky", null, new Vector3(0, 60, 0));
        Add<Orbit>(sky, "_angle", 90f, "_height", 60f);
        SpriteRenderer skySprite = Add<SpriteRenderer>(sky);
        // One target is taken, so the star must choose the free one.
        Target taken = new Target { Transform = Obj("Taken", sky).transform, IsOccupied = true };
        Target free = new Target { Transform = Obj("Free", sky, new Vector3(10, 0, 0)).transform };
        GameObject star = Obj("Star", sky);
        Skeleton(Obj("Art", star), 1f);
        Add<Renderer>(star.transform.GetChild(0).gameObject);
        Add<Collider>(star);
        Add<ScaleOnTap>(star);
        Add<Draggable>(star);
        // The aspect needs the puzzle and the puzzle needs the aspect, so the reference is filled
        // in after both exist.
        AnimalPuzzle puzzle = Add<AnimalPuzzle>(sky, "Targets", new[] { taken, free }, "_aspectSource", Add<AudioSource>(sky),
            "_starsLayer", Obj("Stars").transform, "_aspects", new System.Collections.Generic.List<Aspect> { Add<StarConstellationAspect>(star, "_puzzle", null, "_snapTime", 0.5f) });
        Host.Set(star.GetComponent<StarConstellationAspect>(), "_puzzle", puzzle);
        bool solved = false;
        puzzle.Begin(p => solved = true);
        Run(0.1f);
        Assert.False(solved);

        // At x 8 the star is 2 from the free target at x 10, close enough to snap.
        star.transform.localPosition = new Vector3(8, 0, 0);
        Run(0.6f);
        Assert.True(free.IsOccupied && solved);
        Assert.True(sky.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new Vector3(10, 0, 0), star.transform.localPosition);
        Assert.Equal("Background", star.GetComponentInChildren<Renderer>().sortingLayerName);
        Assert.False(star.GetComponent<ScaleOnTap>().enabled || star.GetComponent<Collider>().enabled);
        Run(3f);
        // Once solved, the sky rises from height 60 to 90, fades to clear and moves under the
        // Stars layer.
        Assert.Equal(90f, sky.GetComponent<Orbit>().Height, 3);
        Assert.Equal(39f, sky.transform.position.z, 3);
        Assert.Equal(Color.clear, skySprite.color);
        Assert.Equal("Stars", sky.transform.parent.name);
    }

    [Fact]
    public void DragTutorial()
    {
        GameObject hand = Obj("Hand");
        hand.SetActive(false);
        SkeletonAnimation swipe = Skeleton(hand, 1f, "Swipe");
        swipe.state.SetAnimation(0, "Swipe", true);
        DragTutorial tutorial = Add<DragTutorial>(Obj("Tutorial"), "_inputManager", Manager(), "_animationObject", hand, "_threshhold", 0.5f);
        bool solved = false;
        tutorial.Begin(a => solved = true);
        tutorial.OnPhaseAction();
        Assert.True(hand.activeSelf);

        // 384 px is 0.2 of the width, below the threshold of 0.5, so the tutorial stays open.
        foreach (float x in new[] { 0f, 384f })
        {
            Host.Touches(T(x == 0 ? TouchPhase.Began : TouchPhase.Moved, x));
            Host.Step();
        }
        Host.Touches(T(TouchPhase.Ended, 384));
        Run(1.1f);
        Assert.True(tutorial.enabled && hand.activeSelf);
        Assert.False(solved);

        // 1200 px is 0.625 of the width, at least 0.5. Release disables the tutorial at once, and
        // the solve and hiding follow after about 1 s.
        foreach (float x in new[] { 0f, 600f, 1200f })
        {
            Host.Touches(T(x == 0 ? TouchPhase.Began : TouchPhase.Moved, x));
            Host.Step();
        }
        Host.Touches(T(TouchPhase.Ended, 1200));
        Host.Step();
        Assert.False(tutorial.enabled);
        Run(1.1f);
        Assert.True(solved);
        Assert.False(hand.activeSelf);
    }

    [Fact]
    public void PointerTrap()
    {
        GameObject go = Obj("Trap");
        Image image = Add<Image>(go);
        PointerTrap trap = Add<PointerTrap>(go);
        Host.Send<IPointerDownHandler>(go, h => h.OnPointerDown(P(0, 0)));
        Assert.True(trap.PointerHold);
        // Pointer down logs this message.
        Assert.Contains(Logs, l => l.Contains("no ad shown"));
        Host.Send<IPointerUpHandler>(go, h => h.OnPointerUp(P(0, 0)));
        Assert.False(trap.PointerHold);
        trap.ToggleDebug();
        Assert.Equal(Color.green, image.color);
        trap.ToggleDebug();
        Assert.Equal(Color.clear, image.color);
    }
}
