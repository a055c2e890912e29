/*
 * While enabled, strikes the nearest LightningTarget-tagged object at random intervals when that
 * object lies within an angular cone around this object's direction from the origin. Each strike
 * draws a fading jagged bolt, flashes the light at the target, plays one of two alternating sound
 * actions and activates the target once.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(LineRenderer))]
public class Lightning : MonoBehaviour {

	[SerializeField]
	[Header("References")]
	private Light _light;

	[MinMax(0f,10f)]
	[SerializeField]
	[Header("Timing")]
	private Range _repeatTime = new Range(1.0f, 3.0f);

	[Range(0.0f, 1.0f)]
	[SerializeField]
	private float _fadeOutTime = 0.25f;

	[SerializeField]
	private AudioClip[] _lightningSounds;

	[SerializeField]
	private SoundAction[] _soundActions;

	[MinMax(-3.0f, 3.0f)]
	[SerializeField]
	[Header("Rendering")]
	private Range _shapeVariation = new Range(-1.0f, 1.0f);

	[SerializeField]
	private float _pointsPerUnit = 1.0f;

	[SerializeField]
	private float _angleRange = 45.0f;

	private bool firstSound = true;

	private LineRenderer _line;
	private GameObject[] _targets;
	private float _lightStartIntensity;

	// MONOBEHAVIOUR METHODS	

	private void Awake() {
		_line = GetComponent<LineRenderer>();
		_line.useWorldSpace = true;
		// Negative order draws the bolt behind renderers at the default order of its layer.
		_line.sortingOrder = -100;

		if (this.ValidateInspectorField(_light)) {
			_light.enabled = true;
			_lightStartIntensity = _light.intensity;
			_light.intensity = 0.0f;
		}

		for (int i = 0; i < _soundActions.Length; ++i) {
			// Empty slots get a default SoundAction so later playback does not hit null.
			if (_soundActions[i] == null)
				_soundActions[i] = new SoundAction();
		}

		// The component starts disabled; enabling it later runs OnEnable and begins the strike
		// loop.
		enabled = false;
	}

	private void OnEnable() {
		_targets = GameObject.FindGameObjectsWithTag("LightningTarget");
		StartCoroutine(GenerateLightning());
	}

	private void OnDisable() {
		StopAllCoroutines();
		_line.SetColors(Color.clear, Color.clear);
	}

	private IEnumerator GenerateLightning() {
		while(true) {
			GameObject target = GetClosestTarget();
			// A null target still goes to Strike, which only logs a warning.
			if(target == null || IsWithinAngleRange(target.transform.position, _angleRange))
				Strike(target);

			yield return Utility.Yielders.WaitForSeconds(_repeatTime.RandomValue());
		}
	}

	private void Strike(GameObject target) {
		if (target == null) {
			Debug.LogWarning(name + ": Attempting lightning strike. Target is null.", this);
			return;
		}

		Vector3 start = transform.position;
		Vector3 end = target.transform.position;
		float distance = Vector3.Distance(start, end);
		// At least one segment: 5.5 units at 1 point per unit gives 5 segments and 6 vertices.
		int pointCount = Mathf.Max(1, (int)(distance * _pointsPerUnit));

		RenderLightning(pointCount, end);

		if (_light != null) {
			_light.transform.position = end.SetZ(_light.transform.position.z);
			StartCoroutine(Utility.LerpValueOverTime(_lightStartIntensity, 0.0f, _fadeOutTime, x => _light.intensity = x));	
		}

		PlaySoundSwitched();

		LightningTarget lightTarget = target.GetComponent<LightningTarget>();
		// A target is struck through its interface only while it reports itself not yet activated.
		if (lightTarget != null && !lightTarget.WasActivated) {
			lightTarget.Strike();
		}
	}

	private void RenderLightning(int pointCount, Vector3 targetPosition) {
		Vector3 cameraForward = Camera.main.transform.position - transform.position;

		_line.SetVertexCount(pointCount + 1);
		for(int i = 0; i <= pointCount; ++i) {
			Vector3 point = Vector3.Lerp(transform.position, targetPosition, (float)i / pointCount);

			// End vertices stay fixed so the bolt meets both ends; inner ones get a random
			// sideways offset.
			if(i != 0 && i != pointCount) {
				// Perpendicular to both the bolt and the line toward the camera.
				Vector3 side = Vector3.Cross(targetPosition - transform.position, cameraForward);
				point += side.normalized * _shapeVariation.RandomValue();
			}
			
			_line.SetPosition(i, point);
		}

		StartCoroutine(Utility.LerpColorOverTime(Color.white, Color.clear, _fadeOutTime, x => _line.SetColors(x, x)));
	}

	private void PlaySoundSwitched() {
		// Alternates per strike between action 0 and action 1, each time with a random clip.
		if(firstSound) {
			firstSound = false;
			if(_soundActions.Length > 0 && _soundActions[0] != null)
				_soundActions[0].Invoke(_lightningSounds[Random.Range(0, _lightningSounds.Length)], false);
		} else {
			firstSound = true;
			if(_soundActions.Length > 1 && _soundActions[1] != null)
				_soundActions[1].Invoke(_lightningSounds[Random.Range(0, _lightningSounds.Length)], false);
		}
	}

	private GameObject GetClosestTarget() {
		GameObject closest = null;
		float closestDistance = float.PositiveInfinity;
		Vector3 root = transform.position;

		foreach(var target in _targets) {
			// Squared distance is enough to rank targets; with no targets the result is null.
			float distance = (target.transform.position - root).sqrMagnitude;

			if (distance < closestDistance) {
				closest = target;
				closestDistance = distance;
			}
		}
		return closest;
	}

	private bool IsWithinAngleRange(Vector3 target, float angleRange) {
		float cosHalfAngle = Mathf.Cos(angleRange / 2.0f * Mathf.Deg2Rad);

		// Compares directions from the origin in the XY plane: with 45 degrees the dot product
		// must be at least cos 22.5°, about 0.924.
		return cosHalfAngle <= Vector3.Dot(transform.position.SetZ(0.0f).normalized, target.SetZ(0.0f).normalized);
	}

	private void OnDrawGizmosSelected() {
		Orbit orbit = transform.parent.GetComponent<Orbit>();

		// Draws the two cone edges at the parent Orbit's angle plus and minus half the range.
		Vector3 lowerBound = Utility.GetPositionFromAngle(orbit.Angle + _angleRange / 2.0f, orbit.Height);
		Vector3 upperBound = Utility.GetPositionFromAngle(orbit.Angle - _angleRange / 2.0f, orbit.Height);
		Gizmos.DrawRay(Vector3.zero, lowerBound);
		Gizmos.DrawRay(Vector3.zero, upperBound);
	}
}
