/*
 * Shows or hides the video overlay controls and the cursor each frame, based on hover state and
 * the ReduceScale bool of videoScalerAnimator. Pointer enter and exit events on this object set
 * mouseOver. While the video is small, scaledButtons appear on hover and objectsToBeHidden stay
 * off. While it is large, a 1.5 second stillness countdown hides the cursor and objectsToBeHidden,
 * and moving the mouse over the object shows them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseOverShowHide : MonoBehaviour
{
    public GameObject scaledButtons;
    public List<GameObject> objectsToBeHidden = new List<GameObject>();
    public Vector3 prevMousePosition;
    public bool mouseOver = false;
    public bool mouseHidden = false;
    public float hideMouseCountDown = 1.5f;
    public Animator videoScalerAnimator;
    public bool videoIsSmall;

    // Start is called before the first frame update
    void Start()
    {
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry pointerEnterEntry = new EventTrigger.Entry();
        pointerEnterEntry.eventID = EventTriggerType.PointerEnter;
        pointerEnterEntry.callback.AddListener((data) => OnPointerEnterDelegate((PointerEventData)data));
        trigger.triggers.Add(pointerEnterEntry);

        EventTrigger.Entry pointerExitEntry = new EventTrigger.Entry();
        pointerExitEntry.eventID = EventTriggerType.PointerExit;
        pointerExitEntry.callback.AddListener((data) => OnPointerExitDelegate((PointerEventData)data));
        trigger.triggers.Add(pointerExitEntry);
    }

    public void OnPointerEnterDelegate(PointerEventData data)
    {
        mouseOver = true;
    }

    public void OnPointerExitDelegate(PointerEventData data)
    {
        mouseOver = false;
    }

    // Update is called once per frame
    void Update()
    {
        // videoIsSmall is read first because every later check in the frame depends on it.
        CheckIfVideoIsSmall();
        
        CheckIfScaledButtonsShouldBeVisible();

        if (!videoIsSmall)
        {
            CheckIfMouseIsStill();

            CheckMouseHiddenCountdown();

            CheckIfMouseShouldBeHidden();
        }
        
        // The position is stored last, so on the next frame the stillness check compares against
        // this frame's position.
        prevMousePosition = Input.mousePosition;
    }

    private void CheckIfVideoIsSmall()
    {
        videoIsSmall = videoScalerAnimator.GetBool("ReduceScale");
    }

    private void CheckIfScaledButtonsShouldBeVisible()
    {
        if (videoIsSmall)
        {
            if(mouseOver)
            {
                // Nothing here turns scaledButtons off when the pointer leaves; they stay on until
                // the video becomes large.
                scaledButtons.SetActive(true);
            }

            foreach (GameObject g in objectsToBeHidden)
                g.SetActive(false);
        }
        else
        {
            scaledButtons.SetActive(false);
        }
    }

    private void CheckIfMouseIsStill()
    {
        // Counts down only while the mouse is still, over the object and not yet hidden. At 60
        // fps, about 90 still frames bring 1.5 down to zero.
        if (Input.mousePosition == prevMousePosition && mouseOver && !mouseHidden)
        {
            hideMouseCountDown -= Time.deltaTime;
        }
        else if (Input.mousePosition != prevMousePosition && mouseOver && mouseHidden)
        {
            mouseHidden = false;
        }
        else
        {
            // Every other case, such as a move while visible, leaving the object, or staying still
            // while hidden, restarts the countdown at 1.5.
            hideMouseCountDown = 1.5f;
        }
    }

    private void CheckMouseHiddenCountdown()
    {
        if (hideMouseCountDown <= 0)
        {
            mouseHidden = true;
            // Resetting here means the next hide needs a full 1.5 seconds of stillness after the
            // cursor reappears.
            hideMouseCountDown = 1.5f;
        }
    }

    private void CheckIfMouseShouldBeHidden()
    {
        if (mouseHidden)
        {
            Cursor.visible = false;

            foreach (GameObject g in objectsToBeHidden)
                g.SetActive(false);
        }
        else
        {
            // This runs on every large-video frame while visible, so objectsToBeHidden are
            // switched back on each frame.
            Cursor.visible = true;

            foreach (GameObject g in objectsToBeHidden)
                g.SetActive(true);
        }
    }
}
