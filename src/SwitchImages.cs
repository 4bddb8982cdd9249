using UnityEngine;
using UnityEngine.UI;

public class SwitchImages : MonoBehaviour
{
    public bool isImage1 = true;
    public Sprite image1;
    public Sprite image2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Flips between the two sprites and keeps isImage1 in step with the shown one.
    /// </summary>
    public void ToggleImages()
    {
        Image image = GetComponent<Image>();

        if (isImage1)
        {
            image.sprite = image2;
            isImage1 = !isImage1;
        }
        else
        {
            image.sprite = image1;
            isImage1 = !isImage1;
        }
    }

    /// <summary>
    /// uses image 1 given a 1 as input and image 2 for any other input
    /// </summary>
    /// <param name="imageNumber"></param>
    public void SetImage(float imageNumber)
    {
        // Exact float comparison: only 1 picks image1, so 0 or 1.0001 picks image2.
        if (imageNumber == 1)
        {
            GetComponent<Image>().sprite = image1;
            isImage1 = true;
        }
        else
        {
            GetComponent<Image>().sprite = image2;
            isImage1 = false;
        }
    }
}
