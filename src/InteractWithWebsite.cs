using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class InteractWithWebsite : MonoBehaviour
{
    public VideoDatabase videoDatabase;
    public List<WebsiteVideo> websiteVideos = new List<WebsiteVideo>();

    public string df1080URL;
    public string df4KURL;
    public List<bool> finishedAssemblingVideos = new List<bool>();
    public int howManyURLsAreThere;

    public SwitchMainWindows mainWindows;
    // Start is called before the first frame update
    void Start()
    {
        // Every list is emptied first; the downloads below and the database file refill them.
        websiteVideos.Clear();
        videoDatabase.videos.Clear();
        videoDatabase.lowResVideos.Clear();
        videoDatabase.highResVideos.Clear();
        //there is not a databse file
        if (!File.Exists(videoDatabase.databaseFilePath))
        {
            // Must equal the number of fetches started, because the merge waits until that many
            // completions have been recorded.
            howManyURLsAreThere = 2;
            GetInfoFromWebsite(df1080URL, 0, -1);
            GetInfoFromWebsite(df4KURL, 1, -1);
        }
        //there is a database file
        else
        {
            howManyURLsAreThere = 2;
            videoDatabase.ReadInDatabaseFile();
            // Update mode counts only entries newer than the newest stored one, so the database
            // file has to be loaded first.
            UpdateDatabaseFromWebsite(df1080URL, 0);
            UpdateDatabaseFromWebsite(df4KURL, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CheckWebsiteForUpdates()
    {
        howManyURLsAreThere = 2;
        videoDatabase.ReadInDatabaseFile();
        UpdateDatabaseFromWebsite(df1080URL, 0);
        UpdateDatabaseFromWebsite(df4KURL, 1);
    }

    public void UpdateDatabaseFromWebsite(string webpageurl, int listIndex)
    {
        UnityWebRequest uwr = new UnityWebRequest(webpageurl, "GET");
        uwr.downloadHandler = new DownloadHandlerBuffer();

        uwr.SendWebRequest().completed += (AsyncOperation pOperation) =>
        {
            // Each raw page is cached under its list index: 0 is 1080p, 1 is 4K.
            File.WriteAllText(Application.streamingAssetsPath + "/dfsite" + listIndex.ToString() + ".html", uwr.downloadHandler.text);
            string website = uwr.downloadHandler.text;

            int HowManyVideosToAdd = CountVideosToAdd(website, listIndex);

            // Parsing runs on a worker thread, and the Unity objects it reaches are touched off
            // the main thread.
            Thread t2 = new Thread(() => CreateVideosFromWebsite(website, webpageurl, listIndex, HowManyVideosToAdd));

            t2.Start();
            uwr.Dispose();

        };
    }

    /// <summary>
    /// Counts the "title" occurrences that come before the newest stored entry's page path, which
    /// gives the number of newer entries on the page. For example, three titles before it gives 3.
    /// Without it on the page, -1 is returned.
    /// </summary>
    public int CountVideosToAdd(string website, int listIndex)
    {
        string videoSitePagePath;
        if (listIndex == 0)
        {
            // An empty list has no newest entry, which leaves the path unset.
            videoSitePagePath = videoDatabase.lowResVideos.Count > 0 ? videoDatabase.lowResVideos[0].videoSitePagePath : null;
        }
        else
        {
            videoSitePagePath = videoDatabase.highResVideos.Count > 0 ? videoDatabase.highResVideos[0].videoSitePagePath : null;
        }

        // With no newest entry on the page (it dropped off, or the request failed), every entry is
        // new, so -1 has the whole page parsed as on a first run.
        int vspIndex = videoSitePagePath == null ? -1 : website.IndexOf(videoSitePagePath);
        if (vspIndex == -1)
        {
            return -1;
        }
        int HowManyVideosToAdd = Regex.Matches(website.Substring(0, vspIndex), "\"title\"").Count;
        return HowManyVideosToAdd;
    }

    public void GetInfoFromWebsitePage()
    {
        // create the web request and download handler
        UnityWebRequest uwr = new UnityWebRequest("https://www.digitalfoundry.net/browse/1080p", "GET");

        uwr.downloadHandler = new DownloadHandlerBuffer();

        uwr.SendWebRequest().completed += (AsyncOperation pOperation) =>
        {
            File.WriteAllText(Application.streamingAssetsPath + "/dfsite1080.html", uwr.downloadHandler.text);
            uwr.Dispose();
        };
    }

    public void GetInfoFromWebsite(string webpageurl, int listIndex, int howManyToAdd)
    {
        // create the web request and download handler
        UnityWebRequest uwr = new UnityWebRequest(webpageurl, "GET");
        uwr.downloadHandler = new DownloadHandlerBuffer();

        uwr.SendWebRequest().completed += (AsyncOperation pOperation) =>
        {
            File.WriteAllText(Application.streamingAssetsPath + "/dfsite" + listIndex.ToString() + ".html", uwr.downloadHandler.text);
            string website = uwr.downloadHandler.text;
            Thread t2 = new Thread(() => CreateVideosFromWebsite(website, webpageurl, listIndex, -1));

            t2.Start();
            uwr.Dispose();

        };
    }

    /// <summary>
    /// howManyToAdd of -1 means parse every title except the last match.
    /// </summary>
    void CreateVideosFromWebsite(string website, string dfURL, int listIndex, int howManyToAdd)
    {
        // Only the first page of a round empties the list, so the other page's entries stay.
        lock (finishedAssemblingVideos)
        {
            if (finishedAssemblingVideos.Count == 0)
            {
                websiteVideos.Clear();
            }
        }
        List<WebsiteVideo> websiteVideosList = new List<WebsiteVideo>();
        List<Video> videos = new List<Video>();

        int howManyVideosAreThere = Regex.Matches(website, "\"title\"").Count;
        int currentIndex = 0;

        if (howManyToAdd == -1)
        {
            howManyToAdd = howManyVideosAreThere - 1;
        }

        // Each loop step searches forward from the previous title, so the matches are visited in
        // page order.
        for (int i = 0; i < howManyToAdd; i++)
        {
            int titleIndex = website.IndexOf("\"title\"", currentIndex + 7);

            
            int addVal = 0;
            // The 4K page skips its first two matches, taking i from 2 upward; the 1080p page
            // skips none.
            if(listIndex == 1)
            {
                addVal = 2;
            }
            
            if(i > -1 + addVal && i < howManyToAdd)
            { 
                int direciveClose = website.IndexOf(">", titleIndex + 8);
                // The 17-character offset skips past the title key to the start of the link path,
                // which runs up to the closing '>'.
                string partialURL = website.Substring(titleIndex + 17, direciveClose - (titleIndex + 17));

                int findIndex = website.IndexOf(partialURL, 0);

                int imageIndex = website.IndexOf("background-image: url(/", findIndex);
                int endImageIndex = website.IndexOf("\"></a>", imageIndex);
                string imagePath = website.Substring(imageIndex + 23, endImageIndex - (imageIndex + 24));

                int titleEndIndex = website.IndexOf("</a>", direciveClose);
                string title = website.Substring(direciveClose + 1, titleEndIndex - (direciveClose + 1));

                WebsiteVideo websiteVideo = new WebsiteVideo();
                websiteVideo.videoPageURL = dfURL + "/" + partialURL;
                websiteVideo.videoImageURL = "https:/" + imagePath;
                websiteVideo.videoTitle = title;

                websiteVideosList.Add(websiteVideo);
                
                
                Video video = new Video();
                video.videoName = title;
                video.thumbnailName = "https:/" + imagePath;
                // Builds the date from fixed offsets in the path, so it assumes a "/YYYY/MM/DD" shape,
                // and writes it with ToString() so that DateTimeConversion's "G" parse reads it back.
                video.YearMonthDayHourMinute = new DateTime(int.Parse(partialURL.Substring(1, 4)), int.Parse(partialURL.Substring(6, 2)), int.Parse(partialURL.Substring(9, 2))).ToString();
                video.videoSitePagePath = partialURL;

                videos.Add(video);
            }

            currentIndex = titleIndex;
        }

        // Both pages' threads can get here together, so the lists and the count change under one
        // lock and the merge runs once, after both pages.
        lock (finishedAssemblingVideos)
        {
            websiteVideos.AddRange(websiteVideosList);
            // One flag is recorded per finished page; the merge below runs only when every page has
            // reported.
            finishedAssemblingVideos.Add(true);

            if (listIndex == 0)
            {
                videoDatabase.lowResVideos.AddRange(videos);
                // Kept newest first, which CountVideosToAdd depends on when it reads index 0 as the
                // latest entry.
                videoDatabase.lowResVideos = videoDatabase.lowResVideos.OrderByDescending(e => e.DateTimeConversion()).ToList();
            }
            else
            {
                videoDatabase.highResVideos.AddRange(videos);
                videoDatabase.highResVideos = videoDatabase.highResVideos.OrderByDescending(e => e.DateTimeConversion()).ToList();
            }

            if (finishedAssemblingVideos.Count == howManyURLsAreThere)
            {
                // The combined list is rebuilt from both resolutions and sorted by date, then flagged
                // for writing and a UI refresh.
                videoDatabase.videos.Clear();
                videoDatabase.videos.AddRange(videoDatabase.highResVideos);
                videoDatabase.videos.AddRange(videoDatabase.lowResVideos);

                videoDatabase.videos = videoDatabase.videos.OrderByDescending(e => e.DateTimeConversion()).ToList();

                videoDatabase.writeDatabase = true;

                // The flags are reset so a later round of fetches can count from zero again.
                finishedAssemblingVideos.Clear();

                mainWindows.interactWithSite = false;
                mainWindows.refreshWindow = true;
            }
        }
    }
}

[Serializable]
public class WebsiteVideo
{
    public string videoPageURL;
    public string videoImageURL;
    public string videoTitle;

    /// <summary>
    /// These fields are private, so JsonUtility does not serialize them.
    /// </summary>
    string videoLength;
    string videoSize;
}
