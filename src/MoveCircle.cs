/*
 * Moves its Orbit around the origin at a speed picked once in Awake from the range, in degrees per
 * second.
 */
using UnityEngine;

[RequireComponent(typeof(Orbit))]
public class MoveCircle : MonoBehaviour {
	[SerializeField]
	[MinMax(0f,5f)]
	private Range _speedVariation = new Range(0.8f, 1.2f);

	private float _speed;
	
	private Orbit _orbit;

	// MONOBEHAVIOUR METHODS

	protected void Awake() {
		_orbit = GetComponent<Orbit>();
		_speed = _speedVariation.RandomValue();
	}

	protected void Update() {
		_orbit.Angle += _speed * Time.deltaTime;
	}
}
