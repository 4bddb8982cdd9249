/*
 * Holds one tile's video path and labels. A click sets every SwitchImages tagged "PlayPause" to
 * its second image, then asks the nearest PlayVideo above the tile to play the path.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VideoLocation : MonoBehaviour
{
    public string videoFileName;
    public bool isURL;
    public TextMeshProUGUI videoTitle;
    public TextMeshProUGUI videoLength;
    public Button button;
    // Start is called before the first frame update
    void Start()
    {
        button.onClick.AddListener(() =>
        {
            OnPointerDownDelegate();
        });
    }

    public void OnPointerDownDelegate()
    {
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden play/pause
        // buttons are reset too. SetImage(0) picks image2, because any value other than 1 does.
        SwitchImages[] images = Resources.FindObjectsOfTypeAll<SwitchImages>();
        foreach(SwitchImages image in images)
        {
            if (image.gameObject.tag == "PlayPause")
            {
                image.SetImage(0);
            }
        }
        GetComponentInParent<PlayVideo>().PlayVideoFile(this.videoFileName, isURL);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
