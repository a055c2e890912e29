/// <summary>
/// Deactivates this GameObject on both phase and despawn actions.
/// </summary>
public class DisableAspect : Aspect
{
	public override void OnPhaseAction()
	{
		this.gameObject.SetActive(false);
	}

	public override void OnDespawnAction()
	{
		this.gameObject.SetActive(false);
	}
}
