/*
 * Fades a UI image in or out once at Start, after a delay, by lerping its colour along an ease
 * curve.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageFadeIn : MonoBehaviour {
    [SerializeField]
    private Image _image;
    [SerializeField]
    private float _delay;
    [SerializeField]
    private float _duration;
    [SerializeField]
    private bool _fadeIn;

    [Curve]
    [SerializeField]
    private AnimationCurve _easeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private void Start() {
        if (_fadeIn) {
            StartCoroutine(FadeIn());
        } else {
            StartCoroutine(FadeOut());
        }
    }



    public IEnumerator FadeOut() {
        yield return Utility.Yielders.WaitForSeconds(_delay);

        // The RGB is kept and only alpha goes from 1 to 0; the final Color.clear also zeroes the
        // RGB.
        Color startColor = new Color(_image.color.r, _image.color.g, _image.color.b, 1);
        Color endColor = new Color(_image.color.r, _image.color.g, _image.color.b, 0);

        float elapsedTime = 0;
        while (elapsedTime < _duration) {
            _image.color = Color.Lerp(startColor, endColor, _easeCurve.Evaluate(elapsedTime / _duration));
            elapsedTime += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        _image.color = Color.clear;
    }

    public IEnumerator FadeIn() {
        yield return Utility.Yielders.WaitForSeconds(_delay);

        float elapsedTime = 0;
        // Fading in also blends the RGB toward white, so a tinted image ends up plain white.
        Color startColor = new Color(_image.color.r, _image.color.g, _image.color.b, 0);

        // With a duration of 0 the loop is skipped and the final colour is set at once.
        while (elapsedTime < _duration) {
            _image.color = Color.Lerp(startColor, Color.white, _easeCurve.Evaluate(elapsedTime / _duration));
            elapsedTime += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        _image.color = Color.white;
    }
}
