using UnityEngine;
using UnityEngine.EventSystems;

/// <summary> Scales the object up while the pointer is down on it. </summary>
public class ScaleOnTap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private float _scaleFactor = 1.2f;

    private Vector3 _startScale;

    public void OnPointerDown(PointerEventData eventData)
    {
        _startScale = transform.localScale;
        transform.localScale = _startScale * _scaleFactor;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = _startScale;
    }
}
