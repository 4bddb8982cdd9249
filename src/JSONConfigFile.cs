using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class JSONConfigFile : MonoBehaviour
{
    public string configFileName = "DFPlayerConfig.json";
    VideoDatabase videoDatabase;

    // Start is called before the first frame update
    void Start()
    {
        videoDatabase = GetComponent<VideoDatabase>();

        // On first run the current defaults are written out; after that the file overrides them.
        if (!File.Exists(Application.streamingAssetsPath + "/" + configFileName))
        {
            WriteConfigFile();
        }
        else
        {
            ReadInConfigFile();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ReadInConfigFile()
    {
        string contents = File.ReadAllText(Application.streamingAssetsPath + "/" + configFileName);

        // JsonUtility fills the object through reflection, so the constructor with parameters is
        // never called here.
        ConfigFileOutput configOutput = JsonUtility.FromJson<ConfigFileOutput>(contents);

        // Sprites are stored as this session's instance IDs, which a later launch cannot read, so
        // each navigator takes its images from the inspector's navigator of the same name.
        foreach (VideoNav nav in configOutput.videoNavs)
        {
            VideoNav inspectorNav = videoDatabase.videoNavs.Find(e => e.navigatorName == nav.navigatorName) ?? new VideoNav();
            nav.navigatorImage = inspectorNav.navigatorImage;
            nav.navigatorHeaterImage = inspectorNav.navigatorHeaterImage;
        }

        // The stored values replace the inspector defaults in VideoDatabase.
        videoDatabase.databaseFolderPath = configOutput.rootFolderPath;
        videoDatabase.videoNavs = configOutput.videoNavs;
    }

    public void WriteConfigFile()
    {
        ConfigFileOutput output = new ConfigFileOutput(videoDatabase.databaseFolderPath, videoDatabase.videoNavs);
        
        string jsonOutput = JsonUtility.ToJson(output);

        string fullPath = Application.streamingAssetsPath + "/" + configFileName;

        // Removed first, although WriteAllText alone would already overwrite the file.
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);    
        }

        File.WriteAllText(fullPath, jsonOutput);
    }
}

[System.Serializable]
class ConfigFileOutput
{
    public string rootFolderPath;
    public List<VideoNav> videoNavs = new List<VideoNav>();

    /// <summary>
    /// videoNavs holds a reference to the caller's list rather than a copy of it.
    /// </summary>
    public ConfigFileOutput(string directoryPath, List<VideoNav> videoNavigators)
    {
        rootFolderPath = directoryPath;
        videoNavs = videoNavigators;
    }
}
