/*
 * Base class for the components that react to phase and despawn events and can report themselves
 * solved through a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Aspect : MonoBehaviour {
    public class AspectSolved : UnityEvent<Aspect> { }

    public AspectSolved OnSolved = new AspectSolved();

    public Transform HighlightAttachPoint;

    /// <summary>
    /// Signals start of aspect
    /// </summary>
    public virtual void Begin(UnityAction<Aspect> callback) {
        // Listeners accumulate, so calling Begin twice registers the callback twice.
        OnSolved.AddListener(callback);
    }

    public void Solve() {
        if (OnSolved != null) {
            OnSolved.Invoke(this);
            // Clearing after the invoke means each registered callback fires at most once per
            // Begin, and a second Solve notifies nobody.
            OnSolved.RemoveAllListeners();
            
            HelpSystem.Hide();
        }
    }

    public abstract void OnPhaseAction();
    public abstract void OnDespawnAction();
}
