using UnityEngine;

public class AnimationCallback : MonoBehaviour
{
    public VideoControls videoControls;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Invoked by an animation event when the fullscreen animation ends; this unlocks the Escape
    /// exit in Fullscreen.
    /// </summary>
    public void ReachedFullscreen()
    {
        videoControls.reachedFullscreen = true;
    }
}
