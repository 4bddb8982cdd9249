/*
 * Fills a UI parent with video tiles through a coroutine. Start, and any outside caller, stop
 * every coroutine tracked in activeCoroutines before adding a new SpawnVideos run. Each run
 * destroys the previous tiles and filters the videos by the tag rules of the enclosing navigator
 * list, if there is one. It then sorts them newest first and instantiates tiles in batches,
 * waiting for the scroll view to reach its end between batches. Each tile is recorded both here
 * and on its Video, so length values measured later can reach it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpawnVideoTiles : MonoBehaviour
{
    public GameObject videoTilePool;
    public VideoDatabase videoDatabase;
    public GameObject videoTilePrefab;
    public Transform videoParent;
    public List<GameObject> spawnedVideoTiles = new List<GameObject>();
    public int numberOfActiveCoroutines;
    /// <summary>
    /// Callers add each started coroutine here and call DeactivateCoroutines before starting
    /// another. Update copies the count into numberOfActiveCoroutines.
    /// </summary>
    public List<Coroutine> activeCoroutines = new List<Coroutine>();

    void Awake()
    {

    }

    
    void OnEnable()
    {

    }

    void Start()
    {
        // Replaces any assigned database with the one found by tag. If no object carries the tag,
        // the chained GetComponent call fails.
        videoDatabase = GameObject.FindGameObjectWithTag("VideoDatabase").GetComponent<VideoDatabase>();
        if (activeCoroutines.Count > 0)
        {
            DeactivateCoroutines();
        }

        activeCoroutines.Add(StartCoroutine(SpawnVideos(videoDatabase.videos, true)));
    }

    /// <summary>
    /// Null handles are skipped. Clearing the list afterwards stops finished or stopped handles
    /// from piling up.
    /// </summary>
    public void DeactivateCoroutines()
    {
        foreach (var coroutine in activeCoroutines)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        activeCoroutines.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        numberOfActiveCoroutines = activeCoroutines.Count;
    }

    /// <summary>
    /// The videos argument is used only when the enclosing list has no tag rules. Otherwise the
    /// full database list is filtered, whatever was passed in.
    /// </summary>
    public IEnumerator SpawnVideos(List<Video> videos, bool sortDecending)
    {
        List<Video> temp = new List<Video>();
        DestroyCurrentVideoTiles();

        List<string> mustContainAll = new List<string>();
        List<string> canContain = new List<string>();
        List<string> exclude = new List<string>();

        // Rules come from videoNavs[navigatorIndex].videoLists[listIndex], so a VideoListManager
        // must also be among the parents. Outside a navigator, all three lists stay empty.
        if (GetComponentInParent<NavigatorProperties>() != null)
        {
            int navIndex = GetComponentInParent<NavigatorProperties>().navigatorIndex;
            int videoListIndex = GetComponentInParent<VideoListManager>().listIndex;
            mustContainAll = videoDatabase.videoNavs[navIndex].videoLists[videoListIndex].mustContainAllTags;
            exclude = videoDatabase.videoNavs[navIndex].videoLists[videoListIndex].excludeWithTags;
            canContain = videoDatabase.videoNavs[navIndex].videoLists[videoListIndex].canContainTags;
        }

        if (mustContainAll.Count > 0 || exclude.Count > 0 || canContain.Count > 0)
        {
            foreach (Video video in videoDatabase.videos)
            {
                bool contains = false;
                bool containsAll = true;
                bool doesExclude = false;

                foreach(string tag in canContain)
                {
                    if (video.videoName.ToLower().Contains(tag.ToLower()))
                    {
                        contains = true;
                    }
                }

                if (mustContainAll.Count > 0)
                {
                    foreach(string tag in mustContainAll)
                    {
                        if (!video.videoName.ToLower().Contains(tag.ToLower()))
                        {
                            containsAll = false;
                        }
                    }
                }
                else
                {
                    containsAll = false;
                }

                foreach(string tag in exclude)
                {
                    if (video.videoName.ToLower().Contains(tag.ToLower()))
                    {
                        doesExclude = true;
                    }
                }


                // A video is kept when no exclude tag is in its name and either any canContain tag
                // is, or every mustContainAll tag is. An empty mustContainAll never counts as a
                // match. Example with must {"cat","dog"} and exclude {"old"}: "cat dog trip" is
                // kept, "old cat dog" is dropped and "cat trip" is dropped. All tests are
                // case-insensitive substring checks on the name.
                if (doesExclude == false && (contains || containsAll))
                {
                    temp.Add(video);
                }
            }
        }
        else
        {
            // This is the caller's list itself, not a copy. Sorting builds a new list, so the
            // caller's order is left unchanged.
            temp = videos;
        }


        if (sortDecending)
        {
            // DateTimeConversion parses each stored date. A date that fails to parse throws here,
            // ending the coroutine before any tile is spawned.
            temp = temp.OrderByDescending(e => e.DateTimeConversion()).ToList();
        }

        videoDatabase.GenerateTagList();

        videoTilePool = GameObject.FindGameObjectWithTag("VideoTilePool");
        int spawnDelay = 0;
        foreach (Video video in temp)
        {
            GameObject vid = Instantiate(videoTilePrefab, videoParent);
            vid.GetComponentInChildren<LoadThumbnail>().customTextureFilename = video.thumbnailName;
            vid.GetComponentInChildren<LoadThumbnail>().ChangeImage();
            vid.GetComponent<VideoLocation>().videoTitle.text = video.videoName;
            if (video.videoLength != null)
            {
                vid.GetComponent<VideoLocation>().videoLength.text = video.videoLength.ToString();
            }
            vid.GetComponent<VideoLocation>().videoFileName = video.videoPath;
            vid.GetComponent<VideoLocation>().isURL = video.isURL;
            spawnedVideoTiles.Add(vid);
            video.spawnedTiles.Add(vid);

            // The counter reaches 33 on the 33rd tile, so the first wait follows the 34th tile.
            // Every later wait comes 34 tiles after the previous one.
            if (spawnDelay > 32)
            {
                yield return new WaitUntil(() => IsReadyForNextPage());
                spawnDelay = 0;
            }
            else
            {
                spawnDelay++;
            }
        }
    }

    /// <summary>
    /// Only the nearest ScrollRect above videoParent is checked. A vertical view is ready when both
    /// normalized coordinates are below 0.1, which is near the bottom. A horizontal-only view is
    /// ready when x is above 0.9 (the right end) and y is below 0.1. With no ScrollRect this stays
    /// false, so the fill stops after the first batch.
    /// </summary>
    bool IsReadyForNextPage()
    {
        List<ScrollRect> scrollRectList = this.videoParent.gameObject.GetComponentsInParent<ScrollRect>().ToList();
        
            if (scrollRectList.Count > 0)
            {
                if (scrollRectList[0].vertical)
                {
                    if (scrollRectList[0].normalizedPosition.x < 0.1f && scrollRectList[0].normalizedPosition.y < 0.1f)
                    {
                        return true;
                    }
                }
                else if (scrollRectList[0].horizontal)
                {
                    if (scrollRectList[0].normalizedPosition.x > 0.9f && scrollRectList[0].normalizedPosition.y < 0.1f)
                    {
                        return true;
                    }
                }
            }
        return false;
    }

    /// <summary>
    /// Tiles also stay in each Video's spawnedTiles list. Once destroyed, they fail the existence
    /// check in VideoDatabase.SetVideoLengths.
    /// </summary>
    private void DestroyCurrentVideoTiles()
    {
        foreach(var video in spawnedVideoTiles)
        {
            Destroy(video);
        }

        spawnedVideoTiles.Clear();
    }

}
