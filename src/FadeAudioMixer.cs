/*
 * Drives one exposed mixer parameter in decibels between -80 and 0, either from a 0–1 slider or as
 * an eased fade-in started in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UI;

public class FadeAudioMixer : MonoBehaviour {
	[SerializeField]
	private AudioMixer _audioMixer;

	[SerializeField]
	private string _exposedFloat;

	[SerializeField]
	private float _duration = 1.0f;

	[SerializeField]
	[Curve]
	private AnimationCurve _easeCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private Slider _slider;

	[SerializeField]
	private bool _fadeInOnAwake;

	private WaitForEndOfFrame _waitFrame = new WaitForEndOfFrame();

	private void Awake() {
		if (_slider != null) {
			float dbVolume = 0.0f;

			_audioMixer.GetFloat(_exposedFloat, out dbVolume);
			// Maps the stored dB onto the slider's 0–1 range, so -40 dB gives 0.5, the inverse of
			// SetVolume.
			_slider.value = Mathf.InverseLerp(-80.0f, 0.0f, dbVolume);
		}

		if (this.ValidateInspectorField(_audioMixer) && _fadeInOnAwake) {
			StartCoroutine(FadeVolumeAuto(-80.0f, 0.0f, _duration));
		}
	}

	/// <summary>
	/// Linear in dB: a slider value of 0.25 becomes -60 dB.
	/// </summary>
	public void SetVolume(float value) {
		if(_audioMixer != null)
			_audioMixer.SetFloat(_exposedFloat, Mathf.Lerp(-80.0f, 0.0f, value));
	}

	private IEnumerator FadeVolumeAuto(float start, float target, float duration) {
	    float elapsedTime = 0.0f;

	    while (elapsedTime < duration)
	    {
	        // The ease curve reshapes the progress elapsed/duration before interpolating.
	        float newValue = Mathf.Lerp(start, target, _easeCurve.Evaluate(elapsedTime / duration));
	        _audioMixer.SetFloat(_exposedFloat, newValue);

	        elapsedTime += Time.deltaTime;
	        yield return _waitFrame;
	    }
	    // The loop stops before progress reaches 1, so the exact target is written here.
	    _audioMixer.SetFloat(_exposedFloat, target);

	    yield return null;
    }
}
