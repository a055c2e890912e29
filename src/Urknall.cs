/*
 * Awake schedules both steps by method name: the sound plays after the configured wait, and the
 * Main scene loads one second after the Baang animation's length.
 */
using UnityEngine;

public class Urknall : MonoBehaviour {
	[SerializeField]
	private AudioSource _audioSource;

	[SerializeField]
	private SkeletonAnimation _skeletonAnim;

	[SerializeField]
	private float _soundWaitDuration = 4.0f;

	void Awake() {
		Invoke("PlaySound", _soundWaitDuration);

		float animationDuration = _skeletonAnim.skeleton.data.FindAnimation("Baang").duration;

		Invoke("LoadLevel", animationDuration + 1.0f);
	}

	void PlaySound() {
		_audioSource.Play();
	}

	void LoadLevel() {
		Application.LoadLevel ("Main");
	}
}
