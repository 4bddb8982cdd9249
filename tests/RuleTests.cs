/*
 * Checks two conversions on components added to bare GameObjects, with no program started.
 */
using UnityEngine;
using Xunit;

// Rules of src/ that need no scene.
public class RuleTests
{
    /// <summary>
    /// Under an hour the minutes are not padded, as 65 s gives "1:05". An hour or more adds
    /// two-digit hours, as 3725 s gives "01:02:05".
    /// </summary>
    [Theory]
    [InlineData(0, "0:00")]
    [InlineData(65, "1:05")]
    [InlineData(125, "2:05")]
    [InlineData(3725, "01:02:05")]
    public void TimerFormat(float seconds, string text)
    {
        VideoControls videoControls = new GameObject("Video").AddComponent<VideoControls>();

        Assert.Equal(text, videoControls.convertToTimerFormat(seconds));
    }

    [Theory]
    [InlineData("4K", 2160)]
    [InlineData("1080p", 1080)]
    [InlineData("720p", 720)]
    [InlineData("4k", -1)]
    public void ResolutionFromSearchTerm(string term, float height)
    {
        SearchVideos searchVideos = new GameObject("Manager").AddComponent<SearchVideos>();

        Assert.Equal(height, searchVideos.ConvertToResolution(term));
    }
}
