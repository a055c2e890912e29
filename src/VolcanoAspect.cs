/*
 * Clickable volcano aspect. The phase action stops child particle systems, loops the idle
 * animation, and disables the eruption audio source. The first click calls Solve, shows the
 * eruption object, loops the eruption animation, and requests a full video ad. Later clicks only
 * play audio, and only while the source is enabled. Despawn hands off to a MaterialFader on the
 * same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VolcanoAspect : Aspect, IPointerClickHandler
{
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private GameObject _eruption;
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private AudioSource _eruptionAudio;
    /// <summary>
    /// Set by the first click so Solve and the eruption run only once.
    /// </summary>
    private bool _active;

    private SkeletonAnimation _skeletonAnim;

    private void Awake()
    {
        _eruption.SetActive(false);
        _skeletonAnim = this.GetComponent<SkeletonAnimation>();
    }

    public override void OnPhaseAction()
    {
        foreach (var particle in this.GetComponentsInChildren<ParticleSystem>())
        {
            particle.Stop();
        }

        _skeletonAnim.state.SetAnimation(0, "Idle", true);
        // With the source disabled, clicks stay silent until something re-enables it.
        _eruptionAudio.enabled = false;
    }

    public override void OnDespawnAction()
    {
        this.GetComponent<MaterialFader>().OnDespawnAction();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Checked before the guard, so every click can replay the sound when the source is
        // enabled.
        if (_eruptionAudio.isActiveAndEnabled)
        {
            _eruptionAudio.Play();
        }
        if (!_active)
        {
            _active = true;
            Solve();
            _eruption.SetActive(true);
            _skeletonAnim.state.SetAnimation(0, "Ausbrechen", true);
            AdsManager2.Instance.playFullVideoAds(gameObject, "", 5);
        }
    }
}
