using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Jobs 19 to 21 and 23, and the rules they rest on, on pages read through file:// addresses.
public class SiteTests
{
    readonly string folder = Media.NewFolder();
    readonly string streamingAssets;
    /// <summary>
    /// Each entry adds a thumbnail link and a "title" div linking to the date and slug path. The
    /// date in that path is what orders the merged tiles.
    /// </summary>
    readonly List<string> hd = new List<string> { Entry("2021/06/03", "hd-c"), Entry("2021/05/02", "hd-b"), Entry("2021/04/01", "hd-a") };
    readonly List<string> uhd = new List<string> { Entry("2021/06/15", "uhd-c"), Entry("2021/05/15", "uhd-b"), Entry("2021/04/15", "uhd-a") };
    /// <summary>
    /// Merged newest first by date: uhd-c 06/15, hd-c 06/03, uhd-b 05/15, hd-b 05/02, uhd-a 04/15,
    /// hd-a 04/01.
    /// </summary>
    static readonly string[] firstSix = { "uhd-c", "hd-c", "uhd-b", "hd-b", "uhd-a", "hd-a" };

    public SiteTests()
    {
        streamingAssets = Path.Combine(folder, "StreamingAssets");
    }

    static string Entry(string date, string slug)
    {
        return "<a href=\"/" + date + "/" + slug + "\" style=\"background-image: url(//localhost/" + slug + ".jpg)\"></a>\n"
            + "<div class=\"title\"><a href=\"/" + date + "/" + slug + "\">" + slug + "</a></div>\n";
    }

    // The 4K page (list 1) has two "title" matches before its videos; each page ends with one more.
    void WritePages()
    {
        // The pages are written again on every Start, so edits to hd or uhd show up on the next
        // run.
        File.WriteAllText(folder + "/1080.html", "<html>\n" + string.Concat(hd) + "<div class=\"title\">More</div>");
        File.WriteAllText(folder + "/4k.html", "<html>\n<h1 class=\"title\">Browse</h1><p class=\"title\">4K</p>\n" + string.Concat(uhd) + "<div class=\"title\">More</div>");
    }

    Host Start()
    {
        WritePages();
        // The 1080 page is list 0 and the 4K page is list 1, cached as dfsite0.html and
        // dfsite1.html.
        return Media.Start(streamingAssets, folder + "/missing", "--site", "file://" + folder + "/1080.html", "file://" + folder + "/4k.html", "--api", "file://" + folder + "/token.json");
    }

    string DatabasePath
    {
        get { return streamingAssets + "/VideoDatabase.json"; }
    }

    // Until the database file is written and the window shows that many tiles.
    void WaitForTiles(Host host, int count)
    {
        // Both flags must be false as well, so the tiles are counted only after the database write
        // and the window refresh have finished.
        Media.WaitFor(host, () => File.Exists(DatabasePath) && !host.Find("VideoDatabase").GetComponent<VideoDatabase>().writeDatabase
            && Media.Shown(host, "Title").Count == count && !host.Find("Manager").GetComponent<SwitchMainWindows>().refreshWindow);
    }

    // Once an update has read the database file, it is removed so that its writing shows.
    Host StartUpdate()
    {
        Host host = Start();
        File.Delete(DatabasePath);
        return host;
    }

    VideoListToBeWritten DatabaseFile()
    {
        return UnityEngine.JsonUtility.FromJson<VideoListToBeWritten>(File.ReadAllText(DatabasePath));
    }

    [Fact]
    public void FirstRunFetchesCachesParsesMergesAndWritesTheDatabase()
    {
        Host host = Start();
        WaitForTiles(host, 6);

        Assert.Equal(firstSix, Media.Shown(host, "Title"));
        Assert.Equal(File.ReadAllText(folder + "/4k.html"), File.ReadAllText(streamingAssets + "/dfsite1.html"));
        Assert.True(File.Exists(streamingAssets + "/dfsite0.html"));
        Video video = DatabaseFile().lowResVideos[0];
        // The page path is expected to keep the closing quote of the href. The scheme-less
        // //localhost thumbnail is expected to gain https:.
        Assert.Equal(("hd-c", "/2021/06/03/hd-c\"", "https://localhost/hd-c.jpg"), (video.videoName, video.videoSitePagePath, video.thumbnailName));
        Assert.Equal(new DateTime(2021, 6, 3), video.DateTimeConversion());
        // highResVideos holds the three uhd entries from list 1.
        Assert.Equal(3, DatabaseFile().highResVideos.Count);
    }

    [Fact]
    public void LaterRunAddsOnlyTheNewerEntries()
    {
        WaitForTiles(Start(), 6);
        // hd-d, dated 07/04, is newer than every stored entry, so it is expected on top with 7
        // tiles.
        hd.Insert(0, Entry("2021/07/04", "hd-d"));

        Host host = StartUpdate();
        WaitForTiles(host, 7);

        Assert.Equal(new[] { "hd-d" }.Concat(firstSix), Media.Shown(host, "Title"));
        Assert.Equal(new[] { "hd-d", "hd-c", "hd-b", "hd-a" }, DatabaseFile().lowResVideos.Select(v => v.videoName));

        // When the newest stored entry is no longer on the page, all of the page is new.
        hd.Clear();
        hd.Add(Entry("2021/09/01", "hd-f"));
        hd.Add(Entry("2021/08/01", "hd-e"));
        // 9 tiles is 6 hd entries (hd-f, hd-e and the four stored) plus the 3 uhd entries.
        WaitForTiles(StartUpdate(), 9);
        Assert.Equal(new[] { "hd-f", "hd-e", "hd-d", "hd-c", "hd-b", "hd-a" }, DatabaseFile().lowResVideos.Select(v => v.videoName));
    }

    [Fact]
    public void UpdateWithNothingNewAddsNothing()
    {
        WaitForTiles(Start(), 6);

        Host host = StartUpdate();
        WaitForTiles(host, 6);

        Assert.Equal(firstSix, Media.Shown(host, "Title"));
        Assert.Equal(3, DatabaseFile().lowResVideos.Count);
    }

    [Fact]
    public void CheckSiteThenAWindowSwitchRereadsAndChecksBothPages()
    {
        Host host = Start();
        WaitForTiles(host, 6);
        uhd.Insert(0, Entry("2021/08/01", "uhd-d"));
        WritePages();

        host.Execute("click SettingsButton");
        // Check site followed by a switch back to Home is expected to refetch both pages. The
        // database is deleted so the wait sees the fresh write.
        host.Execute("click CheckSiteButton");
        host.Execute("click HomeButton");
        File.Delete(DatabasePath);
        WaitForTiles(host, 7);

        Assert.Equal("uhd-d", Media.Shown(host, "Title")[0]);
    }

    [Fact]
    public void AFailedPageRequestAddsNoVideosFromIt()
    {
        WritePages();
        // With the 1080 page missing, its request fails, so only the three uhd tiles are expected.
        File.Delete(folder + "/1080.html");
        Host host = Media.Start(streamingAssets, folder + "/missing", "--site", "file://" + folder + "/1080.html", "file://" + folder + "/4k.html");
        WaitForTiles(host, 3);

        Assert.Equal(new[] { "uhd-c", "uhd-b", "uhd-a" }, Media.Shown(host, "Title"));
    }

    [Fact]
    public void TokenButtonFillsTheTokens()
    {
        // The token file is read through the --api address, and its three fields are expected to
        // be copied into api.tokens.
        File.WriteAllText(folder + "/token.json", "{\"access_token\":\"abc\",\"token_type\":\"Bearer\",\"refresh_token\":\"r1\"}");
        Host host = Start();

        host.Execute("click SettingsButton");
        host.Execute("click TokenButton");
        API api = host.Find("Manager").GetComponent<API>();
        Media.WaitFor(host, () => api.tokens != null);

        Assert.Equal(("abc", "Bearer", "r1"), (api.tokens.access_token, api.tokens.token_type, api.tokens.refresh_token));
    }
}
