/*
 * Ignores strikes until its phase action unblocks it. A strike while unblocked marks it activated,
 * shows the flames, plays its child sound, calls the listed humans to this spot and solves the
 * aspect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public sealed class FireLightningTarget : Aspect, LightningTarget, IPointerClickHandler {
	private bool _wasActivated;

	public bool WasActivated {
		get {
			return _wasActivated;
		}
		set {
		}
	}
	[SerializeField]
	private WalkerAI[] _humans;

	[SerializeField]
	private GameObject _flames;

	/// <summary>
	/// Starts blocked; despawning blocks it again.
	/// </summary>
	private bool _blocked = true;

	private void Start() {
		_flames.SetActive(false);
	}
	
	// LIGHTNINGTARGET INTERFACE

	public void Strike() {
		if (_blocked) {
			return;
		}
		
		_wasActivated = true;
		_flames.SetActive(true);
		GetComponentInChildren<AudioTrigger>().PlayFromDefaults(false);

		// Null entries in the array are skipped.
		foreach(WalkerAI human in _humans) {
			if (human != null)
				human.MoveTo(transform.position);
		}

		Solve();
	}

	private IEnumerator StartUgaUga() {
		foreach (WalkerAI human in _humans) {
			SpineAnimationTrigger trigger = human.GetComponent<SpineAnimationTrigger>();
			trigger.TriggerAnimation(trigger.IdleAnimations[1], true);
		}

		yield return null;
	}

	// ASPECT

	public override void OnPhaseAction ()
	{
		_blocked = false;
	}

	public override void OnDespawnAction ()
	{
		_blocked = true;
	}

	/// <summary>
	/// Clicking hides the help display and requests a full video ad for this object.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData)
	{
		HelpSystem.Hide();

		AdsManager2.Instance.playFullVideoAds(gameObject, "", 1);
	}
}
