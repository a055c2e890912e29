/*
 * Tracks horizontal drag; after the player releases a drag that went past the threshold, it stops
 * updating and waits for the animation object's Spine animation to complete, then runs the base
 * completion handling.
 */
using UnityEngine;
using Spine;

public class DragTutorial : Tutorial {
	
	[SerializeField]
	protected GameObject _mouseDragAnimation;
	
	// PUBLIC METHODS

	public override void Begin (UnityEngine.Events.UnityAction<Aspect> callback)
	{
		base.Begin (callback);
	}

	private void Update() {
		if (_input.PointerHold) {
			// Sums signed drag, so back-and-forth motion cancels out: +60 then -50 leaves 10.
			_currentValue += _input.GetDragDelta().x;

			if (Mathf.Abs(_currentValue) > _threshhold) {
				_threshsholdReached = true;
			}
		}

		if (_input.PointerUp) {
			_currentValue = 0.0f;

			if (_threshsholdReached) {
				SkeletonAnimation skeleton = _animationObject.GetComponent<SkeletonAnimation>();

				skeleton.state.Complete += this.AnimationComplete;
				enabled = false;
			}
		}
	}
	
	protected override void AnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount) {
		base.AnimationComplete(state, trackIndex, loopCount);
	}
}
