using System;
using UnityEngine;

/// <summary> Enables object spawning and action triggering through animation events. </summary>
public class CameraAnimationEvents : MonoBehaviour {

    public GameObject[] _enableBuffer = new GameObject[0]; //Set in Inspector. A list of objects lying inactive in the scene waiting to be brought online.
    public Aspect[] _aspectBuffer = new Aspect[0]; //Set in Inspector. A list of aspects that use IPhase and are lying in the scene waiting to be triggered.
    private GameObject[] _aspectLookup; //Gameobjects of aspects.

    private void Start()
    {
        // This array parallels _aspectBuffer by index. A name matched at index i triggers the
        // aspect at the same i. Null entries stay null here.
        _aspectLookup = new GameObject[_aspectBuffer.Length];
        for (int i = 0; i < _aspectBuffer.Length; i++)
        {
            if (_aspectBuffer[i] != null)
            {
                _aspectLookup[i] = _aspectBuffer[i].gameObject;
            }
            else
            {
                Debug.LogError(name + ": AspectBuffer contains null objects.", this);
            }
        }
    }

    /// <summary> Outside functions for custom animation event voids. next void TriggerAspect 
    /// </summary>
    public void EnableObject(string search)
    {
        // Matches by GameObject name, and the first match wins. Any objects sharing that name
        // after it are never enabled.
        for (int i = 0; i < _enableBuffer.Length; i++)
        {
            if (_enableBuffer[i] != null)
            {
                if (_enableBuffer[i].name == search)
                {
                    _enableBuffer[i].SetActive(true);
                    return;
                }
            }
            else
            {
                // A null slot ends the search. Entries after it are not checked.
                Debug.LogError(name + ": Trying to enable GameObject. Buffer object is null.", this);
                return;
            }
        }
        Debug.LogError(name + "GameObject not found in EnableBuffer. Seachstring: " + search, this);
    }

    public void TriggerAspect(string search)
    {
        // Needs Start to have filled _aspectLookup before any animation event calls this.
        for (int i = 0; i < _aspectLookup.Length; i++)
        {
            if (_aspectLookup[i] != null)
            {
                if (_aspectLookup[i].name == search)
                {
                    // The lookup and the buffer share indices, so this is the aspect whose name
                    // matched.
                    _aspectBuffer[i].OnPhaseAction();
                    return;
                }
            }
            else
            {
                Debug.LogError(name + ": Trying to trigger aspect. Buffer object is null.", this);
                return;
            }
        }
        Debug.LogError(name + "Action Aspect not found in AspectBuffer. Seachstring: " + search, this);
    }

    public void DespawnAspect(string search)
    {
        for (int i = 0; i < _aspectLookup.Length; i++)
        {
            if (_aspectLookup[i] != null)
            {
                if (_aspectLookup[i].name == search)
                {
                    _aspectBuffer[i].OnDespawnAction();
                    return;
                }
            }
            else
            {
                Debug.LogError(name + ": Trying to despawn aspect. Buffer object is null.", this);
                return;
            }
        }
        Debug.LogError(name + "Despawn Aspect not found in AspectBuffer. Seachstring: " + search, this);
    }
}
