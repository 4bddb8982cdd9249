/*
 * Fills a navigator window: it sets the header sprite, then spawns one video list prefab for each
 * VideoList of the VideoDatabase navigator at navigatorIndex, giving each one its heading, its
 * position in the list and the shared video player objects.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NavigatorProperties : MonoBehaviour
{
    public GameObject videoListContainer;
    public GameObject videoListPrefab;
    public Sprite headerImage;
    public int navigatorIndex;
    public Image headerContainer;

    private VideoDatabase videoDatabase;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a scene object tagged VideoDatabase that has a VideoDatabase component.
        videoDatabase = GameObject.FindGameObjectWithTag("VideoDatabase").GetComponent<VideoDatabase>();

        headerContainer.sprite = headerImage;

        int counter = 0;
        // navigatorIndex is set by NavigatorManager right after Instantiate, which happens before
        // this Start runs.
        foreach (VideoList videoList in videoDatabase.videoNavs[navigatorIndex].videoLists)
        {
            GameObject navGameObject = Instantiate(videoListPrefab, videoListContainer.transform);

            navGameObject.GetComponent<VideoListManager>().headingText.text = videoList.videoListName;

            // counter gives each list its position within this navigator: 0, 1, 2, and so on.
            navGameObject.GetComponent<VideoListManager>().listIndex = counter;

            navGameObject.GetComponentInChildren<PlayVideo>().videoPlayer = videoDatabase.videoPlayer;
            navGameObject.GetComponentInChildren<PlayVideo>().videoPlayerComponentsToActivate = videoDatabase.videoPlayerComponents;
            counter++;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
