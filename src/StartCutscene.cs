/*
 * Plays an opening camera move when its phase action runs. PrepareCutscene disables raycast input,
 * makes the rigidbody kinematic, turns off automatic rotation and zoom, and shows black bars.
 * MoveToCutscene then eases pivot rotation, camera arm position and rotation, and field of view
 * toward the serialized _target over _duration, sets the exact end values, and plays a named
 * animation. The nested Target class holds those pose values, and this class re-enables none of
 * what it disabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class StartCutscene : Aspect
{
    [Header("Move to position")]
    [SerializeField]
    private Transform _cameraArm;
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private float _duration;
    [SerializeField]
    private Target _target;

    [Header("Disable Input")]
    [SerializeField]
    private PhysicsRaycaster _physicsRaycaster;

    [SerializeField]
    private BlackBars _cinemaBars;

    // Object references
    private Camera _camera;

    [Curve]
    [Tooltip("Set in Inspector.")]
    [SerializeField]
    private AnimationCurve _easeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    private void PrepareCutscene()
    {
        // Disable player input
        _physicsRaycaster.enabled = false;

        // Ensure reference
        _camera = this.GetComponentInChildren<Camera>();

        // Enable kinematic movement
        this.GetComponent<Rigidbody>().isKinematic = true;
        this.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.None;

        // Disable automatic movement
        this.GetComponent<PhysicsInputRotation>().enabled = false;
        this.GetComponentInChildren<CameraZoom>().enabled = false;

        _cinemaBars.ShowBlackBars();
    }

    private IEnumerator MoveToCutscene(Target target)
    {
        // Store start values
        Quaternion startRotation = this.transform.rotation;

        // Rotates from the current arm direction, flattened to z 0, to the target arm world
        // direction, both taken as pointing toward the origin, then applies that onto the current
        // pivot rotation.
        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.zero - _cameraArm.position.SetZ(0).normalized, Vector3.zero - target.ArmWorldPosition.normalized) * startRotation;

        Vector3 localStartingPosition = _cameraArm.localPosition;
        Vector3 localTargetPosition = target.ArmLocalPosition;

        float startingFOV = _camera.fieldOfView;

        // The arm rotation is stored as Euler angles and converted back each frame for Slerp.
        Vector3 startArmRotation = _cameraArm.localEulerAngles;

        float elapsedTime = 0f;

        while (elapsedTime < _duration)
        {
            // With the default ease-in-out curve, movement starts and ends slowly.
            float curveTime = _easeCurve.Evaluate(elapsedTime / _duration);

            // Interpolate pivot rotation
            this.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, curveTime);

            // Interpolate arm position
            _cameraArm.transform.localPosition = Vector3.Lerp(localStartingPosition, localTargetPosition, curveTime);

            // Interpolate fov
            _camera.fieldOfView = Mathf.Lerp(startingFOV, target.FieldOfView, curveTime);

            // Interpolate arm rotation
            _cameraArm.localRotation = Quaternion.Slerp(Quaternion.Euler(startArmRotation), Quaternion.Euler(target.ArmRotation), curveTime);

            // Interval
            elapsedTime = elapsedTime + Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        // Ensure target values
        this.transform.rotation = Quaternion.Euler(target.PivotRotation);
        _cameraArm.localPosition = target.ArmLocalPosition;
        _cameraArm.localRotation = Quaternion.Euler(target.ArmRotation);
        _camera.fieldOfView = target.FieldOfView;

        // Needs an Animation component with a clip of this name on the same object.
        this.GetComponent<Animation>().Play("Kamerafahrt");

        yield return null;
    }

    public override void OnPhaseAction()
    {
        PrepareCutscene();

        StartCoroutine(MoveToCutscene(_target));
    }

    public override void OnDespawnAction()
    {
    }

    /// <summary>
    /// A nested type separate from the top-level Target; the _target field uses this one.
    /// </summary>
    [Serializable]
    public class Target
    {
        public Vector3 PivotRotation;
        public Vector3 ArmLocalPosition;
        public Vector3 ArmWorldPosition;
        public Vector3 ArmRotation;
        public float FieldOfView;
    }
}
