using UnityEngine;

/// <summary> Deactivate buttons after 1 click.</summary>
public class DisableAfterClick : MonoBehaviour {
    public void Disable()
    {
        // Expects a Button on the same GameObject. After this call it ignores further clicks.
        GetComponent<UnityEngine.UI.Button>().interactable = false;
    }
}
