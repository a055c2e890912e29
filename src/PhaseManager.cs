/*
 * Runs phases in order, starting from the index stored in PlayerPrefs under StartPhase and then
 * storing 2 there for the next load. Each phase's end callback begins the next one and passes it
 * to the HelpSystem. Once the index passes the last phase, EndGame runs, which does nothing.
 */
using UnityEngine;

public sealed class PhaseManager : MonoBehaviour
{
    [SerializeField]
    private int _currentPhaseIndex;
    [SerializeField]
    private Phase[] _phases;
    [SerializeField]
    private HelpSystem _helpSystem;

    public Phase CurrentPhase
    {
        // Indexes directly, so reading this while _currentPhaseIndex is past the last phase
        // throws.
        get { return _phases[_currentPhaseIndex]; }
    }

    public Phase[] Phases
    {
        get { return _phases; }
    }

    public int CurrentPhaseIndex
    {
        get { return _currentPhaseIndex; }
    }

    private void Awake()
    {
        this.ValidateInspectorField(_helpSystem);

        _currentPhaseIndex = PlayerPrefs.GetInt("StartPhase", 0);

        // The stored value is replaced immediately: a first run reads 0 and stores 2, so every
        // later load starts at index 2.
        PlayerPrefs.SetInt("StartPhase", 2);
    }
    private void Start()
    {
        BeginPhase(_currentPhaseIndex);
    }

    private void BeginPhase(int index)
    {
        if (index < _phases.Length)
        {
            // The index is set before Begin so CurrentPhase, read by UpdatePuzzle, refers to this
            // phase.
            _currentPhaseIndex = index;
            _phases[index].Begin(OnPhaseEnd);
            _helpSystem.UpdatePuzzle(CurrentPhase);
        }
        else
        {
            EndGame();
        }
    }

    private void OnPhaseEnd(Phase sender)
    {
        BeginPhase(_currentPhaseIndex + 1);
    }

    private void EndGame()
    {

    }
}
