/*
 * On the phase action, fades the Spine skeleton on this GameObject linearly from its current tint
 * to _targetColor over _fadeDuration seconds. Does nothing if no SkeletonAnimation is present.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using static Utility;

public class OceanOfDoom : Aspect
{
	[SerializeField]
	private Color _targetColor = Color.green;
	[SerializeField] private float _fadeDuration = 2f;

	public override void OnPhaseAction()
	{
		StartCoroutine(FadeSpineColor(_targetColor, _fadeDuration));
	}

	private IEnumerator FadeSpineColor(Color target, float duration)
	{
		SkeletonAnimation anim = GetComponent<SkeletonAnimation>();

		if (anim != null)
		{
			Spine.Skeleton skeleton = anim.skeleton;
			Color start = new Color(skeleton.r, skeleton.g, skeleton.b, skeleton.A);
			float elapsedTime = 0.0f;
			while (elapsedTime < duration)
			{
				skeleton.SetColor(Color.Lerp(start, target, elapsedTime / duration));
				elapsedTime += Time.deltaTime;
				yield return Utility.Yielders.WaitForEndOfFrame;
			}
			// Sets the exact target after the loop, whose last step usually falls short of it.
			skeleton.SetColor(target);
		}
		yield return null;
	}

	public override void OnDespawnAction()
	{
		throw new System.NotImplementedException();
	}
}
