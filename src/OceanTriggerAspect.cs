/*
 * Solves the aspect whenever a 2D collider tagged Rain enters its trigger; each entry calls Solve
 * again.
 */
using UnityEngine;

public class OceanTriggerAspect : Aspect
{
	public override void OnPhaseAction()
	{
		throw new System.NotImplementedException();
	}

	public override void OnDespawnAction()
	{
		throw new System.NotImplementedException();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Rain"))
		{
			Solve();
		}
	}
}
