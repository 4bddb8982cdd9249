/*
 * Builds one navigator window and one nav button for each entry in videoDatabase.videoNavs. Each
 * window is appended to mainWindowManager.mainWindows after the windows already there. Navigator
 * indices count from zero in videoNavs order, and each button switches to that index plus the
 * number of windows present when Start began.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavigatorManager : MonoBehaviour
{
    public List<GameObject> spawnedNavigators = new List<GameObject>();
    public GameObject navigatorContainer;
    public GameObject navigatorButtonContainer;
    public GameObject navigatorPrefab;
    public GameObject navigatorButtonPrefab;
    public VideoDatabase videoDatabase;
    public SwitchMainWindows mainWindowManager;

    // Start is called before the first frame update
    void Start()
    {
        int startIndex = mainWindowManager.mainWindows.Count;
        int index = mainWindowManager.mainWindows.Count;

        foreach (VideoNav videoNav in videoDatabase.videoNavs)
        {

            GameObject spawnedNav = Instantiate(navigatorPrefab, navigatorContainer.transform);
            GameObject spawnedNavButton = Instantiate(navigatorButtonPrefab, navigatorButtonContainer.transform);
            // The previous last child is now second from last and is moved back to the end, so the
            // new buttons stay before it. For example, with children A, B, X, spawning C gives A,
            // B, X, C, and moving X gives A, B, C, X.
            navigatorButtonContainer.transform.GetChild(navigatorButtonContainer.transform.childCount - 2).SetAsLastSibling();

            NavigatorProperties navigatorProperties = spawnedNav.GetComponent<NavigatorProperties>();
            // This gives 0, 1, 2 and so on, which NavigatorProperties uses to pick its entry in
            // videoNavs.
            navigatorProperties.navigatorIndex = index - startIndex;
            navigatorProperties.headerImage = videoNav.navigatorHeaterImage;

            Image[] images = spawnedNavButton.GetComponentsInChildren<Image>();
            Button button = spawnedNavButton.GetComponent<Button>();
            // This expects the button prefab to yield at least two Images, with the icon second in
            // hierarchy order.
            images[1].sprite = videoNav.navigatorImage;
            // The lambda reads navigatorIndex when clicked. With 3 windows already present, the
            // first navigator's button opens window 3.
            button.onClick.AddListener(() => mainWindowManager.SwitchWindow(navigatorProperties.navigatorIndex + startIndex));

            mainWindowManager.mainWindows.Add(spawnedNav);
            index++;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
