/*
 * Makes the object chase the pointer during a drag instead of jumping to it. Drag events only
 * update the target pos, and Update steps toward it each frame at a speed scaled by
 * Database.instance.NoLevel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragFollow1 : MonoBehaviour
{
    private Vector3 offset;
    public float moveSpeed;

    public bool isDrag;
    public Vector3 pos;
    private void Start()
    {
        MyEventTrigger.Get(this.transform).BtnDrag = DragThis;
        MyEventTrigger.Get(this.transform).BtnDragBegin = DragBegin;
        MyEventTrigger.Get(this.transform).BtnDragEnd = DragEnd;
    }

    private void DragEnd(GameObject obj, PointerEventData eventData)
    {
        isDrag = false;
    }

    private void DragBegin(GameObject obj, PointerEventData eventData)
    {
        isDrag = true;
        pos = eventData.position;
        offset = this.transform.position - (Vector3)eventData.position;
    }
    private void DragThis(GameObject obj, PointerEventData eventData)
    {
        if (Time.timeScale != 0)
        {
            pos = eventData.position;
        }
    }

    private void Update()
    {
        // Within 30 units no step is taken, so the object settles near the pointer instead of
        // stepping past it each frame.
        if (isDrag && Vector3.Distance(pos, transform.position) > 30)
        {
            // Example: moveSpeed 200 and NoLevel 5 give 200 × (1 + 5/5) = 400 units per second
            // toward pos.
            transform.position += (pos - transform.position).normalized * Time.deltaTime * moveSpeed * (1f + Database.instance.NoLevel / 5f);
        }
    }
}
