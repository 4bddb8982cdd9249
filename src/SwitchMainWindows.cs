using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SwitchMainWindows : MonoBehaviour
{
    public List<GameObject> mainWindows = new List<GameObject>();
    public int currentWindow = 1;
    public InteractWithWebsite interactWithWebsite;
    public bool refreshWindow;
    public bool interactWithSite;

    // Start is called before the first frame update
    void Start()
    {
        interactWithSite = false;
        // Starts on window 1, so mainWindows needs at least two entries.
        SwitchWindow(1);
    }

    // Update is called once per frame
    void Update()
    {
        // Set from outside to rebuild the current window once on the next frame; the flag clears
        // itself.
        if (refreshWindow)
        {
            interactWithSite = false;
            SwitchWindow(currentWindow);
            this.refreshWindow = false;
        }
    }

    /// <summary>
    /// Shows only the chosen window and restarts tile fills for every spawner inside it; each
    /// fill runs on its spawner, so deactivating a spawner's object stops it.
    /// </summary>
    public void SwitchWindow(int windowIndex)
    {
        foreach(var window in mainWindows)
        {
            window.SetActive(false);
        }

        mainWindows[windowIndex].SetActive(true);
        currentWindow = windowIndex;
        // Site check runs only after InteractWithSite set the flag; a refresh clears it first.
        if (interactWithSite)
        {
            interactWithWebsite.CheckWebsiteForUpdates();
        }
        List<SpawnVideoTiles> spawnComponents = mainWindows[windowIndex].GetComponentsInChildren<SpawnVideoTiles>().ToList();

        foreach(var component in spawnComponents)
        {
            if (component.activeCoroutines.Count > 0)
            {
                component.DeactivateCoroutines();
            }

            component.activeCoroutines.Add(component.StartCoroutine(component.SpawnVideos(component.videoDatabase.videos, true)));
        }
    }

    public void InteractWithSite()
    {
        this.interactWithSite = true;
    }
}
