/*
 * Represents one step of a level: it enables objects, triggers phase and despawn actions on
 * aspects, starts its puzzle, and reports back when that puzzle is solved. Begin runs three
 * coroutines side by side, each stepping through its list with _interval seconds between entries.
 * It also schedules OnPhaseReady after _interval times the enable-list length. The callback passed
 * to Begin fires once through OnEnd, whose listeners are then cleared.
 */
using UnityEngine;
using UnityEngine.Events;

public class Phase : MonoBehaviour
{
    [SerializeField]
    public Puzzle _puzzle;
    [SerializeField]
    private GameObject[] _enableList;
    [SerializeField]
    private Aspect[] _actionList;
    [SerializeField]
    public Aspect[] _despawnList;
    [SerializeField]
    private UnityEvent OnPhaseReady;

    [Header("Options")]
    [SerializeField]
    private float _interval = 0.5f;
    [SerializeField]
    private bool _skipEnable;
    private WaitForSeconds _waitTime;
    public GameObject[] EnableList
    {
        get { return _enableList; }
    }
    public Aspect[] DespawnList
    {
        get { return _despawnList; }
    }

    public PhaseEnd OnEnd = new PhaseEnd();
    public class PhaseEnd : UnityEvent<Phase> { };

    public void Begin(UnityAction<Phase> callback)
    {
        OnEnd.AddListener(callback);
        // The coroutines yield this object, so it must exist before they start; one instance is
        // reused for every wait.
        _waitTime = new WaitForSeconds(_interval);

        if (!_skipEnable)
        {
            StartCoroutine(EnableObjects());
        }
        StartCoroutine(CallActions());
        StartCoroutine(DespawnObjects());

        // When this check fails the puzzle is not started, and nothing else in this class invokes
        // OnEnd.
        if (this.ValidateInspectorField(_puzzle))
        {
            _puzzle.Begin(OnPuzzleSolved);
        }

        // Broadcast after all animations are called
        float readyTime = _interval * _enableList.Length;
        this.Invoke("BroadcastReady", readyTime);
    }

    private void BroadcastReady()
    {
        if (OnPhaseReady != null)
        {
            OnPhaseReady.Invoke();
        }
    }

    private System.Collections.IEnumerator EnableObjects()
    {
        for (int i = 0; i < _enableList.Length; i++)
        {
            if (_enableList[i] != null)
            {
                _enableList[i].SetActive(true);
            }
            // Null entries still wait, so spacing between entries stays constant.
            yield return _waitTime;
        }
    }

    private System.Collections.IEnumerator CallActions()
    {
        for (int i = 0; i < _actionList.Length; i++)
        {
            if (_actionList[i] != null)
            {
                // Disabled aspects are skipped with a logged error rather than called.
                if (_actionList[i].isActiveAndEnabled)
                {
                    _actionList[i].OnPhaseAction();
                }
                else
                {
                    Debug.LogError(name + ": Aspect in ActionList is not enabled.", _actionList[i]);
                }
            }

            yield return _waitTime;
        }
    }

    private System.Collections.IEnumerator DespawnObjects()
    {
        for (int i = 0; i < _despawnList.Length; i++)
        {
            if (_despawnList[i] != null)
            {
                if (_despawnList[i].isActiveAndEnabled)
                {
                    _despawnList[i].OnDespawnAction();
                }
                else
                {
                    Debug.LogError(name + ": Aspect in DespawnList is not enabled.", _despawnList[i]);
                }
            }

            yield return _waitTime;
        }
    }

    public void OnPuzzleSolved(Puzzle sender)
    {
        if (OnEnd != null)
        {
            OnEnd.Invoke(this);
            // Clearing after the call means a second solve report cannot advance PhaseManager
            // twice.
            OnEnd.RemoveAllListeners();
        }
    }
}
