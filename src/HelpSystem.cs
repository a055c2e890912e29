/*
 * Shows hint particles on each remaining aspect of the current puzzle and hides them through a
 * shared static event. PhaseManager calls UpdatePuzzle when a phase begins, which sets the puzzle
 * and disables the button. ShowHint takes pooled particle effects and parents one to each aspect.
 * Any code can call the static Hide; each enabled instance's HideHint then stops the particles,
 * deactivates them after two seconds, and makes the button interactable again two seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class HelpSystem : MonoBehaviour
{
    /// <summary>
    /// Static so Hide can be called without a reference; the first Awake creates it and later
    /// instances reuse it.
    /// </summary>
    private static UnityEvent _hideEvent;

    private Puzzle _currentPuzzle;
    [SerializeField]
    private ObjectPool _pool;
    [SerializeField]
    private Button _button;

    private void Awake()
    {
        this.ValidateInspectorField(_pool);
        this.ValidateInspectorField(_button);

        if (_hideEvent == null)
        {
            _hideEvent = new UnityEvent();
        }
    }

    private void OnEnable()
    {
        _hideEvent.AddListener(HideHint);
    }

    public void UpdatePuzzle(Phase current)
    {
        _currentPuzzle = current._puzzle;
        // The button stays disabled until a Hide runs ActivateButton.
        _button.interactable = false;
    }

    public void ShowHint()
    {
        _button.interactable = false;

        // Any active pooled object counts as an open hint.
        if (_pool.Pool.Any(x => x.activeInHierarchy))
        {
            // Cancel if a hint is already open
            return;
        }

        AdsManager2.Instance.playVideoAds(gameObject, "", AdsManager2.VIDEO_TYPE_INDEX.VIDEO_INDEX0);

        // Aspects is the live list that Puzzle shrinks as aspects are solved, so only unsolved
        // aspects get an effect.
        for (int i = 0; i < _currentPuzzle.Aspects.Count; i++)
        {
            // Get and prepare highlight effect
            GameObject effect = _pool.GetInstance();
            // A random delay between 0 and 1 second keeps the effects from starting in sync.
            effect.GetComponent<ParticleSystem>().startDelay = Random.value;
            effect.SetActive(true);

            // Attach to aspect
            if (_currentPuzzle.Aspects[i].HighlightAttachPoint != null)
            {
                // Passing false keeps the effect's local offsets relative to the attach point
                // instead of its world position.
                effect.transform.SetParent(_currentPuzzle.Aspects[i].HighlightAttachPoint, false);
            }
            else
            {
                effect.transform.SetParent(_currentPuzzle.Aspects[i].transform, false);
            }
        }
    }

    public static void Hide()
    {
        if (_hideEvent != null)
        {
            _hideEvent.Invoke();
        }
    }

    private void HideHint()
    {
        // Stopping first ends emission; existing particles keep fading during the two-second wait
        // before the objects are deactivated.
        _pool.ActionOnAll(x => x.GetComponent<ParticleSystem>().Stop());

        for (int i = 0; i < _pool.Pool.Count; i++)
        {
            if (_pool.Pool[i] != null && _pool.Pool[i].activeInHierarchy)
            {
                ParticleSystem particles = _pool.Pool[i].GetComponent<ParticleSystem>();
                if (particles != null)
                {
                    StartCoroutine(DisableWhenStopped(particles));
                }
            }
        }

        // This runs even if no hint was open, so any Hide call re-enables the button after two
        // seconds.
        StartCoroutine(ActivateButton());
    }

    private IEnumerator DisableWhenStopped(ParticleSystem system)
    {
        yield return Utility.Yielders.WaitForSeconds(2f);
        system.gameObject.SetActive(false);
        yield return null;
    }

    private IEnumerator ActivateButton()
    {
        yield return Utility.Yielders.WaitForSeconds(2f);
        _button.interactable = true;
        yield return null;
    }

    private void OnDisable()
    {
        this.StopAllCoroutines();
        _hideEvent.RemoveAllListeners();
    }
}
