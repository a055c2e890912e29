/*
 * Hands out the input module used by the game, resolving it once and caching it.
 */
using UnityEngine;

public sealed class InputManager : MonoBehaviour {
    [SerializeField]
    private DesktopInput _desktopInput;
    [SerializeField]
    private MobileInput _mobileInput;
    [SerializeField]
    private bool _forceMobileInEditor;
    private InputModule _currentModule;

    public InputModule GetPlatformDependentInput() {
        // A null result is not cached, so every call retries and logs again until a module is
        // present.
        if (_currentModule == null) {
            _currentModule = GetCurrentModule();
        }

        return _currentModule;
    }

    private InputModule GetCurrentModule() {
        // The serialized mobile module is returned whatever the platform.
        InputModule result = _mobileInput;

        if (result == null) {
            Debug.LogError(name + ": Not configured correctly or platform not supported.", this);
        }

        return result;
    }
}
