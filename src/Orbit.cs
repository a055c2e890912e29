/*
 * Places an object on a circle around the world origin in the XY plane from an angle in degrees
 * and a height, turning it so its up axis points outward. The setters reposition it, while
 * UpdateFromPosition reads both values back from its current position.
 */
using UnityEngine;

[AddComponentMenu("Mother Earth/Orbit")]
public sealed class Orbit : MonoBehaviour {
	/// <summary>
	/// Hides the inherited transform; it is filled in Awake, so the members below need Awake to
	/// have run.
	/// </summary>
	public Transform transform;
	[SerializeField]
	private float _angle;

	[SerializeField]
	private float _height;

	public float Angle {
		get {
			return _angle;
		}
		set {
			_angle = Utility.mod(value, 360.0f);
			UpdatePosition();
			LookAtCenter();
		}
	}

	public float Height {
		get { 
			return _height; 
		}
		set {
			_height = value;
			UpdatePosition();
		}
	}
	
	// MONOBEHAVIOUR METHODS

	private void Awake() {
		transform = GetComponent<Transform>();
	}

	// PUBLIC METHODS

	public void UpdateFromPosition() {
		SetHeightFromPosition(transform.position);
		SetAngleFromPosition(transform.position);
		LookAtCenter();
	}

	public void Move(float degrees, float altitude) {
		Angle += degrees;
		Height += altitude;
	}

	public void UpdatePosition() {
		// Angle 90 and height 2 give (0, 2).
		float x = Mathf.Cos(_angle * Mathf.Deg2Rad) * _height;
		float y = Mathf.Sin(_angle * Mathf.Deg2Rad) * _height;

		transform.position = new Vector3(x, y, transform.position.z);
	}

	// PRIVATE METHODS

	private void SetHeightFromPosition(Vector3 position) {
		_height = Vector2.Distance(position, Vector2.zero);
	}

	private void SetAngleFromPosition(Vector3 position) {
		_angle = Utility.GetOrthographicAngle(position);
	}

	private void LookAtCenter() {
		Vector3 direction = Vector3.zero - transform.position;
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		// The +90 gives rotation 0 at (0, 2), so local up points away from the centre.
		transform.rotation = Quaternion.Euler(0, 0, angle + 90);
	}
}
