/*
 * Runs the video library end to end through a Host and the Media helpers. Each test builds folders
 * of sample videos and images, starts the app on them, and sends text commands such as click,
 * type, scroll and drag. It runs frames and compares the strings that Media.Shown gives for the
 * objects of one name. WaitFor and RunUntil keep running frames until a condition holds, for work
 * that finishes over later frames. Tests that read the log swap Console.Out for a StringWriter and
 * restore it before asserting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 to 7, 16, 17, 24 and 25, and the rules they rest on, driven through the start's commands.
public class LibraryTests
{
    /// <summary>
    /// The three sample titles, newest first, is the order that the scan, search and navigator
    /// tests expect.
    /// </summary>
    static readonly string[] newestFirst = { "clip two", "clip one", "long three" };

    static VideoDatabase Database(Host host)
    {
        return host.Find("VideoDatabase").GetComponent<VideoDatabase>();
    }

    [Fact]
    public void ScanShowsEveryVideoNewestFirstWithItsImage()
    {
        string library = Media.Library();
        // Folder a gets an extra file named ab with no extension; the titles must still be only
        // the three videos, so the scan has to skip it without failing.
        File.WriteAllText(library + "/a/ab", "a name shorter than an extension");
        Host host = Media.Start(null, library);
        // Thumbnails may show texture=null at first, so frames run until every tile has an image
        // before the comparison.
        Media.WaitFor(host, () => !Media.Shown(host, "Thumbnail").Contains("texture=null"));

        Assert.Equal(newestFirst, Media.Shown(host, "Title"));
        Assert.Equal(new[] { "texture=clip two.jpg", "texture=clip one.png", "texture=long three.png" }, Media.Shown(host, "Thumbnail"));
    }

    [Fact]
    public void ProbeFillsLengthsOfTilesSpawnedBeforeIt()
    {
        Host host = Media.Start(null, Media.Library());
        // Right after Start each tile's length is an empty string; the probe fills it on later
        // frames.
        Assert.Equal(new[] { "", "", "" }, Media.Shown(host, "Length"));

        Media.WaitFor(host, () => !Media.Shown(host, "Length").Contains(""));
        Assert.Equal(new[] { "0:02", "0:03", "0:01" }, Media.Shown(host, "Length"));
        // The heights follow the same newest-first order as the lengths, so clip two is the 1080
        // one.
        Assert.Equal(new[] { 1080f, 720f, 720f }, Database(host).videos.OrderByDescending(v => v.DateTimeConversion()).Select(v => v.videoHeight));
    }

    [Fact]
    public void SettingsFileIsWrittenFirstAndWinsLater()
    {
        string streamingAssets = Path.Combine(Media.NewFolder(), "StreamingAssets");
        Media.Start(streamingAssets, Media.Library());
        // The first start writes the settings file with an empty navigator list.
        Assert.Contains("\"videoNavs\":[]", File.ReadAllText(streamingAssets + "/DFPlayerConfig.json"));

        string other = Media.NewFolder();
        Media.Video(other + "/other clip.mp4", 1280, 720, 1, DateTime.Now);
        // The file now names the other folder while the Host is started on the library; only
        // "other clip" showing proves the file's folder wins.
        Media.WriteSettings(streamingAssets, other, Media.Navigator(Media.List("other")));
        // The inspector gives the navigator of the same name its icon.
        Host host = new Host(new[] { Media.Library() });
        Database(host).videoNavs.Add(new VideoNav { navigatorName = "Clips", navigatorImage = new Sprite { name = "Clips icon" } });
        // The icon is set in the database before this first frame, and the Icon row must show it
        // for the navigator named Clips.
        host.Frame();

        Assert.Equal(new[] { "other clip" }, Media.Shown(host, "Title"));
        Assert.Equal(new[] { "sprite=Clips icon" }, Media.Shown(host, "Icon"));
    }

    [Fact]
    public void NavigatorButtonOpensItsWindowWithFilteredLists()
    {
        string streamingAssets = Path.Combine(Media.NewFolder(), "StreamingAssets");
        string library = Media.Library();
        Media.WriteSettings(streamingAssets, library, Media.Navigator(Media.List("clip"), Media.List("three")));
        Host host = Media.Start(streamingAssets, library);

        host.Execute("click NavButton(Clone)");
        host.Frame();

        Assert.Equal(new[] { "clip", "three" }, Media.Shown(host, "Heading"));
        Assert.Equal(new[] { "clip two", "clip one", "long three" }, Media.Shown(host, "Title"));
        Assert.Null(host.Find("AllVideos#1"));
        // The open navigator's own button turns non-interactable, while home and settings stay
        // clickable.
        Assert.Equal(new[] { "sprite=HomeButton", "(not interactable) sprite=NavButton", "sprite=SettingsButton" },
            Media.Shown(host, "HomeButton").Concat(Media.Shown(host, "NavButton(Clone)")).Concat(Media.Shown(host, "SettingsButton")));
    }

    // A video passes with all name words or any canContain tag, and no excludeWithTags tag; an empty
    // mustContainAll list passes nothing by itself.
    [Fact]
    public void TagFilterBranches()
    {
        string streamingAssets = Path.Combine(Media.NewFolder(), "StreamingAssets");
        string library = Media.Library();
        // Traced against the rows: the clip list shows only clip one, so "two" there keeps clip
        // two out; the long list shows long three by its name and clip two through "two"; the any
        // list ends up showing nothing.
        Media.WriteSettings(streamingAssets, library, Media.Navigator(Media.List("clip", "", "\"two\""), Media.List("long", "\"two\""), Media.List("any", "", "\"x\"")));
        Host host = Media.Start(streamingAssets, library);
        // Clearing the third list's name words leaves its heading with no titles under it.
        Database(host).videoNavs[0].videoLists[2].mustContainAllTags.Clear();

        host.Execute("click NavButton(Clone)");
        host.Frame();

        string[] rows = host.Execute("show").Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Heading") || l.StartsWith("Title")).ToArray();
        Assert.Equal(new[] { "Heading \"clip\"", "Title \"clip one\"", "Heading \"long\"", "Title \"clip two\"", "Title \"long three\"", "Heading \"any\"" }, rows);
    }

    [Fact]
    public void SearchMatchesNamesInAnyCaseOrHeightsAndEmptyShowsAll()
    {
        Host host = Media.Start(null, Media.Library());
        // Heights must be probed first, or the 1080p search could match nothing.
        Media.WaitFor(host, () => Database(host).videos.All(v => v.videoHeight > 0));

        // 1080p matches clip two by its height, LONG matches long three in any case, and an empty
        // field brings back all three.
        host.Execute("type SearchField 1080p");
        Assert.Equal(new[] { "clip two" }, Media.Shown(host, "Title"));
        host.Execute("type SearchField LONG");
        Assert.Equal(new[] { "long three" }, Media.Shown(host, "Title"));
        host.Execute("type SearchField ");
        Assert.Equal(newestFirst, Media.Shown(host, "Title"));
    }

    [Fact]
    public void TilesComeInPagesOf34AsTheViewReachesTheEnd()
    {
        string folder = Media.NewFolder();
        // Forty empty .mp4 files: the first frame shows 34 tiles, and scrolling to the end loads
        // the remaining six on the next frame.
        for (int i = 0; i < 40; i++)
        {
            File.WriteAllText(folder + "/video " + i + ".mp4", "");
        }
        Host host = Media.Start(null, folder);
        host.Frame();
        Assert.Equal(34, Media.Shown(host, "Title").Count);

        host.Execute("scroll Scroll -10");
        host.Frame();
        Assert.Equal(40, Media.Shown(host, "Title").Count);
    }

    [Fact]
    public void ScrollAndDragOverATileMoveTheOutermostView()
    {
        string streamingAssets = Path.Combine(Media.NewFolder(), "StreamingAssets");
        string library = Media.Library();
        Media.WriteSettings(streamingAssets, library, Media.Navigator(Media.List("clip")));
        Host host = Media.Start(streamingAssets, library);
        host.Execute("click NavButton(Clone)");
        host.Frame();

        // A -3 scroll over a tile moves the outer NavigatorScroll to 0.7 and a 50-unit drag moves
        // it to 0.2, while the tile's own Row stays at (0, 0).
        host.Execute("scroll VideoTile(Clone) -3");
        Assert.Equal(new[] { "scroll=(0, 0.7)" }, Media.Shown(host, "NavigatorScroll"));
        host.Execute("drag VideoTile(Clone) 0 50");
        Assert.Equal(new[] { "scroll=(0, 0.2)" }, Media.Shown(host, "NavigatorScroll"));
        Assert.Equal(new[] { "scroll=(0, 0)" }, Media.Shown(host, "Row"));
    }

    [Fact]
    public void FolderFieldAndRescanListTheTypedFolder()
    {
        Host host = Media.Start(null, Media.Library());
        host.Execute("click SettingsButton");
        host.Frame();
        // The folder field starts with the database's current folder path.
        Assert.Equal(new[] { "[" + Database(host).databaseFolderPath + "]" }, Media.Shown(host, "FolderField"));

        string other = Media.NewFolder();
        // The video sits in a subfolder, so the rescan has to search below the typed folder.
        Media.Video(other + "/sub/other clip.mp4", 1280, 720, 1, DateTime.Now);
        host.Execute("type FolderField " + other);
        host.Execute("click RescanButton");
        host.Execute("click HomeButton");

        // The wait ends when the new video's one-second length appears, after the rescan has
        // finished.
        Media.WaitFor(host, () => Media.Shown(host, "Length").SequenceEqual(new[] { "0:01" }));
        Assert.Equal(new[] { "other clip" }, Media.Shown(host, "Title"));
    }

    [Fact]
    public void MediaCreatedDateLogsTheFirstBytesOfTheFirstVideo()
    {
        string folder = Media.NewFolder();
        Media.Video(folder + "/clip one.mp4", 1280, 720, 1, DateTime.Now);
        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured only during Start and restored at once, so the log holds the
        // scan's output.
        Console.SetOut(log);
        Media.Start(null, folder);
        Console.SetOut(output);

        Assert.Contains("ftypisom", log.ToString());
    }

    [Fact]
    public void ThumbnailsLoadFromImagesAndAFailedLoadLogsItsError()
    {
        string library = Media.Library();
        Host host = Media.Start(null, library);
        Media.WaitFor(host, () => !Media.Shown(host, "Thumbnail").Contains("texture=null"));
        // The image is deleted after it has loaded; filtering to clip two makes its tile load
        // again, and that load must fail and log the file name.
        File.Delete(library + "/b/clip two.jpg");

        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        host.Execute("type SearchField two");
        bool logged = host.RunUntil(() => log.ToString().Contains("clip two.jpg"));
        Console.SetOut(output);

        Assert.True(logged);
        Assert.Equal(new[] { "texture=null" }, Media.Shown(host, "Thumbnail"));

        // A bare file name is read from streaming assets.
        File.WriteAllText(Application.streamingAssetsPath + "/Image2.png", "image");
        LoadThumbnail thumbnail = host.Find("Thumbnail").GetComponent<LoadThumbnail>();
        // A bare file name with no folder, then ChangeImage, makes the tile load it from streaming
        // assets.
        thumbnail.customTextureFilename = "Image2.png";
        thumbnail.ChangeImage();
        Media.WaitFor(host, () => Media.Shown(host, "Thumbnail").Contains("texture=Image2.png"));
    }

    // The most shared words win; a tie keeps the first image found, the root folder's first.
    [Fact]
    public void ThumbnailChoiceTakesMostSharedWordsAndTheFirstOnATie()
    {
        string folder = Media.NewFolder();
        Media.Video(folder + "/a/clip one.mp4", 1280, 720, 1, new DateTime(2021, 1, 1));
        Media.Video(folder + "/b/clip two.mp4", 1280, 720, 1, new DateTime(2022, 1, 1));
        // clip.png shares one word with each video and a/clip one.png shares two with clip one, so
        // clip one takes a/clip one.png; for clip two both share one word, and clip.png wins the
        // tie.
        File.WriteAllText(folder + "/clip.png", "image");
        File.WriteAllText(folder + "/a/clip one.png", "image");
        Host host = Media.Start(null, folder);

        Assert.Equal(new[] { folder + "/clip.png", folder + "/a/clip one.png" }, Database(host).videos.OrderByDescending(v => v.DateTimeConversion()).Select(v => v.thumbnailName));
    }

    [Fact]
    public void SetCreationDateFromDatabasePutsTheStoredDateBack()
    {
        string library = Media.Library();
        Host host = Media.Start(null, library);
        // The file's date is moved to 2030; the call must restore the stored 2021-01-01.
        File.SetLastWriteTime(library + "/a/clip one.mp4", new DateTime(2030, 1, 1));

        Database(host).SetCreationDateFromDatabase();

        Assert.Equal(new DateTime(2021, 1, 1), File.GetLastWriteTime(library + "/a/clip one.mp4"));
    }
}
