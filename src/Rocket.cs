/*
 * Flies a rocket around its Orbit toward a target Orbit and explodes it on arrival. Launch turns
 * on smoke, loops the flight animation, and starts AnimateStart. AnimateStart raises the height to
 * _flightHeight along _launchSpeed and tilts to 90 degrees scaled by _direction over
 * _launchDuration. Once _hasStarted is set, Update advances the orbit angle every frame. Within
 * _landingAngle of the target it lowers the height toward the target's height and tilts toward 150
 * degrees. At 3 degrees or less it hides itself and shows _explosion.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    [Header("Take Off")]
    [SerializeField]
    private Orbit _orbit;
    [SerializeField]
    private Directions.Side _direction = Directions.Side.Left;
    [SerializeField]
    private float _flightHeight;
    [SerializeField]
    private float _launchDuration;
    [SerializeField]
    [Curve]
    private AnimationCurve _launchSpeed;

    [Header("Flight")]
    [SerializeField]
    private float _maxSpeed;
    [SerializeField]
    private float _landingAngle = 45f;
    [SerializeField]
    private Orbit _target;

    [Header("Animations")]
    [SerializeField]
    private GameObject[] _smoke;
    [SerializeField]
    [SpineAnimation]
    private string _flightAnimation;
    [SerializeField]
    private GameObject _explosion;

    // State
    private bool _hasStarted;
    /// <summary>
    /// Seconds since flight began, used to ramp speed along the launch curve.
    /// </summary>
    private float flightTime;

    protected void Awake()
    {
        if (_orbit == null)
        {
            Debug.LogError(name + ": Orbit reference not set.", this);
        }

        // Disable smoke initially to avoid spawning in middle of level
        for (int i = 0; i < _smoke.Length; i++)
        {
            _smoke[i].SetActive(false);
        }
    }

    public void Launch()
    {
        // Enable smoke animation
        for (int i = 0; i < _smoke.Length; i++)
        {
            _smoke[i].SetActive(true);
        }

        // Play flight animation
        this.GetComponent<SkeletonAnimation>().state.SetAnimation(0, _flightAnimation, true);

        // Begin take off
        StartCoroutine(AnimateStart());
    }

    private System.Collections.IEnumerator AnimateStart()
    {
        _hasStarted = true;

        float startHeight = _orbit.Height;
        float elapsedTime = 0f;

        while (elapsedTime <= _launchDuration)
        {
            // Update Altitude
            float curveTime = _launchSpeed.Evaluate(elapsedTime / _launchDuration);
            // For example, halfway through a 2-second launch the curve is read at 0.5, and its
            // value blends the start height toward _flightHeight.
            _orbit.Height = Mathf.Lerp(startHeight, _flightHeight, curveTime);

            // Update Rotation
            float zRotation = Mathf.Lerp(0f, 90f, curveTime);
            // The integer value of _direction scales the tilt angle; the same factor scales orbit
            // motion in Update.
            this.transform.localEulerAngles = this.transform.localEulerAngles.SetZ(zRotation * (int)_direction);

            // The loop condition is <=, so the last step can read the curve slightly past 1; the
            // values after the loop force the exact end pose.
            elapsedTime = elapsedTime + Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        // Ensure end values
        _orbit.Height = _flightHeight;
        this.transform.localEulerAngles = this.transform.localEulerAngles.SetZ(90f * (int)_direction);

        yield return null;
    }

    private void Update()
    {
        if (_hasStarted)
        {
            // Update flight
            _orbit.Angle += _launchSpeed.Evaluate(flightTime / _launchDuration) * ((int)_direction) * _maxSpeed * Time.deltaTime;
            flightTime += Time.deltaTime;

            // Update landing
            float remainingAngle = Vector3.Angle(this.transform.position.normalized, _target.transform.position.normalized);
            if (remainingAngle < _landingAngle)
            {
                // Interpolate height
                float curveTime = _launchSpeed.Evaluate(remainingAngle / _landingAngle);
                _orbit.Height = Mathf.Lerp(_target.Height, _flightHeight, curveTime);

                // Interpolate rotation
                float zRotation = Mathf.Lerp(150f * (int)_direction, 90f * (int)_direction, curveTime);
                this.transform.localEulerAngles = this.transform.localEulerAngles.SetZ(zRotation);
            }

            // Explode when close to planet
            if (remainingAngle <= 3f)
            {
                _hasStarted = false;
                this.gameObject.SetActive(false);
                _explosion.SetActive(true);
            }
        }
    }
}
