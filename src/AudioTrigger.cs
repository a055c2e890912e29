/*
 * Plays clips on one AudioSource with random pitch and volume, and can fade the volume in on start
 * and on each play, or out before stopping. Play, Stop and Start all drive one Fade coroutine that
 * writes the source's volume. Play and Stop first stop every running coroutine, so an older fade
 * or a pending stop callback cannot override a newer request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>Enables AudioSource objects to play audio and fade in or out through function calls.</summary>
public class AudioTrigger : MonoBehaviour
{
    [SerializeField]
    private AudioSource _source;

    [SerializeField]
    private AudioClip[] _defaultClips;

    /// <summary>
    /// Zero turns fading off: Play sets the volume at once and Stop halts the source immediately.
    /// </summary>
    [Range(0, 6)]
    [SerializeField]
    private float _fadeTime;

    [SerializeField]
    private bool _fadeInOnStart;

    [SerializeField]
    private SpineAnimationTrigger _animationTrigger;

    [SerializeField]
    [MinMax(0.5f, 1.5f, 3)]
    private Range _pitchVariation = new Range(1, 1);

    [MinMax(0.2f, 1f, 4)]
    [SerializeField]
    private Range _volumeVariation = new Range(0.8f, 0.8f);

    [SerializeField]
    [Curve]
    private AnimationCurve _easeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    protected void Awake()
    {
        this.ValidateInspectorField(_source);
    }

    protected void Start()
    {
        // The fade's target is the volume set on the source in the Inspector, read here before
        // Fade starts writing to it.
        if (_source != null && _fadeInOnStart && _fadeTime > 0f)
        {
            StartCoroutine(Fade(0f, _source.volume, _fadeTime));
        }
    }

    /// <summary> Play one of the default clips (OnInteract) given in the Editor. </summary>
    public void PlayFromDefaults(bool loop = false)
    {
        if (_defaultClips != null && _defaultClips.Length > 0)
        {
            // Picks uniformly among the slots; if the chosen slot is empty, nothing plays on this
            // call and there is no retry.
            int id = Random.Range(0, _defaultClips.Length);
            if (_defaultClips[id] != null)
            {
                Play(_defaultClips[id], loop);
            }
        }
    }
    /// <summary> Play reaction if IsClickable </summary>
    public void PlayReaktionSound(AudioClip Clip)
    {
        if (_animationTrigger != null && _animationTrigger.IsClickable == true)
        {
            Play(Clip);
        }
    }

    /// <summary> Play passed clip. </summary>
    public void Play(AudioClip clip, bool loop = false)
    {
        if (_source != null)
        {
            // Cancels any fade still running, including a Stop fade whose callback would otherwise
            // halt the clip started here.
            StopAllCoroutines();
            _source.clip = clip;
            _source.loop = loop;
            _source.pitch = _pitchVariation.RandomValue();
            float volume = _volumeVariation.RandomValue();

            if (_fadeTime > 0f)
            {
                // StartCoroutine runs Fade up to its first yield right away, so the volume is
                // already at the curve's start (0 with the default linear curve) before the clip
                // becomes audible below.
                StartCoroutine(Fade(0f, volume, _fadeTime));
            }
            else
            {
                _source.volume = volume;
            }

            _source.Play();
        }
    }

    private IEnumerator Fade(float start, float target, float duration, System.Action endCallback = null)
    {
        float elapsedTime = 0f;
        while (elapsedTime <= duration)
        {
            // Elapsed time over duration gives progress from 0 to 1, reshaped by _easeCurve; e.g.
            // with duration 2 and 0.5 s elapsed, a linear curve moves a quarter of the way from
            // start to target.
            _source.volume = Mathf.Lerp(start, target, _easeCurve.Evaluate(elapsedTime / duration));
            elapsedTime += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        // Snaps to the exact target, since the last loop step can end short of full progress.
        _source.volume = target;
        endCallback?.Invoke();
        yield return null;
    }

    /// <summary> Fades audio signal until its faded out, then stop audioclip on AudioSource. </summary>
    public void Stop()
    {
        if (_source != null)
        {
            StopAllCoroutines();

            if (_fadeTime > 0f)
            {
                StartCoroutine(
                    Fade(_source.volume, 0f, _fadeTime, () => {
                        _source.Stop();
                    })
                );
            }
            else
            {
                _source.Stop();
            }
        }
    }

    public void Pause()
    {
        if (_source != null)
        {
            _source.Pause();
        }
    }
}
