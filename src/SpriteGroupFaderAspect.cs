/*
 * Applies the fades to every SpriteRenderer on this object and its children, collected anew on
 * each enable. OnEnable is overridden without calling the base, so the inherited single _renderer
 * stays unset here. Despawn fades each renderer to clear and deactivates the object after
 * _fadeDuration.
 */
using UnityEngine;

public class SpriteGroupFaderAspect : SpriteFaderAspect
{
    private SpriteRenderer[] _renderers;

    protected override void OnEnable()
    {
        // Ensure reference
        _renderers = this.GetComponentsInChildren<SpriteRenderer>();

        // Set up start
        if (_fadeInOnEnable)
        {
            foreach (SpriteRenderer renderer in _renderers)
            {
                renderer.color = Color.clear;
                FadeSprite(renderer, _targetColor);
            }
        }
    }

    public override void OnPhaseAction()
    {
        foreach (SpriteRenderer renderer in _renderers)
        {
            FadeSprite(renderer, _targetColor);
        }
    }

    public override void OnDespawnAction()
    {
        foreach (SpriteRenderer renderer in _renderers)
        {
            FadeSprite(renderer, Color.clear);
            this.Invoke("DisableDelayedGroup", _fadeDuration);
        }
    }

    private void DisableDelayedGroup()
    {
        this.gameObject.SetActive(false);
    }
}
