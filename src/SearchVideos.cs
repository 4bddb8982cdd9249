/*
 * Filters the database's videos by the text typed into a field and hands the matches to a tile
 * spawner, stopping any fill that spawner is still running before starting the new one.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SearchVideos : MonoBehaviour
{
    public VideoDatabase videoDatabase;
    public SpawnVideoTiles spawnVideo;
    public string videoSearchTerms;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// A video matches when its name contains the text, ignoring case. It also matches when the
    /// text is exactly "4K", "1080p" or "720p" and the video's measured height is 2160, 1080 or
    /// 720. For example, "1080p" keeps a 1080-high video whose name lacks that word. An empty field
    /// is contained in every name, so it keeps every video.
    /// </summary>
    public void SetSearchTerms(TMP_InputField inputField)
    {
        videoSearchTerms = inputField.text;

        List<Video> videoList = videoDatabase.videos;
        List<Video> temp = new List<Video>();

        foreach (Video video in videoList)
        {
            if (video.videoName.ToLower().Contains(videoSearchTerms.ToLower()))
            {
                temp.Add(video);
                continue;
            }

            if (video.videoHeight == ConvertToResolution(videoSearchTerms))
            {
                temp.Add(video);
                continue;
            }
        }

        // Stops the earlier fill so that two coroutines don't keep adding tiles under the same
        // parent.
        if (spawnVideo.activeCoroutines.Count > 0)
        {
            spawnVideo.DeactivateCoroutines();
        }

        spawnVideo.activeCoroutines.Add(spawnVideo.StartCoroutine(spawnVideo.SpawnVideos(temp, true)));
    }

    /// <summary>
    /// The comparison is exact and case-sensitive, so "4k" returns -1.
    /// </summary>
    public float ConvertToResolution(string searchTerm)
    {
        if (searchTerm == "4K")
        {
            return 2160;
        }

        if (searchTerm == "1080p")
        {
            return 1080;
        }

        if (searchTerm == "720p")
        {
            return 720;
        }

        return -1;
    }

    public void SearchVideosForTerms()
    {

    }
}
