using TMPro;
using UnityEngine;

public class LogTextInDatabase : MonoBehaviour
{
    public string databaseFolderPath;
    public VideoDatabase videoDatabase;

    // Start is called before the first frame update
    void Start()
    {
        GetFolderPath();
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void GetFolderPath()
    {
        // Shows the current folder path in the input field when the scene starts.
        GetComponent<TMP_InputField>().text = videoDatabase.databaseFolderPath;
    }

    /// <summary>
    /// Copies edited text back into the database; it is not written to the config file here.
    /// </summary>
    public void SetFolderPathFromObjectInputField()
    {
        videoDatabase.databaseFolderPath = GetComponent<TMP_InputField>().text;
    }
}
