/*
 * Pauses the game for as long as this component is enabled by zeroing Time.timeScale and restoring
 * the saved value on disable.
 */
using UnityEngine;

public class GamePauser : MonoBehaviour {
    private float _timeScale;

    private void OnEnable() {
        Game.Paused = true;
        // The scale is saved before zeroing so OnDisable returns to whatever it was, not to 1.
        _timeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    private void OnDisable() {
        Game.Paused = false;
        Time.timeScale = _timeScale;
    }

}
