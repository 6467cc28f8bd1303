/*
 * Lets the object be dragged while keeping the grab point fixed: DragBegin records the offset from
 * pointer to object, and each drag event places the object at the pointer plus that offset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragFollow : MonoBehaviour
{
    private Vector3 offset;

    private void Start()
    {
        MyEventTrigger.Get(this.transform).BtnDrag = DragThis;
        MyEventTrigger.Get(this.transform).BtnDragBegin = DragBegin;
    }

    private void DragBegin(GameObject obj, PointerEventData eventData)
    {
        offset = this.transform.position - (Vector3)eventData.position;
    }
    private void DragThis(GameObject obj, PointerEventData eventData)
    {
        this.transform.position = (Vector3)eventData.position + offset;
    }
}
