/*
 * OnPhaseAction shows the tutorial object and OnDespawnAction hides it; a completed Spine
 * animation also hides it and solves the aspect. Awake reads the platform input only when the
 * InputManager is set, and leaves _input null otherwise.
 */
using UnityEngine;

/// <summary> Shows its tutorial animation while running; solved when the animation completes. </summary>
public class Tutorial : Aspect
{
    [SerializeField]
    private InputManager _inputManager;
    [SerializeField]
    protected GameObject _animationObject;
    [SerializeField]
    protected float _threshhold = 0.5f;

    protected InputModule _input;
    protected float _currentValue;
    protected bool _threshsholdReached;

    protected void Awake()
    {
        if (this.ValidateInspectorField(_inputManager))
        {
            _input = _inputManager.GetPlatformDependentInput();
        }
    }

    public override void OnPhaseAction()
    {
        _animationObject.SetActive(true);
    }

    public override void OnDespawnAction()
    {
        _animationObject.SetActive(false);
    }

    protected virtual void AnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Unsubscribing first makes a looping animation solve only once.
        state.Complete -= AnimationComplete;
        _animationObject.SetActive(false);
        Solve();
    }
}
