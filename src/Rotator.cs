/*
 * Spins the object about the z axis at a speed picked once in Awake from the range, in degrees per
 * second.
 */
using UnityEngine;

public sealed class Rotator : MonoBehaviour {

	private Transform transform;

	[MinMax(0f, 5f)]
	[SerializeField]
	private Range _speed = new Range(0.8f, 1.2f);

	private float _randomSpeed;

	private void Awake() {
		transform = GetComponent<Transform>();
		_randomSpeed = _speed.RandomValue();
	}

	private void Update() {
		transform.Rotate(Vector3.forward, Time.deltaTime * _randomSpeed);
	}
}
