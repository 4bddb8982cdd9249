using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class PlayVideo : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public List<GameObject> videoPlayerComponentsToActivate = new List<GameObject>();

    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayVideoFile(string fileName, bool isURL)
    {
        string filePath;
        //if isURL is false then add the file thingy
        if (!isURL)
        {
            filePath = ("file://" + fileName);
        }
        else
        {
            filePath = fileName;
        }
        videoPlayer.url = filePath;
        // Only prepares the clip; playback is left to whatever handles the player after this.
        videoPlayer.Prepare();
        foreach(GameObject gameObject in videoPlayerComponentsToActivate)
        {
            gameObject.SetActive(true);
        }
    }
}
