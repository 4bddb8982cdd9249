/*
 * Passes scroll and drag input from this object to the ScrollRects that contain it, so a child
 * that captures pointer events still lets its lists scroll. Scroll wheel input goes only to the
 * outermost enclosing ScrollRect, while the start of a drag goes to every enclosing one. Update
 * records the currently selected object in curSelectedObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectRedirect : MonoBehaviour
{
    public List<ScrollRect> scrollRects = new List<ScrollRect>();
    public GameObject curSelectedObject;

    // Start is called before the first frame update
    private void Start()
    {
        // GetComponentsInParent starts at this object and walks upward, so the nearest ScrollRect
        // comes first and the outermost comes last.
        scrollRects = GetComponentsInParent<ScrollRect>().ToList();

        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry scrollEntry = new EventTrigger.Entry();
        scrollEntry.eventID = EventTriggerType.Scroll;
        scrollEntry.callback.AddListener((data) => OnScrollDelegate((PointerEventData)data));
        trigger.triggers.Add(scrollEntry);

        EventTrigger.Entry initDragEntry = new EventTrigger.Entry();
        initDragEntry.eventID = EventTriggerType.InitializePotentialDrag;
        initDragEntry.callback.AddListener((data) => OnBeginDragDelegate((PointerEventData)data));
        trigger.triggers.Add(initDragEntry);
        
    }

    // Update is called once per frame
    void Update()
    {
        curSelectedObject = EventSystem.current.currentSelectedGameObject;
    }

    private void OnScrollDelegate(PointerEventData eventData)
    {
        // The list is fetched again on each scroll, so a change of parent is picked up. The drag
        // handler uses the list from Start.
        scrollRects = GetComponentsInParent<ScrollRect>().ToList();

        ScrollRect scrollRect = scrollRects[scrollRects.Count - 1];
        EventSystem.current.SetSelectedGameObject(scrollRect.gameObject);
        scrollRect.OnScroll(eventData);
    }

    private void OnBeginDragDelegate(PointerEventData eventData)
    {
        foreach (ScrollRect scrollRect in scrollRects)
        {
            // pointerDrag is overwritten on each pass, so after the loop it holds the last
            // (outermost) ScrollRect, and the EventSystem sends the following drag events there.
            eventData.pointerDrag = scrollRect.gameObject;
            EventSystem.current.SetSelectedGameObject(scrollRect.gameObject);
            scrollRect.OnInitializePotentialDrag(eventData);
            scrollRect.OnBeginDrag(eventData);
        }
    }
}
