/*
 * Moves a camera rig around the world origin through a configured list of targets, then reports
 * the aspect solved. RunSequence disables user rotation, zoom, raycasting and physics on the rig.
 * It then eases to the first target by absolute angle and to each later target by an angle
 * relative to the arm's current angle, zooming the field of view during the last leg. The same
 * angle and height rules are replayed in the editor to draw a preview path.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraSequencer : Aspect {
    /// <summary>
    /// Number of segments used to sample each leg of the editor preview path.
    /// </summary>
    const int resolution = 20;

    /// <summary>
    /// A single waypoint. A Height of 0 or less keeps the current height, and a Distance of 0
    /// leaves the arm's local z unchanged. For the first entry, AddAngle is absolute.
    /// </summary>
    [Serializable]
    public class Target {
        [Range(-360, 360)]
        public float AddAngle;
        public float Height;
        public float Distance;

        public float EaseTime;
        public float WaitTime;

        [Curve]
        public AnimationCurve EaseCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        public Target()
        {
            Height = 60;
            EaseTime = 1;
            WaitTime = 0f;
            EaseCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }
    }

    [SerializeField]
    private Transform _cameraArm;
    [SerializeField]
    private Target[] _sequence = new Target[1];
    [SerializeField]
    private PhysicsRaycaster _physicsRaycaster;


    private void Start() {
        StartCoroutine(RunSequence());
    }

    /// <summary>
    /// Each call starts an independent run; it is called both from Start and from OnPhaseAction.
    /// </summary>
    public IEnumerator RunSequence() {
        yield return Utility.Yielders.WaitForSeconds(0.5f);

        // Input and physics are switched off so the scripted rotation is not fought by the user or
        // by the rigidbody.
        _physicsRaycaster.enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<PhysicsInputRotation>().enabled = false;
        GetComponentInChildren<CameraZoom>().enabled = false;

        yield return Utility.Yielders.WaitForSeconds(0.5f);

        yield return StartCoroutine(AnimateToStart(_sequence[0]));

        for (int i = 1; i < _sequence.Length; ++i) {
            // The zoom coroutine is not awaited, so the field of view reaches 25 over 2 seconds
            // while the last leg animates.
            if (i == (_sequence.Length - 1)) {
                //dirty zoom
                Camera camera = GetComponentInChildren<Camera>();
                float fovStart = camera.fieldOfView;

                StartCoroutine(Utility.LerpValueOverTime(fovStart, 25, 2, (x) => camera.fieldOfView = x));
            }

            yield return StartCoroutine(AnimateToTarget(_sequence[i]));
        }

        // Same notification as Aspect.Solve, but the help system is not hidden here.
        if (OnSolved != null) {
            OnSolved.Invoke(this);
            OnSolved.RemoveAllListeners();
            
            Debug.Log (name+": Aspect is solved.",this);
        }

		Debug.Log (name+": Finished camera sequence.",this);
    }

    /// <summary>
    /// Rotates this transform about the origin and lerps the arm's local height and, when set, its
    /// distance. All three use the same eased time. With EaseTime 1 and the default ease-in-out
    /// curve, 0.5 seconds in the height is halfway, for example 50 between 40 and 60.
    /// </summary>
    private IEnumerator AnimateToTarget(Target target) {

        float startingHeight = _cameraArm.localPosition.y;
        float targetHeight = target.Height;
        if (targetHeight <= 0) {
            targetHeight = startingHeight; //no height supplied, use current height
        }

        Quaternion startRotation = transform.rotation;
        // The current angle comes from the arm's world position, so AddAngle is relative to
        // wherever the previous leg ended.
        float thisAngle = Utility.GetOrthographicAngle(_cameraArm.position);
        
        Vector3 targetPosition = Utility.GetPositionFromAngle(thisAngle + target.AddAngle, targetHeight);
        // The rotation turns the origin-to-arm direction (z flattened) onto the origin-to-target
        // direction and is applied on top of the current rotation.
        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.zero - _cameraArm.position.SetZ(0), Vector3.zero - targetPosition) * startRotation;

        float startingDistance = _cameraArm.localPosition.z;

        float elapsedTime = 0;
        while (elapsedTime <= target.EaseTime) {
            float curveTime = (elapsedTime / target.EaseTime);
            
            transform.rotation = Quaternion.Slerp(startRotation, targetRotation, target.EaseCurve.Evaluate(curveTime));
            float newHeight = Mathf.Lerp(startingHeight, targetHeight, target.EaseCurve.Evaluate(curveTime));
            _cameraArm.transform.localPosition = _cameraArm.transform.localPosition.SetY(newHeight);
           
            if (target.Distance != 0) {
                _cameraArm.localPosition = _cameraArm.localPosition.SetZ(Mathf.Lerp(startingDistance, target.Distance, target.EaseCurve.Evaluate(curveTime)));
                // The arm's local tilt is slerped toward identity from its already-updated value
                // each frame, so it converges faster than the curve alone.
                _cameraArm.localRotation = Quaternion.Slerp(_cameraArm.localRotation, Quaternion.identity, target.EaseCurve.Evaluate(curveTime));
            }

            elapsedTime += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        // The loop can end short of curve time 1, so the final pose is snapped.
        transform.rotation = targetRotation;
        if (target.Height > 0) {
            _cameraArm.localPosition = _cameraArm.transform.localPosition.SetY(target.Height);
        }

        if (target.Distance != 0) {
            _cameraArm.localPosition = _cameraArm.localPosition.SetZ(target.Distance);
        }


        // Holds at the waypoint before the next leg starts.
        yield return Utility.Yielders.WaitForSeconds(target.WaitTime);
    }

    /// <summary>
    /// Same as AnimateToTarget except the target angle is AddAngle itself rather than an offset,
    /// and a red-to-green debug line shows progress.
    /// </summary>
    private IEnumerator AnimateToStart(Target target) {

        float startingHeight = _cameraArm.localPosition.y;
        float targetHeight = target.Height;
        if (targetHeight <= 0) {
            targetHeight = startingHeight; //no height supplied, use current height
        }

        Quaternion startRotation = transform.rotation;
        Vector3 targetPosition = Utility.GetPositionFromAngle(target.AddAngle, targetHeight);
        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.zero - _cameraArm.position.SetZ(0), Vector3.zero - targetPosition) * startRotation;

        float startingDistance = _cameraArm.localPosition.z;

        float elapsedTime = 0;
        while (elapsedTime <= target.EaseTime) {
            float normalizedTime = (elapsedTime / target.EaseTime);

            transform.rotation = Quaternion.Slerp(startRotation, targetRotation, target.EaseCurve.Evaluate(normalizedTime));
            float newHeight = Mathf.Lerp(startingHeight, targetHeight, target.EaseCurve.Evaluate(normalizedTime));
            _cameraArm.transform.localPosition = _cameraArm.transform.localPosition.SetY(newHeight);

            if (target.Distance != 0) {
                _cameraArm.localPosition = _cameraArm.localPosition.SetZ(Mathf.Lerp(startingDistance, target.Distance, target.EaseCurve.Evaluate(normalizedTime)));
                _cameraArm.localRotation = Quaternion.Slerp(_cameraArm.localRotation, Quaternion.identity, target.EaseCurve.Evaluate(normalizedTime));
            }

            Color debugColor = Color.Lerp(Color.red, Color.green, normalizedTime);
            Debug.DrawLine(Vector3.zero, targetPosition, debugColor);
            Debug.DrawLine(Vector3.zero, _cameraArm.position, debugColor);

            elapsedTime += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        transform.rotation = targetRotation;
        if (target.Height > 0) {
            _cameraArm.localPosition = _cameraArm.transform.localPosition.SetY(target.Height);
        }

        if (target.Distance != 0) {
            _cameraArm.localPosition = _cameraArm.localPosition.SetZ(target.Distance);
        }

        yield return Utility.Yielders.WaitForSeconds(target.WaitTime);
    }

    /// <summary>
    /// Rebuilds the path without touching the scene. Each later waypoint adds its angle to the
    /// previous one and inherits the previous height when its own is 0 or less. Each leg is drawn
    /// as 21 points along the eased curve, coloured blue for the first leg through red for the
    /// last.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if ((_sequence != null) && (_sequence.Length > 0) && (_cameraArm != null)) {

            Vector3 startPos = Utility.GetPositionFromAngle(_sequence[0].AddAngle, _sequence[0].Height);
            float prevAngle = Utility.GetOrthographicAngle(startPos);
            float prevHeight = _sequence[0].Height;
            Vector3 prevPos = startPos;

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(startPos, 2);

            for (int i = 1; i < _sequence.Length; ++i) {
                Target target = _sequence[i];

                float height = target.Height;
                if (height <= 0) {
                    height = prevHeight; //no height supplied, use current height
                }

                float angle = prevAngle + target.AddAngle;
                Vector3 targetPosition = Utility.GetPositionFromAngle(angle, height);
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(targetPosition, 2);

                // draw path
                for (int j = 0; j <= resolution; ++j) {
                    float time = (float)j / resolution;

                    float thisAngle = Mathf.Lerp(prevAngle, angle, target.EaseCurve.Evaluate(time));

                    Vector3 thisPos = Utility.GetPositionFromAngle(thisAngle, Mathf.Lerp(prevHeight, height, target.EaseCurve.Evaluate(time)));

                    Color debugColor = Color.Lerp(Color.blue, Color.red, ((float)i / (_sequence.Length - 1)));
                    Debug.DrawLine(prevPos, thisPos, debugColor);

                    prevPos = thisPos;
                }

                prevHeight = height;
                prevAngle = angle;
            }
        }
    }


    public override void OnPhaseAction()
    {
        StartCoroutine(RunSequence());
    }

    
    public override void OnDespawnAction ()
    {
    }
    
}
