/*
 * Plant that waits frozen on the first frame of its spawn animation. It grows when first hit by
 * rain or on its phase action, and then solves the aspect and becomes clickable. As a lightning
 * target, it plays a strike animation and ignores further strikes for three seconds. Lightning
 * also stays blocked until growth finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using static Utility;

[RequireComponent(typeof(Collider2D))]
public class Plant : Aspect, LightningTarget
{
	[SerializeField]
	private SkeletonAnimation _skeletonAnim;

	[SpineAnimation("", "", dataField = "_skeletonAnim")]
	[SerializeField]
	private string _spawnAnimation;
	[SpineAnimation("", "", dataField = "_skeletonAnim")]
	[SerializeField]
	private string _rainAnimation;
	[SpineAnimation("", "", dataField = "_skeletonAnim")]
	[SerializeField]
	private string _lightningAnimation;
	[SerializeField]
	private SpineAnimationTrigger _spineTrigger;
	[SpineAnimation("", "", dataField = "_skeletonAnim")]
	[SerializeField]
	private string _idleAnimation;
	[SerializeField]
	private ParticleSystem _fx;
	[SerializeField, MinMax(0.25f, 3f)] private Range _growSpeed = new Range(.8f, 1.2f);
	[SerializeField, Range(0f, 5f)]
	private float _fadeInDuration = 3f;
	private bool _firstTriggerenter = true;
	private bool _isBlockedForLightning = true;

	/// <summary>
	/// Reports whether lightning is currently blocked; assignments are ignored.
	/// </summary>
	public bool WasActivated { get { return _isBlockedForLightning; } set { } }

	public void Strike()
	{
		_isBlockedForLightning = true;
		_skeletonAnim.state.SetAnimation(0, _lightningAnimation, false);
		_skeletonAnim.state.AddAnimation(0, _idleAnimation, true, 0f);
		// Invoke finds the method by its name string, so renaming ResetActiveState breaks the
		// unblock.
		Invoke("ResetActiveState", 3f);
	}

	private void ResetActiveState()
	{
		_isBlockedForLightning = false;
	}

	private void Start()
	{
		if (this.ValidateInspectorField(_skeletonAnim))
		{
			_skeletonAnim.state.SetAnimation(0, _spawnAnimation, false);
			// A time scale of zero holds the spawn animation on its first frame until Grow sets a
			// speed.
			_skeletonAnim.timeScale = 0;
		}
		if (this.ValidateInspectorField(_spineTrigger))
			_spineTrigger.IsClickable = false;
		this.ValidateInspectorField(_fx);

		StartCoroutine(LerpValueOverTime(0f, 1f, _fadeInDuration, a => _skeletonAnim.skeleton.a = a));
	}

	private void Grow()
	{
		_skeletonAnim.timeScale = _growSpeed.RandomValue();

		float time = _skeletonAnim.skeleton.data.FindAnimation(_spawnAnimation).Duration;
		// Dividing by the time scale gives real seconds: a 2-second animation at speed 0.8 takes
		// 2.5 seconds.
		StartCoroutine(WaitForGrow(time / _skeletonAnim.timeScale));

	}

	private IEnumerator WaitForGrow(float waitTime)
	{
		yield return Utility.Yielders.WaitForSeconds(waitTime);
		_spineTrigger.TriggerRandomIdle(false);
		Solve();
		_spineTrigger.IsClickable = true;
		_isBlockedForLightning = false;
		if (_fx != null)
			_fx.Stop();
		yield return null;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only the first rain contact grows the plant; OnPhaseAction calls Grow without this
		// check.
		if (other.CompareTag("Rain") && _firstTriggerenter)
		{
			Grow();
			_firstTriggerenter = false;
		}
	}

	public override void OnPhaseAction()
	{
		Grow();
	}

	public override void OnDespawnAction()
	{
		throw new System.NotImplementedException(this.name + ": No DespawnAction implemented. Use a fader aspect to despawn plant.");
	}
}
