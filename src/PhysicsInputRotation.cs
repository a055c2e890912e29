/*
 * Turns horizontal pointer drag into torque about z: Update sums the drag while the pointer is
 * held, and each FixedUpdate applies the sum as angular acceleration and then clears it.
 */
using UnityEngine;

public class PhysicsInputRotation : MonoBehaviour {
	[SerializeField]
	private InputManager _inputManager;

	private float _acceleration = 0.0f;
	private InputModule _inputModule;
	private Rigidbody _rigidbody;

	// MONOBEHAVIOUR METHODS

	protected void Start () {
		if (_inputManager != null) {
			_inputModule = _inputManager.GetPlatformDependentInput();
		} else {
			Debug.LogError(name + ": Is missing input module.", this);
		}

		_rigidbody = GetComponent<Rigidbody>();
		_rigidbody.WakeUp();
	}

	private void Update() {
		// When the game is paused or there is no input module, no drag is gathered.
		if (Game.Paused || _inputModule == null)
			return;

		if (_inputModule.PointerHold)
			_acceleration += _inputModule.GetDragDelta().x;
		else
			_acceleration = 0.0f;
	}

	private void FixedUpdate() {
		_rigidbody.AddTorque(0.0f, 0.0f, _acceleration, ForceMode.Acceleration);
		_acceleration = 0.0f;
	}

	private void OnDrawGizmos() {
	}
}
