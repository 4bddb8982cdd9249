using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One scene runs at a time: the engine's state is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test data made on the spot (videos with ffmpeg, images, settings) and the start of the program on it.
public static class Media
{
    static readonly string cache = NewFolder();

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "videobrowser-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // A small test-pattern video, made once per size and length, with the given file date.
    public static void Video(string path, int width, int height, int seconds, DateTime date)
    {
        string made = Path.Combine(cache, width + "x" + height + "-" + seconds + Path.GetExtension(path));
        if (!File.Exists(made))
        {
            Process ffmpeg = Process.Start("ffmpeg", new[] { "-v", "error", "-y", "-f", "lavfi", "-i", "testsrc=size=" + width + "x" + height + ":rate=25", "-t", seconds.ToString(), "-pix_fmt", "yuv420p", made });
            ffmpeg.WaitForExit();
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.Copy(made, path);
        File.SetLastWriteTime(path, date);
    }

    // Three videos in two subfolders, each with an image named like it.
    public static string Library()
    {
        string folder = NewFolder();
        Video(folder + "/a/clip one.mp4", 1280, 720, 3, new DateTime(2021, 1, 1));
        Video(folder + "/b/clip two.mp4", 1920, 1080, 2, new DateTime(2022, 1, 1));
        Video(folder + "/a/long three.mkv", 1280, 720, 1, new DateTime(2020, 1, 1));
        File.WriteAllText(folder + "/a/clip one.png", "image");
        File.WriteAllText(folder + "/b/clip two.jpg", "image");
        File.WriteAllText(folder + "/a/long three.png", "image");
        return folder;
    }

    // Starts the program with its own StreamingAssets folder, or the one given.
    public static Host Start(string streamingAssets, params string[] args)
    {
        Application.streamingAssetsPath = streamingAssets ?? Path.Combine(NewFolder(), "StreamingAssets");
        Host host = new Host(args);
        host.Frame();
        return host;
    }

    public static void WriteSettings(string streamingAssets, string folder, string navigatorJson)
    {
        Directory.CreateDirectory(streamingAssets);
        File.WriteAllText(streamingAssets + "/DFPlayerConfig.json", "{\"rootFolderPath\":\"" + folder + "\",\"videoNavs\":[" + navigatorJson + "]}");
    }

    public static string Navigator(params string[] lists)
    {
        return "{\"navigatorName\":\"Clips\",\"videoLists\":[" + string.Join(",", lists) + "]}";
    }

    public static string List(string name, string canContain = "", string exclude = "")
    {
        return "{\"videoListName\":\"" + name + "\",\"canContainTags\":[" + canContain + "],\"excludeWithTags\":[" + exclude + "]}";
    }

    // What `show` prints after each object of that name, in screen order.
    public static List<string> Shown(Host host, string name)
    {
        return host.Execute("show").Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(name + " ")).Select(l => l.Substring(name.Length + 1).Trim('"')).ToList();
    }

    public static void WaitFor(Host host, Func<bool> condition)
    {
        Assert.True(host.RunUntil(condition), "the condition did not hold in time");
    }
}
