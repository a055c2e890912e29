/*
 * Switches audio mixer snapshots to match the current phase and plays the AudioSource on this
 * object when the last phase starts. At Start it snaps to silence and checks that there is one
 * snapshot slot per phase.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : Aspect {
    [SerializeField]
    private PhaseManager _phaseManager;
    [SerializeField]
    private AudioMixerSnapshot[] _snapshots;
    [SerializeField]
    private AudioMixerSnapshot _silence;
    [SerializeField]
    private float _transitionTime = 2;

    private void Start() {
        if (_silence != null) {
            // A transition time of 0 applies the silence snapshot immediately.
            ChangeSnapshot(_silence, 0);
        }

        if (_phaseManager.Phases.Length != _snapshots.Length) {
            Debug.LogError(name + ": Das SnapshotArray muss genauso viele Einträge haben, wie es Phasen gibt! Die Einträge können leer sein.", this);
        }
    }

    public void ChangeSnapshot(AudioMixerSnapshot target, float transitionTime) {
        target.TransitionTo(transitionTime);
    }

    public override void OnPhaseAction() {
        // Slots may be left empty to keep the current mix for that phase. The snapshot is picked
        // by the phase index, so the array order must match the phases.
        if ((_snapshots.Length > 0) && (_snapshots[_phaseManager.CurrentPhaseIndex] != null)) {
            ChangeSnapshot(_snapshots[_phaseManager.CurrentPhaseIndex], _transitionTime);
        }

        // With four phases this triggers at index 3.
        if (_phaseManager.CurrentPhaseIndex == _phaseManager.Phases.Length -1) {
            PlayCutsceneMusic();
        }
    }

    public override void OnDespawnAction ()
    {
    }

    private void PlayCutsceneMusic() {
        AudioSource source = GetComponent<AudioSource>();
        source.Play();
    }
}
