/*
 * Builds the in-memory video catalog from the files under a folder tree. Start, and later
 * UpdateDatabase, gather every file: paths containing ".mp4" or ".mkv" become videos and those
 * containing ".jpg" or ".png" become thumbnails. Each video is paired with the thumbnail whose
 * name holds the most of its space-separated words. A temporary VideoPlayer then prepares each
 * video in turn to fill in its length and height, updating tiles that were already spawned. Start
 * also turns navigator list names into required tags. The low and high resolution lists can be
 * saved to and loaded from a JSON file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoDatabase : MonoBehaviour
{
    public string databaseFolderPath;
    public List<FileToBeSorted> videoFilesToBeSorted = new List<FileToBeSorted>();
    public List<FileToBeSorted> thumbnailFilesToBeSorted = new List<FileToBeSorted>();

    public List<Video> featuredVideos = new List<Video>();
    public List<Video> videos = new List<Video>();
    /// <summary>
    /// These two lists are filled only by ReadInDatabaseFile and saved by WriteDatabaseToFile. The
    /// folder scan leaves them unchanged.
    /// </summary>
    public List<Video> lowResVideos = new List<Video>();
    public List<Video> highResVideos = new List<Video>();

    public List<VideoNav> videoNavs = new List<VideoNav>();

    public List<GameObject> videoPlayerComponents = new List<GameObject>();
    /// <summary>
    /// Temporary component added before each length pass and destroyed when the pass ends.
    /// </summary>
    private VideoPlayer player;
    public VideoPlayer videoPlayer;

    public string databaseFilePath;
    public bool writeDatabase;

    public SwitchMainWindows switchMainWindows;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // Without the folder nothing is scanned, the lists keep their assigned contents and no
        // lengths are measured.
        if (!Directory.Exists(databaseFolderPath))
        {
            return;
        }

        GetAllFileNamesInDatabaseFolder();

        SortFilesIntoVideos();

        SetVideoListTags();

        player = gameObject.AddComponent<VideoPlayer>();
        SetVideoLengths(featuredVideos);
        // Lengths arrive over later frames, one prepared video at a time. Tiles spawned earlier
        // show no length until their video is reached.
        StartCoroutine(SetVideoLengths(videos));

        
    }

    // Update is called once per frame
    void Update()
    {
        // Setting the flag saves the file once, on the next Update, and then clears the flag.
        if (writeDatabase)
        {
            WriteDatabaseToFile(lowResVideos, highResVideos);

            writeDatabase = false;
        }
    }

    public void WriteDatabaseToFile(List<Video> listOfLowResVideosToWrite, List<Video> listOfHighResVideosToWrite)
    {
        string jsonString = JsonUtility.ToJson(new VideoListToBeWritten(listOfLowResVideosToWrite, listOfHighResVideosToWrite));

        File.WriteAllText(databaseFilePath, jsonString);
    }

    public void ReadInDatabaseFile()
    {
        // A missing or unreadable file throws here, before any list is cleared.
        VideoListToBeWritten temp = JsonUtility.FromJson<VideoListToBeWritten>(File.ReadAllText(databaseFilePath));
        lowResVideos.Clear();
        highResVideos.Clear();
        videos.Clear();

        // The lists are replaced by the deserialized ones. videos is rebuilt from both lists and
        // sorted newest first by parsed date. The folder scan's results are discarded.
        lowResVideos = temp.lowResVideos;
        highResVideos = temp.highResVideos;
        videos.AddRange(lowResVideos);
        videos.AddRange(highResVideos);
        videos = videos.OrderByDescending(e => e.DateTimeConversion()).ToList();
    }

    public void UpdateDatabase()
    {
        if (!Directory.Exists(databaseFolderPath))
        {
            return;
        }

        // SetVideoListTags is not repeated here. It appends, so a second call would add each list
        // name's words again.
        GetAllFileNamesInDatabaseFolder();

        SortFilesIntoVideos();

        // A new player is added because each length pass destroys its player when it finishes.
        player = gameObject.AddComponent<VideoPlayer>();
        StartCoroutine(SetVideoLengths(videos));
    }

    private void GetAllFileNamesInDatabaseFolder()
    {
        // Clearing the catalog as well makes a rescan replace the entries rather than add to them.
        videoFilesToBeSorted.Clear();
        thumbnailFilesToBeSorted.Clear();
        featuredVideos.Clear();
        videos.Clear();

        DirectoryInfo directory = new DirectoryInfo(databaseFolderPath);

        List<DirectoryInfo> allDirectories = new List<DirectoryInfo>();
        allDirectories.Add(directory);
        allDirectories.AddRange(directory.GetDirectories().ToList());
        // Breadth-first walk. The queue starts with the top-level subfolders. Each step appends
        // the front folder's children to both the result and the queue, then removes that folder.
        // The result ends up holding the root and each nested folder once.
        List<DirectoryInfo> checkEveryDirectory = directory.GetDirectories().ToList();

        while (checkEveryDirectory.Count > 0)
        {
            allDirectories.AddRange(checkEveryDirectory[0].GetDirectories());
            checkEveryDirectory.AddRange(checkEveryDirectory[0].GetDirectories());
            checkEveryDirectory.RemoveAt(0);
        }

        foreach (DirectoryInfo currentDirectory in allDirectories)
        {
            foreach (FileInfo file in currentDirectory.GetFiles("*.*"))
            {
                // Drops the last four characters as the extension, which fits ".mp4" but not
                // longer extensions such as ".jpeg"; a shorter name leaves an empty one.
                string fileName = file.Name.Substring(0, Math.Max(file.Name.Length - 4, 0));
                string filePath = file.FullName;
                // Creation time is formatted in the current culture's default format.
                // DateTimeConversion and SetCreationDateFromDatabase parse it back with "G" in the
                // same culture.
                string dateTime = file.CreationTime.ToString();
                // Words are split on single spaces. Two spaces in a row give an empty word, which
                // is contained in every thumbnail name and so adds a point to every thumbnail.
                List<string> seperatedTerms = fileName.Split(' ').ToList();

                FileToBeSorted fileToBeSorted = new FileToBeSorted();
                fileToBeSorted.fileName = fileName;
                fileToBeSorted.filePath = filePath;
                fileToBeSorted.dateTime = dateTime;
                fileToBeSorted.searchTerms = seperatedTerms;

                // These tests look at the whole path text, not only the extension. The two checks
                // are independent.
                if (file.ToString().Contains(".mp4") || file.ToString().Contains(".mkv"))
                {
                    videoFilesToBeSorted.Add(fileToBeSorted);
                }

                if (file.ToString().Contains(".jpg") || file.ToString().Contains(".png"))
                {
                    thumbnailFilesToBeSorted.Add(fileToBeSorted);
                }
            }
        }
    }

    /// <summary>
    /// Scores every thumbnail by how many of the video's words appear in its name, ignoring case,
    /// and takes the highest. Example: for the video "Cat Trip 2020", the thumbnail "cat trip"
    /// scores 2 and "dog" scores 0. OrderByDescending is stable, so on a tie the earliest thumbnail
    /// in scan order wins. A video with no matching words still gets the first thumbnail. The
    /// scores sit on the shared thumbnail objects and are overwritten for each video.
    /// </summary>
    private void SortFilesIntoVideos()
    {
        foreach(var video in videoFilesToBeSorted)
        {
            foreach(var thumbnail in thumbnailFilesToBeSorted)
            {
                int matchLikelyhood = 0;
                foreach(var term in video.searchTerms)
                {
                    if (thumbnail.fileName.ToLower().Contains(term.ToLower()))
                    {
                        matchLikelyhood++;
                    }
                }
                thumbnail.matchLikelyhood = matchLikelyhood;
            }

            Video temp = new Video();
            temp.videoName = video.fileName;
            temp.videoPath = video.filePath;
            temp.sepTags = video.searchTerms;
            if (thumbnailFilesToBeSorted.Count > 0)
            {
                // With no thumbnails at all, thumbnailName keeps its default.
                temp.thumbnailName = thumbnailFilesToBeSorted.OrderByDescending(e => e.matchLikelyhood).ToList()[0].filePath;
            }
            temp.YearMonthDayHourMinute = video.dateTime;
            videos.Add(temp);
        }
    }
    /// <summary>
    /// Sets the creation, write and access times of each scanned video to its recorded date. The
    /// text must parse with "G" in the current culture, or ParseExact throws a FormatException.
    /// </summary>
    public void SetCreationDateFromDatabase()
    {
        foreach(var video in videoFilesToBeSorted)
        {
            if (File.Exists(video.filePath))
            {
                var file = video.filePath;
                var date = DateTime.ParseExact(video.dateTime, "G", null);
                File.SetCreationTime(file, date);
                File.SetLastWriteTime(file, date);
                File.SetLastAccessTime(file, date);
            }
        }
    }

    public void GenerateTagList()
    {
        foreach(var video in videos)
        {
        }
    }

    /// <summary>
    /// Handles one video at a time. It points the shared player at the file URL, prepares it and
    /// waits until it is prepared, then reads the frame count, frame rate and height. A video that
    /// never finishes preparing holds the coroutine at this wait. Example: 1800 frames at 30 fps is
    /// 60 s, which formats as "1:00".
    /// </summary>
    public IEnumerator SetVideoLengths(List<Video> videoList)
    {
        foreach (var video in videoList)
        {
            player.url = "file://" + video.videoPath;
            player.Prepare();
            yield return new WaitUntil(() => player.isPrepared);
            video.videoLength = convertToTimerFormat(ConvertFrameToSeconds(player.frameRate, player.frameCount));
            video.videoHeight = player.height;

            foreach(var item in video.spawnedTiles)
            {
                // A destroyed tile compares as false, so tiles removed by a respawn are skipped.
                if (item)
                {
                    item.GetComponent<VideoLocation>().videoLength.text = convertToTimerFormat(ConvertFrameToSeconds(player.frameRate, player.frameCount));
                }
            }
        }
        // UpdateDatabase adds a new player for the next pass.
        Destroy(player);
    }

    public float ConvertFrameToSeconds(float frameRate, float totalFrames)
    {
        return totalFrames / frameRate;
    }

    /// <summary>
    /// Same formatting as in VideoControls. For example, 3725 s gives "01:02:05".
    /// </summary>
    public string convertToTimerFormat(float timePassedInSeconds)
    {
        float hours = ConvertToTimeDenomination(timePassedInSeconds, 3600, 0, 0);
        float minutes = ConvertToTimeDenomination(timePassedInSeconds, 60, hours, 60);
        float seconds = ConvertToTimeDenomination(timePassedInSeconds, 1, minutes + hours * 60, 60);

        string hourText = NeedAZeroInFront(hours, true, false, true, false);
        string minuteText = NeedAZeroInFront(minutes, false, true, true, IsHourGreaterThanZero(hours));
        string secondText = NeedAZeroInFront(seconds, false, false, false, false);

        return hourText + minuteText + secondText;
    }

    bool IsHourGreaterThanZero(float hour)
    {
        if (hour > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public float ConvertToTimeDenomination(float timeInSeconds, float secondsInUnit, float denominationAbove, float unitsInDenominationAbove)
    {
        float unitInDenomination = Mathf.Floor(timeInSeconds / secondsInUnit - denominationAbove * unitsInDenominationAbove);

        return unitInDenomination;
    }

    public string NeedAZeroInFront(float time, bool isHour, bool isMinute, bool colonAfter, bool minuteIsHourGreaterThanZero)
    {
        string newText;
        if (time > 9)
        {
            newText = time.ToString();
        }
        else
        {
            if (time > 0 && time < 10 && !isMinute)
            {
                newText = "0" + time.ToString();
            }
            else if (time > 0 && time < 10 && isMinute && !minuteIsHourGreaterThanZero)
            {
                newText = time.ToString();
            }
            else if (time > 0 && time < 10 && isMinute && minuteIsHourGreaterThanZero)
            {
                newText = "0" + time.ToString();
            }
            else if (isMinute)
            {
                newText = "0";
            }
            else
            {
                if (!isMinute && !isHour)
                {
                    newText = "00";
                }
                else
                {
                    newText = "";
                }
            }
        }

        if (isMinute && time == 0 && minuteIsHourGreaterThanZero)
        {
            newText += "0";
        }

        if (colonAfter && !isHour)
        {
            newText += ":";
        }
        else if (colonAfter && isHour && time > 0)
        {
            newText += ":";
        }

        return newText;
    }

    /// <summary>
    /// Appends each list name's space-separated words to its required tags. For example, "Cat
    /// Videos" adds "Cat" and "Videos", so only names containing both words pass the must-contain
    /// test in SpawnVideoTiles.
    /// </summary>
    public void SetVideoListTags()
    {
        foreach (var nav in videoNavs)
        {
            foreach (var videoList in nav.videoLists)
            {
                videoList.mustContainAllTags.AddRange(videoList.videoListName.Split(' ').ToList());
            }
        }
    }
}

/// <summary>
/// Wrapper object for JsonUtility, which serializes an object's fields rather than a bare list. The
/// constructor stores the lists passed in, not copies.
/// </summary>
[System.Serializable]
public class VideoListToBeWritten
{
    public List<Video> lowResVideos = new List<Video>();
    public List<Video> highResVideos = new List<Video>();

    public VideoListToBeWritten(List<Video> lowResList, List<Video> highResList)
    {
        lowResVideos = lowResList;
        highResVideos = highResList;
    }
}

[System.Serializable]
public class Video
{
    public string videoName;
    public string videoPath;
    public string videoSitePagePath;
    public string thumbnailName;
    /// <summary>
    /// Date text that DateTimeConversion parses with "G" in the current culture.
    /// </summary>
    public string YearMonthDayHourMinute;
    public string videoLength;
    /// <summary>
    /// Stays 0 until the length pass prepares the file.
    /// </summary>
    public float videoHeight;
    /// <summary>
    /// Every tile spawned for this video is added here, including ones later destroyed.
    /// </summary>
    public List<GameObject> spawnedTiles = new List<GameObject>();
    public List<string> sepTags = new List<string>();
    public string tags;
    public bool isURL;

    public DateTime DateTimeConversion()
    {
        DateTime date = DateTime.ParseExact(YearMonthDayHourMinute, "G", null);

        return date;
    }

    public List<string> SeperateTags()
    {
        return tags.Split(';').ToList();
    }
}

[System.Serializable]
public class FileToBeSorted
{
    public string fileName;
    public string filePath;
    public string dateTime;
    public List<string> searchTerms = new List<string>();
    /// <summary>
    /// Scratch score for the video currently being paired, overwritten for each video.
    /// </summary>
    public int matchLikelyhood;
}

[System.Serializable]
public class VideoNav
{
    public string navigatorName;
    public Sprite navigatorImage;
    public Sprite navigatorHeaterImage;
    public List<VideoList> videoLists = new List<VideoList>();
}
[System.Serializable]
public class VideoList
{
    /// <summary>
    /// The words of this name become required tags when Start runs.
    /// </summary>
    public string videoListName;
    public List<string> mustContainAllTags = new List<string>();
    public List<string> canContainTags = new List<string>();
    public List<string> excludeWithTags = new List<string>();
}
