/*
 * Holds the station's Spine animations frozen until its phase action, then unfreezes them and
 * launches the rocket after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaunchStation : Aspect
{
	[SerializeField] private SkeletonAnimation[] _animations;
	[SerializeField] private Rocket _rocket;
	[SerializeField] private float _launchDelay = 5f;

	protected void Awake()
	{
		foreach (var ani in _animations)
		{
			// A time scale of zero pauses each animation at its current pose.
			ani.timeScale = 0f;
		}
	}

	private void PrepareLaunch()
	{
		foreach (var ani in _animations)
		{
			ani.timeScale = 1f;
		}

		StartCoroutine(WaitForLaunch());
	}

	private IEnumerator WaitForLaunch()
	{
		// With the default delay of 5, the rocket launches five seconds after the phase action.
		yield return Utility.Yielders.WaitForSeconds(_launchDelay);
		_rocket.Launch();
		yield return null;
	}
	public override void OnPhaseAction()
	{
		PrepareLaunch();
	}

	public override void OnDespawnAction()
	{
		throw new System.NotImplementedException();
	}
}
