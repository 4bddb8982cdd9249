using TMPro;
using UnityEngine;

public class VideoListManager : MonoBehaviour
{
    public TextMeshProUGUI headingText;
    public SpawnVideoTiles spawnVideo;
    /// <summary>
    /// Read by SpawnVideoTiles as the index into its nav's videoLists.
    /// </summary>
    public int listIndex;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
