/*
 * Maps a single zoom level between 0 and 1 onto field of view, camera height and tilt at once. The
 * level changes each frame by the zoom delta from the platform input. Awake resolves the input
 * module and camera, and Update skips zooming while the game is paused.
 */
using UnityEngine;

/// <summary> Updates the cameras position from zoom input </summary>
[RequireComponent(typeof(Camera))]
public class CameraZoom : MonoBehaviour
{
    [SerializeField]
    private InputManager _inputManager;

    [SerializeField]
    private float _zoomFOV = 20;

    [SerializeField]
    private float _wideFOV = 40;

    [SerializeField]
    private float _startingTilt = 345;

    [SerializeField]
    private float _wideTilt = 10;

    [SerializeField]
    [Range(0, 1)]
    private float _currentZoomLevel = 0.5f;

    [SerializeField]
    private float _startingHeight = 40;

    private InputModule _inputModule;
    private Camera _camera;
    private Transform transform;

    protected void Awake()
    {
        if (_inputManager != null)
        {
            _inputModule = _inputManager.GetPlatformDependentInput();
        }
        else
        {
            Debug.LogError(name + ": Is missing input module.", this);
        }
        _camera = GetComponent<Camera>();
        transform = GetComponent<Transform>();
    }

    private void Update()
    {
        if (Game.Paused)
            return;

        if (_inputModule != null)
        {
            Zoom(_inputModule.GetZoomDelta() * Time.deltaTime);
        }
    }

    protected void Zoom(float input)
    {
        _currentZoomLevel += input;
        // Clamping keeps the level in range, so held input cannot push the lerps past their ends.
        _currentZoomLevel = Mathf.Clamp01(_currentZoomLevel);

        // With the default values, level 0 gives FOV 40, height 35 and tilt 335; level 0.5 gives
        // 30, 40 and 340; level 1 gives 20, 45 and 345.
        _camera.fieldOfView = Mathf.Lerp(_wideFOV, _zoomFOV, _currentZoomLevel);

        float cameraHeight = Mathf.Lerp(_startingHeight - _wideTilt * 0.5f, _startingHeight + _wideTilt * 0.5f, _currentZoomLevel);
        transform.localPosition = transform.localPosition.SetY(cameraHeight);

        float cameraTilt = Mathf.Lerp(_startingTilt - _wideTilt, _startingTilt, _currentZoomLevel);
        transform.localEulerAngles = transform.localEulerAngles.SetX(cameraTilt);
    }
}
