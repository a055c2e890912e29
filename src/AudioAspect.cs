/*
 * Plays a configured clip through the required AudioTrigger on a phase action and stops it on
 * despawn.
 */
using UnityEngine;

[RequireComponent(typeof(AudioTrigger))]
public class AudioAspect : Aspect {
    /// <summary>
    /// FormerlySerializedAs keeps clips that were saved under the old field name.
    /// </summary>
    [SerializeField,
        UnityEngine.Serialization.FormerlySerializedAs("_ambient")]
    private AudioClip _clip;
    [SerializeField]
    private bool _loop = true;

    private AudioTrigger _audioTrigger;


    private void Awake() {
        // RequireComponent guarantees the AudioTrigger exists, so the cached reference is used
        // without null checks.
        _audioTrigger = GetComponent<AudioTrigger>();
    }

    public override void OnPhaseAction() {
        if (_clip != null) {
            _audioTrigger.Play(_clip, _loop);
        } else {
            Debug.LogError(name + ": Attempting to play trigger audio play. Clip is null.", this);
        }
    }
    
    public override void OnDespawnAction ()
    {
        _audioTrigger.Stop ();
    }
}
