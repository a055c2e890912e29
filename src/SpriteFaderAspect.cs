/*
 * Fades a SpriteRenderer's color with an easing curve. On enable it can start from clear and fade
 * to _targetColor; the phase action fades to _targetColor, and despawn fades to clear and
 * deactivates the object after _fadeDuration. Fades go through FadeSprite, which starts from the
 * renderer's current color, and LerpColorOverTime, which SpriteGroupFaderAspect reuses per child
 * renderer.
 */
using UnityEngine;

public class SpriteFaderAspect : Aspect
{
    // Object references
    private SpriteRenderer _renderer;

    [Tooltip("Set in Inspector.")]
    [SerializeField]
    protected Color _targetColor = Color.white;
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    protected float _fadeDuration = 2f;
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    protected bool _fadeInOnEnable = true;
    [Tooltip("Set in Inspector.")]
    [Curve]
    [SerializeField]
    protected AnimationCurve _easeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    protected virtual void OnEnable()
    {
        // Ensure reference
        _renderer = this.GetComponent<SpriteRenderer>();
        this.ValidateInspectorField(_renderer);

        // Set up start
        if (_fadeInOnEnable && _renderer != null)
        {
            _renderer.color = Color.clear;
            FadeSprite(_renderer, _targetColor);
        }
    }

    public override void OnPhaseAction()
    {
        FadeSprite(_renderer, _targetColor);
    }

    public override void OnDespawnAction()
    {
        FadeSprite(_renderer, Color.clear);
        // The delay equals the fade time, so the object is deactivated as the fade finishes, which
        // also stops its coroutines.
        this.Invoke("DisableDelayed", _fadeDuration);
    }

    protected void FadeSprite(SpriteRenderer renderer, Color target)
    {
        if (renderer != null)
        {
            Color start = renderer.color;
            StartCoroutine(LerpColorOverTime(renderer, start, target, _fadeDuration));
        }
    }

    protected System.Collections.IEnumerator LerpColorOverTime(SpriteRenderer renderer, Color startColor, Color targetColor, float duration)
    {
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            // For example, with a 2-second duration, 0.5 seconds in reads the curve at 0.25; the
            // default ease-in-out curve moves slowly at both ends.
            renderer.color = Color.Lerp(startColor, targetColor, _easeCurve.Evaluate(elapsedTime / duration));

            // Interval
            elapsedTime = elapsedTime + Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        // The loop stops short of the full duration, so the exact target color is set here.
        renderer.color = targetColor;
        yield return null;
    }

    private void DisableDelayed()
    {
        this.gameObject.SetActive(false);
    }
}
