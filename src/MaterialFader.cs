/*
 * Fades the tint of a child Spine skeleton toward a target colour along an eased curve. This
 * happens on enable, on the phase action, and, as a fade to fully clear, on despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialFader : Aspect
{
	private SkeletonAnimation _skeletonAni;
	[SerializeField, Header("Use this Aspect on parent object only.")]
	private Color _targetColor = Color.white;
	[SerializeField] private float _fadeDuration = 3f;
	[UnityEngine.Serialization.FormerlySerializedAs("_fadeOnStart"), SerializeField] private bool _fadeOnEnable = true;
	[Curve, SerializeField] private AnimationCurve _easeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	private void OnEnable()
	{
		_skeletonAni = GetComponentInChildren<SkeletonAnimation>();
		this.ValidateInspectorField(_skeletonAni);

		if (_fadeOnEnable)
		{
			// Starts from fully transparent so the object fades in.
			_skeletonAni.skeleton.SetColor(Color.clear);
			StartCoroutine(FadeSpineColor(_targetColor, _fadeDuration));
		}
	}

	private IEnumerator FadeSpineColor(Color target, float duration)
	{
		Color StartColor = new Color(_skeletonAni.skeleton.r, _skeletonAni.skeleton.g, _skeletonAni.skeleton.b, _skeletonAni.skeleton.A);
		float elapsedTime = 0.0f;
		while (elapsedTime < duration)
		{
			// The curve reshapes normalised time. With a 3-second duration at 1.5 seconds, the
			// default ease-in-out curve gives 0.5, halfway between start and target.
			_skeletonAni.skeleton.SetColor(Color.Lerp(StartColor, target, _easeCurve.Evaluate(elapsedTime / duration)));
			elapsedTime += Time.deltaTime;
			yield return Utility.Yielders.WaitForEndOfFrame;
		}
		_skeletonAni.skeleton.SetColor(target);

		// A fade to clear ends by deactivating the object, which also stops this coroutine.
		if (target == Color.clear)
			gameObject.SetActive(false);

		yield return null;
	}

	public override void OnPhaseAction()
	{
		if (_skeletonAni != null)
			StartCoroutine(FadeSpineColor(_targetColor, _fadeDuration));
	}

	public override void OnDespawnAction()
	{
		if (_skeletonAni != null)
		{
			// Overwriting the stored target means later phase actions also fade to clear.
			_targetColor = Color.clear;
			StartCoroutine(FadeSpineColor(_targetColor, _fadeDuration));
		}
	}
}
