/*
 * Turns the referenced script on when the phase action fires and off again on despawn.
 */
using UnityEngine;

public class EnableScriptAspect : Aspect {
	[SerializeField]
	private MonoBehaviour _script;

	public override void OnPhaseAction ()
	{
		if (!_script.enabled) {
			_script.enabled = true;
		}
	}

	public override void OnDespawnAction ()
	{
		if (_script.enabled) {
			_script.enabled = false;
		}
	}
}
