/*
 * Touch input module: the first touch is the pointer, and a two-finger pinch gives zoom.
 */
using UnityEngine;

[System.Serializable]
public class MobileInput : InputModule {
    private Vector2 _previousPointerPosition;

    public override bool PointerDown { get { return (Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Began : false); } }
    /// <summary>
    /// Hold is true for any touch count above zero, including the frame a touch begins or ends.
    /// </summary>
    public override bool PointerHold { get { return Input.touchCount > 0; } }
    public override bool PointerUp { get { return (Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended : false); } }

    protected override int PointerCount { get { return Input.touchCount; } }

    public override Vector2 GetDragDelta() {
        Vector2 dragDelta = Vector2.zero;
        
        // The resync waits for an actual touch, so the flag stays raised until a finger is down.
        if (_blockChanged && Input.touchCount > 0) {
            _blockChanged = false;
            _previousPointerPosition = Input.GetTouch(0).position;
        }

        if (!BlockInput) {
            if (PointerDown) {
                _previousPointerPosition = Input.GetTouch(0).position;
            }

            if (PointerHold) {
                Vector2 currentPosition = Input.GetTouch(0).position;

                // Same normalization as the desktop module: a fraction of screen size times drag
                // sensitivity.
                dragDelta.x = ((currentPosition.x - _previousPointerPosition.x) / Screen.width) * _dragSensitivity;
                dragDelta.y = ((currentPosition.y - _previousPointerPosition.y) / Screen.height) * _dragSensitivity;

                _previousPointerPosition = currentPosition;
            }
        }

        return dragDelta;
    }

    public override float GetZoomDelta() {
        // Any count other than exactly two touches gives no zoom.
        if (Input.touchCount == 2) {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            return ((prevTouchDeltaMag - touchDeltaMag) * _zoomSensitivity) * -1;
        } else {
            return 0;
        }
    }
}
