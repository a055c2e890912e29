/*
 * On each phase action, sets the Spine skeleton on this GameObject to the skin chosen in the
 * inspector.
 */
using UnityEngine;
using Spine.Unity;

public class ChangeSkinAspect : Aspect
{
	[SpineSkin("","")]
	[SerializeField] private string _skin;
	
	private void ChangeSkin()
	{
		SkeletonAnimation anim = GetComponent<SkeletonAnimation>();
		// Logs an error if the component or its skeleton is missing.
		if (anim != null && anim.skeleton != null)
			anim.skeleton.SetSkin(_skin);
		else
			Debug.LogError(this.name + ": Trying to change skin on SkeletonAnimation. Is null.", this);
	}

	public override void OnPhaseAction()
	{
		ChangeSkin();
	}

	public override void OnDespawnAction()
	{
		throw new System.NotImplementedException(this.name + ": No DespawnAction implemented.");
	}
}
