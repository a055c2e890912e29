/*
 * Puzzle piece that drifts on an Orbit and, while not dragged, bobs in height within the
 * Draggable's limits. It snaps onto a target transform once it comes within _threshhold of a point
 * given in the target's local space. Snapping reparents the piece, eases its scale and position,
 * flashes its colour and disables further interaction. It then plays a sound and raises OnSolved
 * once. Starting a drag pauses the drifting and hides the help system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static Utility;

[RequireComponent(typeof(Draggable))]
public class PuzzlePiece : Aspect, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private Transform _target = default;
    [SerializeField]
    private Vector3 _snapPosition = default;
    [SerializeField, Range(0, 20)] private float _threshhold = default;
    [SerializeField] private float _snapTime = default;
    [SerializeField] private AudioSource _snapSound = default;
    private Draggable _draggable;
    private Orbit _orbit;
    private float _randomSpeed;
    private int _randomDirection;
    private bool _blockedByDrag;

    [SerializeField] private Color _targetColor = Color.blue;
    [SerializeField] private float _amplitude = 1.0f;
    [SerializeField, Tooltip("Degrees to add per second.")] private float _angleMoveSpeed = 1f;
    [SerializeField, Tooltip("Number of oscillations per second.")] private float _phaseSpeed = 1.0f;

    protected void Awake()
    {
        _draggable = GetComponent<Draggable>();
        _orbit = GetComponent<Orbit>();
        // A random speed factor and sign per piece keep pieces from bobbing in step.
        _randomSpeed = Random.Range(.6f, 1.6f);
        _randomDirection = Random.value > .5f ? 1 : -1;
        this.ValidateInspectorField(_target);
    }

    protected void Update()
    {
        if (!_blockedByDrag)
        {
            _orbit.Angle += _angleMoveSpeed * Time.deltaTime;
            // Adds a sine-shaped vertical velocity, so the height oscillates at _phaseSpeed times
            // _randomSpeed cycles per second instead of drifting away.
            _orbit.Height += _amplitude * Mathf.Sin(2f * Mathf.PI * Time.time * _phaseSpeed * _randomSpeed) * _randomDirection * Time.deltaTime;
            if (_orbit.Height < _draggable.Min)
                _orbit.Height = _draggable.Min;
            if (_orbit.Height > _draggable.Max)
                _orbit.Height = _draggable.Max;
        }
        // Checked even during a drag, so the piece snaps as soon as it is brought close, without
        // being dropped.
        float sqrDistance = (_target.TransformPoint(_snapPosition) - transform.position).sqrMagnitude;

        // Compares squared values to skip a square root: a threshold of 5 snaps below a squared
        // distance of 25.
        if (sqrDistance < _threshhold * _threshhold)
        {
            StartCoroutine(HandleSolve());
        }
    }

    private IEnumerator HandleSolve()
    {
        // Keeps the world pose on reparenting, so the lerps start from where the piece is now.
        transform.SetParent(_target, true);
        GetComponent<ScaleOnTap>().enabled = false;
        StartCoroutine(LerpPositionOverTime(transform.localScale, Vector3.one, _snapTime, x => transform.localScale = x));
        StartCoroutine(LerpPositionOverTime(transform.localPosition, _snapPosition, _snapTime, x => transform.localPosition = x));
        transform.localRotation = Quaternion.identity;
        _draggable.enabled = false;
        GetComponent<Renderer>().sortingOrder = -10;
        GetComponent<Collider>().enabled = false;
        Color startColor = GetComponent<SpriteRenderer>().color;
        StartCoroutine(FlashColor(startColor, _targetColor, _snapTime, x => GetComponent<SpriteRenderer>().color = x));
        // Disabling this component stops Update from starting HandleSolve again on later frames;
        // coroutines already started keep running.
        this.enabled = false;
        yield return Utility.Yielders.WaitForSeconds(_snapTime);
        _snapSound.Play();
        if (OnSolved != null)
        {
            OnSolved.Invoke(this);
            // Clearing the listeners after the call makes OnSolved fire only once.
            OnSolved.RemoveAllListeners();
        }
        yield return null;
    }

    protected void OnDrawGizmosSelected()
    {
        // Skipped for an unparented piece.
        if (transform.parent == null)
            return;

        // Squared distances from 0 to 4000 map the line colour from green to red.
        float color = Mathf.InverseLerp(0, 4000f, (_target.TransformPoint(_snapPosition) - transform.position).sqrMagnitude);
        Gizmos.color = Color.Lerp(Color.green, Color.red, color);
        Gizmos.DrawLine(transform.position, _target.TransformPoint(_snapPosition));
        Gizmos.DrawWireSphere(_target.TransformPoint(_snapPosition), _threshhold);
    }

    public override void OnPhaseAction()
    {
        throw new System.NotImplementedException(this.name + ": No PhaseAction implemented.");
    }

    public override void OnDespawnAction()
    {
        throw new System.NotImplementedException(this.name + ": No DespawnAction implemented.");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _blockedByDrag = true;
		// Hides the help system only while the piece is still active in the hierarchy.
		if (this != null && this.gameObject.activeInHierarchy)
			HelpSystem.Hide();
	}

    public void OnEndDrag(PointerEventData eventData)
    {
        // Resumes the drifting and bobbing in Update.
        _blockedByDrag = false;
    }
}
