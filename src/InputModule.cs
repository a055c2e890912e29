/*
 * Base class for the input modules: shared sensitivity settings, pointer state and a static input
 * block flag.
 */
using UnityEngine;

[System.Serializable]
public abstract class InputModule {
    [SerializeField]
    protected float _dragSensitivity = 1;
    [SerializeField]
    protected float _zoomSensitivity = 1;

    private static bool _blockInput;
    /// <summary>
    /// The block is static, so blocking affects every module. Setting it raises _blockChanged even
    /// when the value is unchanged, and the modules use that flag to resync their stored pointer
    /// position.
    /// </summary>
    public static bool BlockInput {
        get { return _blockInput; }
        set { _blockInput = value; _blockChanged = true; }
    }    

    protected static bool _blockChanged;

    public abstract bool PointerDown { get; }
    public abstract bool PointerHold { get; }
    public abstract bool PointerUp { get; }

    public abstract Vector2 GetDragDelta();
    public abstract float GetZoomDelta();

    protected virtual int PointerCount { get { return 1; } }
}
