/*
 * On each enable, vibrates the device and fades a white image's alpha along the curve. It then
 * fades the mixer's Master parameter from 0 to -80 over two seconds and loads the Main scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Audio;

public class WhiteFlash : MonoBehaviour 
{
	[SerializeField]
	private float _duration;

	[SerializeField]
	private Image _image;

	[Curve]
	[SerializeField]
	private AnimationCurve _curve = AnimationCurve.Linear(0, 0, 1, 1);

	[SerializeField]
	private AudioMixer _masterMixer;

	private void OnEnable() 
	{
		Handheld.Vibrate();
		StartCoroutine(FadeSprite(_image));
	}

	private IEnumerator FadeSprite(Image image)
    {
        float elapsedTime = 0.0f;
		while (elapsedTime < _duration)
 		{
 			image.color = new Color(1, 1, 1, _curve.Evaluate(elapsedTime/_duration));
 			elapsedTime += Time.deltaTime;
 			yield return new WaitForEndOfFrame();
 		}

		// Waits for the mixer fade to finish before loading the scene.
		yield return StartCoroutine(Utility.LerpValueOverTime(0.0f, -80.0f, 2.0f, x => _masterMixer.SetFloat("Master", x)));

 		Application.LoadLevel("Main");
 		yield return null;
 	}
}
