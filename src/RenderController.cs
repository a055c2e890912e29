/*
 * Applies frame rate, sleep and time-scale settings at startup, and can briefly activate Spine
 * objects to warm them up. It then restores each object's original active state in Start.
 */
using UnityEngine;

public class RenderController : MonoBehaviour {
    [SerializeField]
    private bool _preCacheSpine;
    [SerializeField]
    private SkeletonAnimation[] _spineObjects;
    private bool[] _initialActiveState;

    [SerializeField]
    private int _targetFrameRate = 60;
    [SerializeField, Range(0, 100)]
    private float _timeScale = 1;

    protected void Awake() {
        SetProperties();

        // Objects are activated in Awake and restored in Start, so inactive objects get their own
        // initialization run in between.
        if (_preCacheSpine) {
            _initialActiveState = new bool[_spineObjects.Length];
            for (int i = 0; i < _spineObjects.Length; ++i) {
                // Null slots are skipped and their state entry stays false, and Start skips them
                // the same way.
                if (_spineObjects[i] != null) {
                    _initialActiveState[i] = _spineObjects[i].gameObject.activeSelf;
                    _spineObjects[i].gameObject.SetActive(true);
                }
            }
        }
    }

    private void Start() {
        if (_preCacheSpine) {
            for (int i = 0; i < _spineObjects.Length; ++i) {
                if (_spineObjects[i] != null) {
                    _spineObjects[i].gameObject.SetActive(_initialActiveState[i]);
                }
            }
        }
    }

    private void SetProperties() {
        Application.targetFrameRate = _targetFrameRate;
        // Keeps the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Time.timeScale = _timeScale;

        if (Time.timeScale != 1f) {
            Debug.LogWarning(name + ": Time Scale is not set to one.");
        }
    }

    /// <summary>
    /// Reapplies frame rate and time scale when the values are edited in the inspector, so changes
    /// take effect without a restart.
    /// </summary>
    private void OnValidate() {
        Application.targetFrameRate = _targetFrameRate;
        Time.timeScale = _timeScale;
    }
}
