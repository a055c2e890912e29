/*
 * Plays Spine animations on track 0 of the required SkeletonAnimation as the aspect moves through
 * its lifecycle. When the component is enabled it plays the spawn animation once and then queues
 * the idle loop. Both phase and despawn actions replace whatever is playing with the phase action
 * animation.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class AnimationTriggerAspect : Aspect {
    [SpineAnimation]
    [SerializeField]
    private string _spawnAnimation;
    [SpineAnimation]
    [SerializeField]
    private string _phaseActionAnimation;
    [SpineAnimation]
    [SerializeField]
    private string _idleAnimation;
    /// <summary>
    /// Only decides whether the phase action animation loops; spawn never loops and idle always
    /// loops.
    /// </summary>
    [SerializeField]
    private bool _loopAspectAnimation;

    private SkeletonAnimation _skeletonAnim;

       /// <summary>
       /// The component is fetched here rather than in Awake, so every re-enable fetches it again
       /// and restarts the spawn sequence.
       /// </summary>
       private void OnEnable() {
		_skeletonAnim = GetComponent<SkeletonAnimation>();
		this.ValidateInspectorField( _skeletonAnim );
		
		if( !string.IsNullOrEmpty( _spawnAnimation ) ) {
			_skeletonAnim.state.SetAnimation( 0, _spawnAnimation, false );

			// Idle is queued only when a spawn animation exists, because an empty spawn name takes
			// the error branch and queues nothing. A delay of 0 starts idle right after spawn
			// ends.
			if( !string.IsNullOrEmpty( _idleAnimation ) ) {
				_skeletonAnim.state.AddAnimation( 0, _idleAnimation, true, 0 );
			}
		}
		else {
			Debug.LogError( name + ": Missing reference to animation.", this );
		}
    }

    public override void OnPhaseAction() {
		ChangeAnimation();
    }
	
	public void ChangeAnimation() {
        if (!string.IsNullOrEmpty(_phaseActionAnimation)) {
            if( _skeletonAnim != null ) {
					// SetAnimation clears the track, so this interrupts spawn or idle immediately.
					_skeletonAnim.state.SetAnimation(0, _phaseActionAnimation, _loopAspectAnimation);
			}
			else {
				Debug.LogError( name + ": skeleton anim is null.", this );
			}
        } else {
            Debug.LogError(name + ": Missing reference to animation.", this);
        }
    }

    
    /// <summary>
    /// Despawn reuses the phase action animation; no separate despawn animation is configured.
    /// </summary>
    public override void OnDespawnAction ()
    {
		ChangeAnimation();
	}
}
