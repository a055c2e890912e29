/*
 * Base for puzzles made of aspects. Begin registers the solve callback and starts one aspect per
 * frame, handing each OnAspectSolved. Every reported aspect is removed from _aspects; when the
 * list empties, Solve invokes OnSolved, clears its listeners, and plays the optional _source.
 * Aspects and UnsolvedAspects return the same live list, so hints and gizmos shrink as aspects are
 * solved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class Puzzle : MonoBehaviour
{
    [SerializeField]
    protected List<Aspect> _aspects = new List<Aspect>();
    [SerializeField]
    protected AudioSource _source;
    public List<Aspect> Aspects
    {
        get { return _aspects; }
    }

    protected bool IsSolved
    {
        get
        {
            // A puzzle with no aspects reads as solved, but Solve is only reached through
            // OnAspectSolved, so OnSolved never fires for it.
            return _aspects.Count == 0;
        }
    }

    protected List<Aspect> UnsolvedAspects
    {
        get { return _aspects; }
    }

    public PuzzleSolved OnSolved = new PuzzleSolved();
    public class PuzzleSolved : UnityEvent<Puzzle> { };

    public virtual void Begin(UnityAction<Puzzle> callback)
    {
        OnSolved.AddListener(callback);

        // Set up callbacks
        StartCoroutine(BeginAspects());
    }

    private System.Collections.IEnumerator BeginAspects()
    {
        for (int i = 0; i < _aspects.Count; i++)
        {
            _aspects[i].Begin(OnAspectSolved);
            // Spreads aspect start-up across frames, one aspect per frame.
            yield return null;
        }

        yield return null;
    }

    protected virtual void OnAspectSolved(Aspect sender)
    {
        // A second report from the same aspect, or one from an unknown aspect, lands in the error
        // branch.
        if (_aspects.Contains(sender))
        {
            _aspects.Remove(sender);

            if (_aspects.Count == 0)
            {
                Solve();
            }
        }
        else
        {
            Debug.LogError(name + ": Solved aspect is not in aspects list.", this);
        }
    }

    protected void Solve()
    {
        if (OnSolved != null)
        {
            OnSolved.Invoke(this);
            // Listeners are cleared so a later Solve call does not re-run earlier callbacks.
            OnSolved.RemoveAllListeners();
            if (_source != null)
            {
                _source.Play();
            }
        }
    }
}
