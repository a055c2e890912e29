/*
 * Fades a screen overlay from the standard image effects. The phase action enables it and raises
 * intensity from 0 to _targetIntensity over _fadeDuration. Despawn lowers intensity back to 0 over
 * the same time, leaving the overlay enabled at zero.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class RedOverlay : Aspect
{
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private ScreenOverlay _overlay;
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private float _fadeDuration = 15f;
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private float _targetIntensity = 0.8f;

    public override void OnPhaseAction()
    {
        if (this.ValidateInspectorField(_overlay))
        {
            _overlay.enabled = true;
            StartCoroutine(Utility.LerpValueOverTime(0f, _targetIntensity, _fadeDuration, delegate (float x)
            {
                _overlay.intensity = x;
            }));
        }
    }

    public override void OnDespawnAction()
    {
        // Unlike the phase action, this uses _overlay without the inspector check.
        _overlay.enabled = true;
        StartCoroutine(Utility.LerpValueOverTime(_targetIntensity, 0f, _fadeDuration, delegate (float x)
        {
            _overlay.intensity = x;
        }));
    }
}
