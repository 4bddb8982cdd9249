using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class LoadThumbnail : MonoBehaviour
{
    public string customTextureFilename = "Image2.png";
    UnityWebRequest uwr;

    void Awake()
    {
    }

    public static string GetFileLocation(string relativePath)
    {
        return "file://" + Path.Combine(Application.streamingAssetsPath, relativePath);
    }

    public void ChangeImage()
    {
        StartCoroutine(ChangeImageCo());
    }

    private IEnumerator ChangeImageCo()
    {
        // A URL is passed as it is; a file name or path goes through GetFileLocation, which keeps a
        // full path and puts a bare name under streaming assets.
        if (customTextureFilename != null && customTextureFilename != "")
        {
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(customTextureFilename.Contains("://") ? customTextureFilename : GetFileLocation(customTextureFilename)))
            {
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    // Needs a RawImage on this same object; on failure the old texture stays and
                    // only the error is logged.
                    gameObject.GetComponent<UnityEngine.UI.RawImage>().texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                }
            }
        }
    }

}
