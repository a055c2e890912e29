/*
 * Moves an object under pointer drags on a plane through the object with a world-forward normal,
 * bounded by _minHeight and _maxHeight, and lets it glide briefly after release. While a drag is
 * active a static flag blocks other input, and an attached Orbit, if any, is resynced from each
 * new position. OnEndDrag stores a per-frame velocity that Update applies and decays over
 * _smoothTime.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary> Add image to this script to make it draggable along a curved line</summary>
public class Draggable : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private float _maxHeight = 70;

    [SerializeField]
    private float _minHeight = 30;

    private Orbit _orbit;
    private Camera _camera;
    private Plane _plane;
    private bool _underInertia = false;
    private float _elapsedTime = 0f;
    private Vector3 _pointerWorldPosition;
    private Vector3 _pointerOffset;
    private Vector3 _velocity;
    private Vector3 _previousPosition;
    private Vector3 _currentPosition;

    private Transform transform;

    [SerializeField]
    [Range(0, 5)]
    private float _smoothTime = 0.5f;

    [SerializeField]
    private float _maxVelocity = 20;

    public float Max => _maxHeight;
    public float Min => _minHeight;

    private void Awake()
    {
        _camera = Camera.main;
        _orbit = GetComponent<Orbit>();
        transform = GetComponent<Transform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        InputModule.BlockInput = true;

        _plane = new Plane(Vector3.forward, transform.position);
        _pointerWorldPosition = GetPointerWorldPosition(eventData.position);
        // Keeping the offset between the object and the grab point stops the object from jumping
        // so that its center sits under the pointer.
        _pointerOffset = transform.position - _pointerWorldPosition;

        _underInertia = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        _pointerWorldPosition = GetPointerWorldPosition(eventData.position);
        _previousPosition = (_pointerWorldPosition + _pointerOffset).ClampMinMaxMagnitude(_minHeight, _maxHeight);
        transform.position = _previousPosition;
        // Zeroing local z after setting the world position keeps the object on its parent's plane.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        if (_orbit != null)
        {
            _orbit.UpdateFromPosition();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        InputModule.BlockInput = false;

        _underInertia = true;
        _pointerWorldPosition = GetPointerWorldPosition(eventData.position);
        _currentPosition = (_pointerWorldPosition + _pointerOffset).ClampMinMaxMagnitude(_minHeight, _maxHeight);
        transform.position = _currentPosition;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        // Velocity is the displacement since the last OnDrag frame; Update applies it once per
        // frame without scaling by deltaTime.
        _velocity = _currentPosition - _previousPosition;
    }

    /// <summary> Simple inertia after drag is finished </summary>
    private void Update()
    {
        if (_underInertia && _elapsedTime <= _smoothTime)
        {
            _velocity = Vector3.ClampMagnitude(_velocity, _maxVelocity);
            transform.position += _velocity;
            transform.position = transform.position.ClampMinMaxMagnitude(_minHeight, _maxHeight);

            if (_orbit != null)
            {
                _orbit.UpdateFromPosition();
            }

            // Decay grows with time: with _smoothTime 0.5, a frame at 0.25 s elapsed halves the
            // remaining velocity.
            _velocity = Vector3.Lerp(_velocity, Vector3.zero, _elapsedTime / _smoothTime);
            _elapsedTime += Time.deltaTime;
        }
        else
        {
            // This branch also runs on every idle frame, so _elapsedTime starts at zero for the
            // next release.
            _underInertia = false;
            _elapsedTime = 0f;
        }
    }

    protected Vector3 GetPointerWorldPosition(Vector3 screenPosition)
    {
        Vector3 worldPosition = Vector3.zero;
        Ray ray = _camera.ScreenPointToRay(screenPosition);
        float distance = 0f;

        // If the ray misses the plane, the result stays Vector3.zero.
        if (_plane.Raycast(ray, out distance))
        {
            worldPosition = ray.GetPoint(distance);
        }

        return worldPosition;
    }

    private void OnDisable()
    {
        // Clears the block if the object is disabled mid-drag, when OnEndDrag may not run.
        InputModule.BlockInput = false;
    }
}
