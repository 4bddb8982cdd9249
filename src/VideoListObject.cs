using UnityEngine;

public class VideoListObject : MonoBehaviour
{
    /// <summary>
    /// Serialized VideoList held on a scene object; this class reads nothing else.
    /// </summary>
    public VideoList videoList;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
