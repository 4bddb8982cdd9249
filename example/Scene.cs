// The host's part that a Unity scene file would hold: the objects, components, inspector values and
// button wiring that the scripts expect.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scene
{
    static GameObject Make(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    static Button MakeButton(string name, GameObject parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        button.gameObject.AddComponent<Image>().sprite = new Sprite { name = name };
        button.onClick.AddListener(onClick);
        return button;
    }

    static void OnPointer(GameObject target, EventTriggerType id, Action action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = id;
        entry.callback.AddListener(data => action());
        (target.GetComponent<EventTrigger>() ?? target.AddComponent<EventTrigger>()).triggers.Add(entry);
    }

    static TextMeshProUGUI MakeText(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<TextMeshProUGUI>();
    }

    static ScrollRect MakeScrollRect(string name, GameObject parent, bool vertical)
    {
        ScrollRect scrollRect = Make(name, parent).AddComponent<ScrollRect>();
        scrollRect.vertical = vertical;
        scrollRect.horizontal = !vertical;
        return scrollRect;
    }

    public static void Build(string folder, string url1080, string url4K, string apiUrl)
    {
        EngineLoop.Reset();
        Make("EventSystem", null).AddComponent<EventSystem>();

        GameObject database = Make("VideoDatabase", null);
        database.tag = "VideoDatabase";
        database.AddComponent<JSONConfigFile>();
        VideoDatabase videoDatabase = database.AddComponent<VideoDatabase>();
        database.AddComponent<MediaCreatedDate>();
        videoDatabase.databaseFolderPath = folder;
        videoDatabase.databaseFilePath = Application.streamingAssetsPath + "/VideoDatabase.json";

        GameObject global = Make("GlobalProperties", null);
        global.tag = "GlobalProperties";
        GlobalProperties globalProperties = global.AddComponent<GlobalProperties>();
        Make("VideoTilePool", null).tag = "VideoTilePool";

        GameObject manager = Make("Manager", null);
        InteractWithWebsite interactWithWebsite = manager.AddComponent<InteractWithWebsite>();
        NavigatorManager navigatorManager = manager.AddComponent<NavigatorManager>();
        SwitchMainWindows switchMainWindows = manager.AddComponent<SwitchMainWindows>();
        SearchVideos searchVideos = manager.AddComponent<SearchVideos>();
        CloseVideoPlayer closeVideoPlayer = manager.AddComponent<CloseVideoPlayer>();
        API api = manager.AddComponent<API>();
        videoDatabase.switchMainWindows = switchMainWindows;
        interactWithWebsite.enabled = url1080 != null;
        interactWithWebsite.videoDatabase = videoDatabase;
        interactWithWebsite.df1080URL = url1080;
        interactWithWebsite.df4KURL = url4K;
        interactWithWebsite.mainWindows = switchMainWindows;
        switchMainWindows.interactWithWebsite = interactWithWebsite;
        api.awsURL = apiUrl;

        // The player, hidden until a tile is clicked.
        GameObject player = Make("Player", null);
        player.SetActive(false);
        GameObject scaler = Make("Scaler", player);
        Animator animator = scaler.AddComponent<Animator>();
        animator.SetBool("ReduceScale", true);
        animator.animationEvents[("ReduceScale", false)] = "ReachedFullscreen";
        AnimationCallback animationCallback = scaler.AddComponent<AnimationCallback>();
        GameObject video = Make("Video", scaler);
        VideoPlayer videoPlayer = video.AddComponent<VideoPlayer>();
        VideoControls videoControls = video.AddComponent<VideoControls>();
        video.AddComponent<Fullscreen>().videoControls = videoControls;
        video.AddComponent<EventTrigger>();
        MouseOverShowHide mouseOverShowHide = video.AddComponent<MouseOverShowHide>();
        VolumeControls volumeControls = video.AddComponent<VolumeControls>();
        animationCallback.videoControls = videoControls;

        GameObject controls = Make("Controls", video);
        Button playPause = MakeButton("PlayPauseButton", controls, videoControls.PausePlay);
        playPause.gameObject.tag = "PlayPause";
        SwitchImages switchImages = playPause.gameObject.AddComponent<SwitchImages>();
        switchImages.image1 = new Sprite { name = "Play" };
        switchImages.image2 = new Sprite { name = "Pause" };
        playPause.onClick.AddListener(switchImages.ToggleImages);
        videoControls.switchImages.Add(switchImages);
        videoControls.slider = Make("SeekSlider", controls).AddComponent<Slider>();
        OnPointer(videoControls.slider.gameObject, EventTriggerType.PointerDown, videoControls.BeingDragged);
        OnPointer(videoControls.slider.gameObject, EventTriggerType.PointerUp, videoControls.StoppedDragging);
        videoControls.timer = MakeText("Timer", controls);
        volumeControls.videoPlayer = videoPlayer;
        volumeControls.slider = Make("VolumeSlider", controls).AddComponent<Slider>();
        OnPointer(volumeControls.slider.gameObject, EventTriggerType.PointerDown, volumeControls.BeingDragged);
        OnPointer(volumeControls.slider.gameObject, EventTriggerType.PointerUp, volumeControls.StoppedDragging);
        MakeButton("MuteButton", controls, volumeControls.ToggleMute);
        MakeButton("CloseButton", controls, closeVideoPlayer.CloseVideoPlayerAndPause);
        videoControls.seekingBackground = Make("Seeking", video);
        videoControls.seekingBackground.SetActive(false);
        mouseOverShowHide.scaledButtons = Make("ScaledButtons", video);
        mouseOverShowHide.scaledButtons.SetActive(false);
        mouseOverShowHide.objectsToBeHidden.Add(controls);
        mouseOverShowHide.videoScalerAnimator = animator;
        closeVideoPlayer.videoPlayerComponentsToClose.Add(player);
        closeVideoPlayer.videoDatabase = videoDatabase;
        closeVideoPlayer.animator = animator;
        videoDatabase.videoPlayerComponents.Add(player);
        videoDatabase.videoPlayer = videoPlayer;

        // Prefabs sit under an inactive root, so they never run.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);

        GameObject tile = Make("VideoTile", prefabs);
        VideoLocation videoLocation = tile.AddComponent<VideoLocation>();
        videoLocation.button = tile.AddComponent<Button>();
        tile.AddComponent<EventTrigger>();
        tile.AddComponent<ScrollRectRedirect>();
        videoLocation.videoTitle = MakeText("Title", tile);
        videoLocation.videoLength = MakeText("Length", tile);
        GameObject thumbnail = Make("Thumbnail", tile);
        thumbnail.AddComponent<RawImage>();
        thumbnail.AddComponent<LoadThumbnail>();

        GameObject navigatorWindow = Make("NavigatorWindow", prefabs);
        NavigatorProperties navigatorProperties = navigatorWindow.AddComponent<NavigatorProperties>();
        navigatorProperties.headerContainer = Make("Header", navigatorWindow).AddComponent<Image>();
        navigatorProperties.videoListContainer = Make("Lists", MakeScrollRect("NavigatorScroll", navigatorWindow, true).gameObject);

        GameObject videoList = Make("VideoList", prefabs);
        VideoListManager videoListManager = videoList.AddComponent<VideoListManager>();
        videoList.AddComponent<PlayVideo>();
        videoListManager.headingText = MakeText("Heading", videoList);
        SpawnVideoTiles rowSpawner = MakeScrollRect("Row", videoList, false).gameObject.AddComponent<SpawnVideoTiles>();
        rowSpawner.videoTilePrefab = tile;
        rowSpawner.videoParent = Make("Content", rowSpawner.gameObject).transform;
        videoListManager.spawnVideo = rowSpawner;
        navigatorProperties.videoListPrefab = videoList;

        GameObject navButton = MakeButton("NavButton", prefabs, () => { }).gameObject;
        navButton.AddComponent<SetNavButtonProperties>();
        Make("Icon", navButton).AddComponent<Image>();

        // The main windows: Settings (0) and AllVideos (1); NavigatorManager adds the navigators.
        GameObject windows = Make("Windows", null);
        GameObject settings = Make("Settings", windows);
        GameObject folderField = Make("FolderField", settings);
        folderField.AddComponent<TMP_InputField>();
        LogTextInDatabase logTextInDatabase = folderField.AddComponent<LogTextInDatabase>();
        logTextInDatabase.videoDatabase = videoDatabase;
        folderField.GetComponent<TMP_InputField>().onEndEdit.AddListener(text => logTextInDatabase.SetFolderPathFromObjectInputField());
        MakeButton("RescanButton", settings, videoDatabase.UpdateDatabase);
        MakeButton("BorderlessButton", settings, globalProperties.ToggleBorderless);
        MakeButton("CheckSiteButton", settings, switchMainWindows.InteractWithSite);
        MakeButton("TokenButton", settings, api.GetTokenFromAPI);

        GameObject allVideos = Make("AllVideos", windows);
        TMP_InputField searchField = Make("SearchField", allVideos).AddComponent<TMP_InputField>();
        searchField.onEndEdit.AddListener(text => searchVideos.SetSearchTerms(searchField));
        GameObject list = Make("List", allVideos);
        PlayVideo playVideo = list.AddComponent<PlayVideo>();
        playVideo.videoPlayer = videoPlayer;
        playVideo.videoPlayerComponentsToActivate.Add(player);
        SpawnVideoTiles spawnVideoTiles = list.AddComponent<SpawnVideoTiles>();
        spawnVideoTiles.videoDatabase = videoDatabase;
        spawnVideoTiles.videoTilePrefab = tile;
        spawnVideoTiles.videoParent = Make("Content", MakeScrollRect("Scroll", list, true).gameObject).transform;
        searchVideos.videoDatabase = videoDatabase;
        searchVideos.spawnVideo = spawnVideoTiles;
        switchMainWindows.mainWindows.Add(settings);
        switchMainWindows.mainWindows.Add(allVideos);

        GameObject navButtons = Make("NavButtons", null);
        navButtons.AddComponent<NavButtonManager>();
        MakeButton("HomeButton", navButtons, () => switchMainWindows.SwitchWindow(1)).gameObject.AddComponent<SetNavButtonProperties>();
        MakeButton("SettingsButton", navButtons, () => switchMainWindows.SwitchWindow(0)).gameObject.AddComponent<SetNavButtonProperties>();

        navigatorManager.navigatorContainer = windows;
        navigatorManager.navigatorButtonContainer = navButtons;
        navigatorManager.navigatorPrefab = navigatorWindow;
        navigatorManager.navigatorButtonPrefab = navButton;
        navigatorManager.videoDatabase = videoDatabase;
        navigatorManager.mainWindowManager = switchMainWindows;
    }
}
