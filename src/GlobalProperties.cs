using UnityEngine;

/// <summary>
/// Keeps the windowed size across toggles so the exit from fullscreen can restore it.
/// </summary>
public class GlobalProperties : MonoBehaviour
{
    /// <summary>
    /// When false, ToggleFullscreen only animates and leaves the screen mode and resolution
    /// untouched.
    /// </summary>
    public bool borderlessFullscreen = true;
    public int windowWidth;
    public int windowHeight;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetWindowedResolution(int width, int height)
    {
        windowWidth = width;
        windowHeight = height;
    }

    public Vector2 GetWindowedResolution()
    {
        return new Vector2(windowWidth, windowHeight);
    }

    public void ToggleBorderless()
    {
        borderlessFullscreen = !borderlessFullscreen;
    }
}
