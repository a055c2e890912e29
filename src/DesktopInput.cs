/*
 * Desktop input module: the left mouse button is the pointer, mouse movement gives the drag delta
 * and the scroll wheel gives zoom.
 */
using UnityEngine;

[System.Serializable]
public class DesktopInput : InputModule {
    private Vector2 _previousMousePosition;

    public override bool PointerDown { get { return Input.GetMouseButtonDown(0); } }
    public override bool PointerHold { get { return Input.GetMouseButton(0); } }
    public override bool PointerUp { get { return Input.GetMouseButtonUp(0); } }

    public override Vector2 GetDragDelta() {
        Vector2 dragDelta = Vector2.zero;
        
        // After BlockInput changes, the stored position is resynced so the first delta after
        // unblocking does not include movement made while blocked. The shared static flag is
        // cleared here.
        if (_blockChanged) {
            _blockChanged = false;
            _previousMousePosition = Input.mousePosition;
        }

        if (!BlockInput) {
            if (PointerDown) {
                _previousMousePosition = Input.mousePosition;
            }

            if (PointerHold) {
                Vector2 currentPosition = Input.mousePosition;

                // Deltas are fractions of the screen times sensitivity: moving 96 pixels on a
                // 1920-wide screen with sensitivity 1 gives 0.05.
                dragDelta.x = ((currentPosition.x - _previousMousePosition.x) / Screen.width) * _dragSensitivity;
                dragDelta.y = ((currentPosition.y - _previousMousePosition.y) / Screen.height) * _dragSensitivity;

                _previousMousePosition = currentPosition;
            }
        }



        return dragDelta;
    }

    public override float GetZoomDelta() {
        return Input.GetAxis("Mouse ScrollWheel") * _zoomSensitivity;
    }
}
