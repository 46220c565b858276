using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A touch area for one of the mech's manual controls: whether it is held and the drag offset.
/// </summary>
public class PersMove : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public bool isUse;
    public Vector2 value;

    Vector2 pressedAt;

    public void OnPointerDown(PointerEventData eventData)
    {
        isUse = true;
        pressedAt = eventData.position;
        value = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        value = eventData.position - pressedAt;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isUse = false;
        value = Vector2.zero;
    }
}
