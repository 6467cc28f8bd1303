/*
 * Forwards EventSystem pointer callbacks to six assignable delegates, so other scripts hook drags
 * and presses by assigning to the fields of the single MyEventTrigger that Get finds or adds.
 * Handlers are assigned rather than combined, so a later assignment replaces an earlier one. The
 * overrides don't call the base EventTrigger methods, so entries configured on the EventTrigger
 * itself for these events do not run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyEventTrigger : EventTrigger
{
    /// <summary>
    /// Click and Up handlers receive only the GameObject; the others also receive the
    /// PointerEventData.
    /// </summary>
    public System.Action<GameObject> BtnClick;
    public System.Action<GameObject, PointerEventData> BtnDown;
    public System.Action<GameObject, PointerEventData> BtnDrag;
    public System.Action<GameObject> BtnUp;
    public System.Action<GameObject, PointerEventData> BtnDragEnd;
    public System.Action<GameObject, PointerEventData> BtnDragBegin;
    public static MyEventTrigger Get(GameObject obj)
    {
        // Null input logs an error and returns null instead of adding a component.
        if (obj == null)
        {
            Debug.LogError("空");
            return null;
        }

        MyEventTrigger listener = obj.GetComponent<MyEventTrigger>();

        // Reusing an existing component keeps one trigger per object, so handlers set by different
        // scripts on the same object share it.
        if (listener == null)
        {
            listener = obj.AddComponent<MyEventTrigger>();
        }
        return listener;
    }

    public static MyEventTrigger Get(Transform obj)
    {
        if (obj == null)
        {
            Debug.LogError("空");
            return null;
        }

        MyEventTrigger listener = obj.GetComponent<MyEventTrigger>();

        if (listener == null)
        {
            listener = obj.gameObject.AddComponent<MyEventTrigger>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (BtnClick != null)
        {
            BtnClick(gameObject);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (BtnDown != null)
        {
            BtnDown(gameObject, eventData);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (BtnDragBegin != null)
        {
            BtnDragBegin(gameObject, eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (BtnDrag != null)
        {
            BtnDrag(gameObject, eventData);
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (BtnDragEnd != null)
        {
            BtnDragEnd(gameObject, eventData);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (BtnUp != null)
        {
            BtnUp(gameObject);
        }
    }
}
