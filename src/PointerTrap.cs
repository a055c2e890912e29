/*
 * Records whether a pointer is pressed on this UI element and can show the element's area for
 * debugging.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerTrap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    private bool _pointerHold;
    public bool PointerHold { get { return _pointerHold; } }

    private bool _showDebug;


    public void OnPointerDown(PointerEventData eventData) {
        _pointerHold = true;
        // Each press also calls AdsManager2.Instance with this game object.
        AdsManager2.Instance.playFullVideoAds(gameObject,"",3);
    }

    public void OnPointerUp(PointerEventData eventData) {
        _pointerHold = false;
    }

    public void ToggleDebug() {
        _showDebug = !_showDebug;

        // Green shows the trap's area; clear hides it again.
        if (_showDebug) {
            GetComponent<Image>().color = Color.green;
        } else {
            GetComponent<Image>().color = Color.clear;
        }
    }
}
