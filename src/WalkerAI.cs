/*
 * Drives an orbiting character through a coroutine state machine. Idle and PingPong alternate
 * unless IdleForever holds the walker in Idle, WalkToTarget ends in Idle and sets IdleForever, and
 * Reaktion returns to the state saved before it. Movement only changes the Orbit's Angle and
 * Height, and turning is done by negating the X scale. MoveTo and PlayReaktion stop all
 * coroutines, set the state and restart the machine, so the state in progress is abandoned. Sounds
 * go out through the _Sound event, and OnTriggerStay reorders rendering against overlapping
 * orbiting objects by height.
 */
using System.Collections;
using UnityEngine;

/// <summary> Enables customizable walk/move/idle/reaktion behaviour. </summary>
public class WalkerAI : MonoBehaviour {

    [SerializeField] private State _currentState; //Set current state
    public enum State { PingPong, Idle, WalkToTarget, Reaktion }
    /// <summary>
    /// Once true, Idle repeats without returning to PingPong; WalkToTarget sets it, and nothing in
    /// this class clears it.
    /// </summary>
    public bool IdleForever;

    //variables for pingpong state
    [SerializeField] private float _secondAngle; //target for the ping pong movement
    private float _firstAngle; //set in Start() - this works as the starting position
    private Vector3 _startPosition; //get from firstAngle
    private Vector3 _endPosition; //get from secondAngle
    [SerializeField]
    [MinMax(0, 15, 1)]
    private Range _randomSpeed = new Range(4, 8); //for random movement speed
    [MinMax(0, 10, 1)]
    [SerializeField]
    private Range _targetOffset = new Range(2f, 4f); //for random end positions
    [MinMax(0, 10, 1)]
    [SerializeField]
    private Range _pingPongTime = new Range(2f, 4f); //for random time spent wallking back & forth 
    private float _currentSpeed; //for random movement speed
    /// <summary>
    /// Set in InitPingPong and recomputed at the start of each walk; its numeric value scales the
    /// angle change per frame.
    /// </summary>
    private Directions.Side? _currentDirection = null;
    private Directions.Side? _previousDirection = null; //for design viewport flipping
    private Directions.UpDown? _currentUpDown = null;
    [SerializeField]
    private SpineAnimationTrigger _animationTrigger; //component to trigger spine animations
    [MinMax(0, 10, 1)]
    [SerializeField]
    private Range _idleTime = new Range(2, 4); //for random idle times
    [SerializeField]
    private bool _prefabLooksLeft; //if true, we check checkbox for disabled flipping
    [SerializeField, SpineAnimation]
    private string _walkAnimation;

    private Vector3 _currentTarget; //Target for WallkToTarget State
    private State _lastState; //For Reaktionen - to go back into Idle after Reaktion
    [SerializeField]
    private AudioClip[] _idleSounds;
    [SerializeField]
    private AudioClip[] _reaktionSounds;
    [SerializeField]
    private SoundAction _Sound;
    private Orbit _orbit;
    private Renderer _renderer;
    private Transform transform;

    private void Awake()
    {
        _orbit = GetComponent<Orbit>();
        transform = GetComponent<Transform>();
        _renderer = GetComponentInChildren<Renderer>();
        // The fallback instance lets Idle and Reaktion invoke the event without null checks when
        // none is serialized.
        if (_Sound == null)
        {
            _Sound = new SoundAction();
        }
    }

    private void Start()
    {
        // The Orbit's angle at start becomes the first ping-pong endpoint, so the walker begins at
        // one end of its route.
        _firstAngle = _orbit.Angle;
        InitPingPong();
        // The scale starts unflipped, so one flip is needed when the first target lies to the left
        // or the art itself faces left.
        if (_currentDirection == Directions.Side.Left || _prefabLooksLeft )
        {
            FlippViewDirection();
        }
        StartCoroutine(StateMaschine());
    }

    private void InitPingPong()
    {
        // Both endpoints use the Orbit's current height and have z zeroed, so they match the
        // z-zeroed target used in OnRoad.
        _startPosition = Utility.GetPositionFromAngle(_firstAngle, GetComponent<Orbit>().Height);
        _startPosition = _startPosition.SetZ(0);
        _endPosition = Utility.GetPositionFromAngle(_secondAngle, GetComponent<Orbit>().Height);
        _endPosition = _endPosition.SetZ(0);
        _currentTarget = _endPosition;
        _currentDirection = GetDirectionToTarget(transform.position, _currentTarget);
    }

    /// <summary> Call this function to make walker move to a target and idle forever. </summary>
    public void MoveTo(Vector3 target)
    {
        StopAllCoroutines();
        // Each call draws a new random offset, so repeated MoveTo calls to the same point end at
        // slightly different spots.
        _currentTarget = GetRandomOffset(target);
        _currentState = State.WalkToTarget;
        StartCoroutine(StateMaschine());
    }

    private IEnumerator StateMaschine()
    {
        while (true)
        {
            switch (_currentState)
            {
                case State.Idle:
                    yield return StartCoroutine(Idle());
                    if (!IdleForever)
                    {
                        _currentState = State.PingPong;
                    }
                    break;
                case State.PingPong:
                    yield return StartCoroutine(PingPong());
                    _currentState = State.Idle;
                    break;
                case State.WalkToTarget:
                    yield return StartCoroutine(WalkToTarget());
                    // Reaching the target keeps the walker in Idle from then on.
                    IdleForever = true;
                    _currentState = State.Idle;
                    break;
                case State.Reaktion:
                    yield return StartCoroutine(Reaktion());
                    // Returns to the state saved by PlayReaktion, which is never Reaktion itself.
                    _currentState = _lastState;
                    break;
            }
            yield return null;
        }
    }

    /// <summary> Idle State with idle animations until time runs out. </summary>
    private IEnumerator Idle()
    {
        // The same random index also chooses the sound, wrapped by modulo: with 5 idle animations
        // and 3 sounds, index 4 plays sound 1.
        int RandomNumber = Random.Range(0, _animationTrigger.IdleAnimations.Length);
        string randomIdleAnimation = _animationTrigger.IdleAnimations[RandomNumber];
        if (_idleSounds != null && _idleSounds.Length > 0)
        {
            _Sound.Invoke(_idleSounds[RandomNumber % _idleSounds.Length], false);            
        }
        _animationTrigger.TriggerAnimation(randomIdleAnimation, true);
        // The chosen animation loops, and the state ends only after the random wait.
        yield return new WaitForSeconds(_idleTime.RandomValue());
    }

    /// <summary> Move back and forth until maxPingPongTime runs out </summary>
    private IEnumerator PingPong()
    {
        float Timer = 0;
        float MaxPingPongTime = _pingPongTime.RandomValue();
        _currentSpeed = _randomSpeed.RandomValue();
        _previousDirection = _currentDirection;
        _currentDirection = GetDirectionToTarget(transform.position, _currentTarget);
        if (_walkAnimation != null && _walkAnimation.Length > 0)
        {
            _animationTrigger.TriggerAnimation(_walkAnimation, true);
        }

        // Stops on arrival at the target or when the random time runs out, whichever comes first.
        while (OnRoad() && Timer <= MaxPingPongTime)
        {
            _orbit.Angle += _currentSpeed * (float)_currentDirection * Time.deltaTime;
            Timer += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

        // A timer still below the limit means the loop ended on arrival, so the walker turns and
        // heads for the other endpoint; on timeout it keeps its target and resumes toward it after
        // the next Idle.
        if (Timer < MaxPingPongTime)
        {
            FlippViewDirection();
            _currentTarget = GetOppositePosition(_currentTarget);
        }
        yield return null;
    }

    /// <summary> Move to a target position until its reached </summary>
    private IEnumerator WalkToTarget()
    {
        _currentSpeed = _randomSpeed.RandomValue();
        _previousDirection = _currentDirection;
        _currentDirection = GetDirectionToTarget(transform.position, _currentTarget);
        // The target's height is its distance from the origin, the same measure HeighReached
        // compares against the Orbit height.
        _currentUpDown = GetHeightToTarget(_orbit.Height, Vector3.Distance(_currentTarget, Vector3.zero));

        // PingPong turns only on arrival, but this turns whenever the direction differs from the
        // previous walk.
        if (_currentDirection != _previousDirection)
        {
            FlippViewDirection();
        }
        _animationTrigger.TriggerAnimation(_walkAnimation, true);

        // Angle and height advance independently; the loop ends only when both the direction and
        // the height match the target.
        while (OnRoad() || !HeighReached())
        {
            if (OnRoad())
            {
                _orbit.Angle += _currentSpeed * (float)_currentDirection * Time.deltaTime;
            }
            if (!HeighReached())
            {
                _orbit.Height += _currentSpeed * (float)_currentUpDown * Time.deltaTime;
            }
            yield return Utility.Yielders.WaitForEndOfFrame;
        }
        yield return null;
    }

    private IEnumerator Reaktion()
    {
        if (_animationTrigger.ReaktionAnimations.Length > 0)
        {
            int RandomNumber = Random.Range(0, _animationTrigger.ReaktionAnimations.Length);
            string RandomReaktionAnimation = _animationTrigger.ReaktionAnimations[RandomNumber];
            
            int randomSound = Random.Range(0, _reaktionSounds.Length);
            if (_reaktionSounds != null && _reaktionSounds.Length > 0)
            {
                // Any sound except the first is kept only when Random.value exceeds 0.8, about one
                // time in five; otherwise the first sound plays. With 3 sounds, index 2 is drawn a
                // third of the time and kept a fifth of that.
                if (randomSound > 0)
                {
                    randomSound = Random.value > 0.8f ? randomSound : 0;
                }
                _Sound.Invoke(_reaktionSounds[randomSound], false);
            }
            _animationTrigger.TriggerAnimation(RandomReaktionAnimation, true);
            SkeletonAnimation SkeleAni = GetComponentInChildren<SkeletonAnimation>();
            // Waits for the length of the chosen animation as stored in the child skeleton's data,
            // so the state ends when the reaction finishes.
            yield return new WaitForSeconds(SkeleAni.skeleton.data.FindAnimation(RandomReaktionAnimation).duration);
        }
        yield return null;
    }


    private Vector3 GetRandomOffset(Vector3 target)
    {
        // X and Y are drawn separately; with range 2 to 4 and target (10, 20, 0), a result might
        // be (7, 17.5, 0).
        return target - new Vector3(_targetOffset.RandomValue(), _targetOffset.RandomValue(), 0);
    }

    private bool OnRoad()
    {
        _currentTarget = _currentTarget.SetZ(0);
        float dot = Vector3.Dot(transform.localPosition.normalized, _currentTarget.normalized);
        // A dot product of 0.999 means the two directions differ by about 2.6 degrees or less.
        if (Mathf.Abs(dot) >= 0.999f)
        {
            return false; //Reached current target
        }
        else
        {
            return true; //Wrong track
        }
    }

    private bool HeighReached()
    {
        float heightDifference = _orbit.Height - Vector3.Distance(_currentTarget, Vector3.zero);
        // Heights within 0.1 of the target's distance from the origin count as reached.
        if (heightDifference > -0.1 && heightDifference < 0.1)
        {
            return true;
        }
        return false;
    }

    private void FlippViewDirection()
    {
        Vector3 localScale = transform.localScale.SetX(transform.localScale.x * (-1));
        transform.localScale = localScale;
    }

    private Vector3 GetOppositePosition(Vector3 currentPosition)
    {
        // Swaps between the two stored endpoints; any other position yields Vector3.zero.
        return currentPosition == _startPosition ? _endPosition : currentPosition == _endPosition ? _startPosition : Vector3.zero;
    }

    private Directions.Side? GetDirectionToTarget(Vector3 from, Vector3 to)
    {
        Directions.Side? direction = null;
        Vector3 crossProduct = Vector3.Cross(from.normalized, to.normalized);
        // A negative z in the cross product maps to Right, and anything else, including zero for
        // collinear points, maps to Left; e.g. from (1,0,0) to (0,1,0) gives z = 1, so Left.
        if (crossProduct.z < 0)
        {
            direction = Directions.Side.Right;
        }
        else
        {
            direction = Directions.Side.Left;
        }
        return direction;
    }

    private Directions.UpDown? GetHeightToTarget(float from, float to)
    {
        // Stays null when the heights are equal; WalkToTarget then makes no height change, because
        // HeighReached is already true.
        Directions.UpDown? direction = null;
        if (from < to)
        {
            direction = Directions.UpDown.Up; //height diff negative, go up
        }
        if (from > to)
        {
            direction = Directions.UpDown.Down; //heigt diff positive, go down
        }

        return direction;
    }

    private void OnTriggerStay(Collider other)
    {
        Orbit orbit = other.GetComponent<Orbit>();
        if (orbit == null)
        {
            orbit = other.transform.GetComponentInParent<Orbit>();
        }
        Renderer renderer = other.GetComponent<Renderer>();
        if (renderer == null)
        {
            renderer = other.transform.GetComponentInParent<Renderer>();
        }

        if (orbit != null && renderer != null)
        {
            // The higher-orbiting object is drawn behind: against an order of 5, this renderer
            // drops to 4 when higher and rises to 6 when lower, changing only if it is not already
            // on the correct side.
            if (_orbit.Height > orbit.Height)
            {
                if (_renderer.sortingOrder >= renderer.sortingOrder)
                {
                    _renderer.sortingOrder = renderer.sortingOrder - 1;
                }
            }

            if (_orbit.Height < orbit.Height)
            {
                if (_renderer.sortingOrder <= renderer.sortingOrder)
                {
                    _renderer.sortingOrder = renderer.sortingOrder + 1;
                }
            }
        }
    }

    #region Reaktion

    /// <summary> Stops current state and plays reaktion before going back to saved state </summary>
    public void PlayReaktion()
    {
        StopAllCoroutines();

        // Keeps the state saved by the first reaction, so a chain of reactions still returns to
        // the state before them.
        if (_currentState != State.Reaktion)
        {
            _lastState = _currentState;
        }

        _currentState = State.Reaktion;
        StartCoroutine(StateMaschine());
    }
    #endregion

    #region GIZMOS
    private void OnDrawGizmosSelected()
    {
        // _firstAngle is assigned in Start, so outside play mode this sphere uses its default
        // value.
        Vector3 firstPosition = Utility.GetPositionFromAngle(_firstAngle, GetComponent<Orbit>().Height);
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(firstPosition, 1f);

        Vector3 secondPosition = Utility.GetPositionFromAngle(_secondAngle, GetComponent<Orbit>().Height);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(secondPosition, 1f);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(_currentTarget, 2f);
    }
    #endregion
}
