/*
 * Switches the video view between a small state and a fullscreen state, using the parent
 * Animator's ReduceScale bool as the state. A pointer down on this object flips the state. The
 * EscFullscreen axis returns to the small state only after AnimationCallback has set
 * reachedFullscreen. When GlobalProperties.borderlessFullscreen is set, the window changes as
 * well: the windowed size is saved in GlobalProperties before going fullscreen and restored on the
 * way back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Video;

public class Fullscreen : MonoBehaviour
{
    public int windowedHeight = 1440;
    public int windowedWidth = 2560;

    private GlobalProperties globalProperties;
    private Animator animator;
    public VideoControls videoControls;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponentInParent<Animator>();
        globalProperties = GameObject.FindGameObjectWithTag("GlobalProperties").GetComponent<GlobalProperties>();
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
        pointerDownEntry.eventID = EventTriggerType.PointerDown;
        pointerDownEntry.callback.AddListener((data) => OnPointerDownDelegate((PointerEventData)data));
        trigger.triggers.Add(pointerDownEntry);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        ToggleFullscreen(animator.GetBool("ReduceScale"));
    }

    // Update is called once per frame
    void Update()
    {
        GetInput();
    }

    /// <summary>
    /// isSmall is the current ReduceScale value, so true means the view is heading to fullscreen
    /// and false means it is returning to small.
    /// </summary>
    private void ToggleFullscreen(bool isSmall)
    {
        //check if small
        if(isSmall)
        {
            // reachedFullscreen is cleared on both paths, so Escape works only after the animation
            // calls back again.
            videoControls.reachedFullscreen = false;
            animator.SetBool("ReduceScale", false);

            // The size is saved before the switch so the else branch can restore it. For example,
            // a 1280x720 window is stored here and set again on return.
            windowedHeight = Screen.height;
            windowedWidth = Screen.width;

            globalProperties.SetWindowedResolution(windowedWidth, windowedHeight);

            Debug.Log(Screen.currentResolution);
            Debug.Log(windowedWidth.ToString() + " x " + windowedHeight.ToString());

            if (globalProperties.borderlessFullscreen)
            {
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
        }
        else
        {
            videoControls.reachedFullscreen = false;
            animator.SetBool("ReduceScale", true);
            if (globalProperties.borderlessFullscreen)
            {
                Vector2 resolution = globalProperties.GetWindowedResolution();
                Screen.SetResolution((int)resolution.x, (int)resolution.y, false);
                Screen.fullScreen = false;
            }
        }
    }

    public void GetInput()
    {
        // Escape is ignored during the grow animation because reachedFullscreen is still false
        // until the animation reports it.
        if (Input.GetAxis("EscFullscreen") > 0f && !animator.GetBool("ReduceScale") && videoControls.reachedFullscreen)
        {
            // ReduceScale is false at this point, so this call takes the branch that shrinks the
            // view back to small.
            ToggleFullscreen(animator.GetBool("ReduceScale"));
            videoControls.reachedFullscreen = false;
        }
    }
}
