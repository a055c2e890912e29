/*
 * Wobbles the object's local y and z rotation for a fixed time after PlayShake, driven each
 * LateUpdate.
 */
using UnityEngine;

public class CameraShake : Aspect {

    [SerializeField]
    private float _duration = 1;
    [SerializeField]
    private float _magnitude = 1;
    [SerializeField]
    private float _speed = 10;

    [Curve]
    [SerializeField]
    private AnimationCurve _easeCurve = AnimationCurve.Linear(0, 0, 1, 1);

    private bool _active;
    private float elapsedTime;

    private float startRotation;
    private float startRotationY;

    public void PlayShake() {
        // These are quaternion components, not angles, used only as phase offsets for the sine and
        // cosine below.
        startRotation = transform.rotation.z;
        startRotationY = transform.rotation.y;
        elapsedTime = 0;
        _active = true;
    }

    /// <summary>
    /// Running in LateUpdate applies the shake after other Update code has set this frame's
    /// rotation.
    /// </summary>
    private void LateUpdate() {
        if (_active) {
            Shake();
        }
    }

    private void Shake() {
        if (elapsedTime < _duration) {
            float easeTime = elapsedTime / _duration;
            // The sine argument advances by _speed radians over the whole shake; with the default
            // 10 that is about 1.6 oscillations.
            float x = Mathf.Sin(startRotation + (easeTime * _speed)) * _magnitude;
            float y = Mathf.Cos(startRotationY + (easeTime * _speed)) * _magnitude;
            // The amplitude is scaled by the ease curve. With the default linear curve, magnitude
            // 1 gives at most 0.5 degrees halfway through, and the amplitude grows toward the end.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, y * _easeCurve.Evaluate(easeTime), x * _easeCurve.Evaluate(easeTime));
            elapsedTime += Time.deltaTime;
        } else {
            // Resetting y and z to 0 assumes the rest pose has no rotation on those axes.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, 0);
            _active = false;
        }
    }


    public override void OnPhaseAction()
    {
        PlayShake();
    }

    
    public override void OnDespawnAction ()
    {
    }
}
