/*
 * Plays idle and reaction animations on track 0 of the Spine skeleton. Any animation started
 * through TriggerAnimation blocks clicks until it has run once at the current time scale.
 * Reactions play only when clickable and then queue the last chosen idle loop to resume after
 * them.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SkeletonAnimation))]
public class SpineAnimationTrigger : MonoBehaviour {
	[SerializeField]
	private bool _freezeOnStart = false;

	[SerializeField]
	[SpineAnimation("", "")]
	private string[] _idleAnimations;

	public string[] IdleAnimations {
		get {
			return _idleAnimations;
		}
	}

	[SerializeField]
	[SpineAnimation("", "")]
	private string[] _reactionAnimations;

	public string[] ReaktionAnimations {
		get {
			return _reactionAnimations;
		}
	}

    private SkeletonAnimation _skeletonAnim;
    private bool _isClickable;
	private int _currentIdleIndex = 0;

	[SerializeField]
	private float _timeScale = 1;

	public bool IsClickable {
		get {
			return _isClickable;
		}
		set {
			_isClickable = value;
		}
	}
    
	private void Awake() {
		_skeletonAnim = GetComponent<SkeletonAnimation>();

		if (this.ValidateInspectorField(_skeletonAnim)) {
			if (_freezeOnStart) {
				// Time scale 0 holds the pose until an idle or a triggered animation restores it.
				_skeletonAnim.timeScale = 0;
			}
		}
	}

	public void TriggerRandomIdle(bool interrupt) {
		if(_idleAnimations != null && _idleAnimations.Length > 0)
		{
			int index = Random.Range(0, _idleAnimations.Length);
			string anim = _idleAnimations[index];
			if (!string.IsNullOrEmpty(anim)) 
			{
				if (interrupt) {
					TriggerAnimation(anim, true);
				} else {
					// Without interrupt, the idle loop is queued after the current animation
					// instead of replacing it.
					_skeletonAnim.state.AddAnimation(0,anim, true, 0);
				}
				// Remembered so reactions return to this idle.
				_currentIdleIndex = index;
				_skeletonAnim.timeScale = _timeScale;
			}
		}
	}

	// PUBLIC METHODS

	public void TriggerRandomRection(bool overwriteClickable)
	{
		// Forces clickable first so the reaction plays even during a cooldown.
		_isClickable = true;
		TriggerRandomReaction ();
	}

	public void TriggerRandomReaction()
	{
		if (_isClickable) 
		{
			if(_reactionAnimations != null && _reactionAnimations.Length > 0)
			{
				int index = Random.Range(0, _reactionAnimations.Length);
				TriggerAnimation(_reactionAnimations[index], false);
			}

			// Index 0 is used until an idle has been chosen.
			if(_idleAnimations.Length > 0 && !string.IsNullOrEmpty(_idleAnimations[_currentIdleIndex]))
			{
				_skeletonAnim.state.AddAnimation(0, _idleAnimations[_currentIdleIndex], true, 0);
			}
		}
	}
    
    public void TriggerAnimation(string anim, bool loop) {
		if (string.IsNullOrEmpty(anim)) {
			return;
		}

        if (_skeletonAnim == null) {
            Debug.LogError(name + ": Skeleton Anim is null.", this);
            return;
        }

        _isClickable = false;
		_skeletonAnim.timeScale = _timeScale;
        // Clearing the track drops anything queued, such as a pending idle.
        _skeletonAnim.state.ClearTrack(0);
        _skeletonAnim.state.SetAnimation(0, anim, loop);

        float waitTime = _skeletonAnim.skeleton.data.FindAnimation(anim).Duration;

        // The cooldown is scaled by playback speed: a 2 s animation at time scale 0.5 gives 4 s.
        StartCoroutine(ClickCooldown(waitTime / _skeletonAnim.timeScale));
    }

    private IEnumerator ClickCooldown(float waitTime) {
        yield return Utility.Yielders.WaitForSeconds(waitTime);
        _isClickable = true;

        yield return null;
    }
}
