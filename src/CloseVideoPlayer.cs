using System.Collections.Generic;
using UnityEngine;

public class CloseVideoPlayer : MonoBehaviour
{
    public List<GameObject> videoPlayerComponentsToClose = new List<GameObject>();
    public VideoDatabase videoDatabase;
    public Animator animator;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only deactivates the listed objects; the database and animator fields are not used here.
    /// </summary>
    public void CloseVideoPlayerAndPause()
    {
        foreach (GameObject gameObject in videoPlayerComponentsToClose)
        {
            gameObject.SetActive(false);
        }
    }
}
