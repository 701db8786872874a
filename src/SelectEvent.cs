/*
 * Forwards pointer-enter and UI selection on this object as UnityEvents that pass the component
 * itself, so a listener such as MapUI can tell which entry fired and use its position.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SelectEvent : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{
    public UnityEvent<SelectEvent> OnSelectEvent;
    public UnityEvent<SelectEvent> OnMouseOver;

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnMouseOver?.Invoke(this);
    }

    public void OnSelect(BaseEventData eventData)
    {
        OnSelectEvent?.Invoke(this);
        Debug.Log("OnSelect " + name);
    }
}
