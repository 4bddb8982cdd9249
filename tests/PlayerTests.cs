/*
 * Each test gets a fresh temp folder holding one 3 second 1280x720 clip, starts the program on
 * that folder with a new StreamingAssets folder, clicks the only tile and waits for the
 * VideoPlayer to be prepared, so every Fact begins with that clip loaded. The tests then drive the
 * host through text commands such as click, key, slide, wait and mouse, or set Input axes
 * directly, and read scene objects back by name. Screen, Cursor and Input are global, so they rely
 * on the assembly-wide switch in Media.cs that stops tests running in parallel.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// Jobs 8 to 15 and 18, and the rules they rest on: a 3 second clip played from its tile.
public class PlayerTests
{
    readonly Host host;
    readonly VideoPlayer player;
    readonly string path;

    public PlayerTests()
    {
        // xUnit builds a new instance for each Fact, so no folder, program or player is shared
        // between tests.
        string folder = Media.NewFolder();
        path = folder + "/clip one.mp4";
        Media.Video(path, 1280, 720, 3, new System.DateTime(2021, 1, 1));
        // Passing null makes Media.Start create an empty StreamingAssets folder, so no settings or
        // database from another test is read.
        host = Media.Start(null, folder);
        host.Execute("click VideoTile(Clone)");
        player = host.Find("Video").GetComponent<VideoPlayer>();
        // Every test asserts on url, time or play state, which are only meaningful once the clip
        // is prepared.
        Media.WaitFor(host, () => player.isPrepared);
    }

    string PlayPauseSprite()
    {
        return host.Find("PlayPauseButton").GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void TileClickShowsThePlayerAndPlaysTheFile()
    {
        Assert.True(host.Find("Player").activeSelf);
        Assert.Equal("file://" + path, player.url);
        Assert.True(player.isPlaying);
        Assert.Equal("Pause", PlayPauseSprite());
    }

    [Fact]
    public void PlayPauseKeyAndButtonToggle()
    {
        host.Execute("key PlayPause");
        Assert.False(player.isPlaying);
        Assert.Equal("Play", PlayPauseSprite());

        host.Execute("click PlayPauseButton");
        Assert.True(player.isPlaying);
        Assert.Equal("Pause", PlayPauseSprite());
    }

    [Fact]
    public void HeldPlayPauseKeyTogglesOnce()
    {
        // The axis is held at 1 through about 0.2 s of frames. The clip starts out playing, so a
        // single toggle ends paused, while an even number of toggles would leave it playing.
        Input.axes["PlayPause"] = 1f;
        host.Execute("wait 0.2");
        Input.axes["PlayPause"] = 0f;

        Assert.False(player.isPlaying);
    }

    [Fact]
    public void SeekMovesToTheFractionAndHidesSeekingOnceTheFramePasses()
    {
        // Pausing first means a seek is finished as soon as the new frame shows. Half of the 3 s
        // clip would be 1.5 s, but the player is expected to report 2 s.
        host.Execute("key PlayPause");
        host.Execute("slide SeekSlider 0.5");
        Assert.Equal(2, player.time);
        Assert.True(host.Find("Seeking").activeSelf);

        host.Frame();
        Assert.False(host.Find("Seeking").activeSelf);
    }

    // 0.4 of 3 s lands at 1 s, frame 25, before the target frame 30: playing, the overlay waits for
    // a frame past the target; paused, the new frame ends it.
    [Fact]
    public void SeekingWaitsForTheTargetWhilePlayingAndNotWhenPaused()
    {
        host.Execute("slide SeekSlider 0.4");
        host.Frame();
        Assert.True(host.Find("Seeking").activeSelf);
        host.Execute("wait 0.5");
        Assert.False(host.Find("Seeking").activeSelf);

        host.Execute("key PlayPause");
        host.Execute("slide SeekSlider 0.4");
        host.Frame();
        Assert.False(host.Find("Seeking").activeSelf);
        Assert.False(host.Find("Video").GetComponent<VideoControls>().beingDragged);
    }

    [Fact]
    public void TimerFollowsPlayback()
    {
        host.Execute("wait 1.5");

        Assert.Equal("0:01 / 0:03", host.Find("Timer").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void VolumeIsSetOnReleaseAndMuteToggles()
    {
        EventTrigger volumeSlider = host.Find("VolumeSlider").GetComponent<EventTrigger>();
        // While the pointer is down, moving the slider to 0.25 must leave the audio at 1. The
        // value is applied only on PointerUp.
        volumeSlider.Execute(EventTriggerType.PointerDown, new PointerEventData());
        volumeSlider.GetComponent<Slider>().value = 0.25f;
        host.Frame();
        Assert.Equal(1f, player.GetDirectAudioVolume(0));

        volumeSlider.Execute(EventTriggerType.PointerUp, new PointerEventData());
        Assert.Equal(0.25f, player.GetDirectAudioVolume(0));

        host.Execute("click MuteButton");
        Assert.True(player.GetDirectAudioMute(0));
        host.Execute("click MuteButton");
        Assert.False(player.GetDirectAudioMute(0));
    }

    [Fact]
    public void CloseHidesThePlayerAndStopsPlayback()
    {
        host.Execute("click CloseButton");

        Assert.False(host.Find("Player").activeSelf);
        Assert.False(player.isPlaying);
    }

    [Fact]
    public void FullscreenGrowsBorderlessAndEscapeRestoresOnceGrown()
    {
        Animator animator = host.Find("Scaler").GetComponent<Animator>();
        // Growing keeps the old window width, 1280, and switches to a 1920x1080 borderless
        // FullScreenWindow. The first Esc leaves the width at 1920. Only the second one restores
        // 1280x720 Windowed and turns ReduceScale back on.
        host.Execute("click Video");
        Assert.False(animator.GetBool("ReduceScale"));
        Assert.Equal(1280, host.Find("GlobalProperties").GetComponent<GlobalProperties>().windowWidth);
        Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow), (Screen.width, Screen.height, Screen.fullScreenMode));

        host.Execute("key EscFullscreen");
        Assert.Equal(1920, Screen.width);

        host.Execute("key EscFullscreen");
        Assert.True(animator.GetBool("ReduceScale"));
        Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
    }

    [Fact]
    public void WithBorderlessOffOnlyTheAnimatorChanges()
    {
        // Borderless starts on, as the test above shows, so one toggle turns it off and the click
        // only flips the animator.
        host.Find("GlobalProperties").GetComponent<GlobalProperties>().ToggleBorderless();
        host.Execute("click Video");

        Assert.False(host.Find("Scaler").GetComponent<Animator>().GetBool("ReduceScale"));
        Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
    }

    [Fact]
    public void IdleControlsShowWhenSmallAndHideWhenLargeAndStill()
    {
        // Pointing at the small video shows ScaledButtons but not Controls. After growing,
        // Controls are shown 0.5 s later and are hidden with the cursor by 2 s without mouse
        // movement. A mouse move brings both back within a frame.
        host.Execute("point Video");
        host.Frame();
        Assert.True(host.Find("ScaledButtons").activeSelf);
        Assert.False(host.Find("Controls").activeSelf);

        host.Execute("click Video");
        host.Execute("wait 0.5");
        Assert.True(host.Find("Controls").activeSelf);
        host.Execute("wait 1.5");
        Assert.False(host.Find("Controls").activeSelf);
        Assert.False(Cursor.visible);

        host.Execute("mouse 10 10");
        host.Frame();
        Assert.True(host.Find("Controls").activeSelf);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void CutoutMaskRendersWithANotEqualStencilCopy()
    {
        CutoutMaskUI mask = new GameObject("Mask").AddComponent<CutoutMaskUI>();

        // The material used for rendering is expected to be a separate copy whose stencil compare
        // is NotEqual, while the assigned material keeps 0.
        Material rendered = mask.materialForRendering;

        Assert.NotSame(mask.material, rendered);
        Assert.Equal((int)CompareFunction.NotEqual, rendered.GetInt("_StencilComp"));
        Assert.Equal(0, mask.material.GetInt("_StencilComp"));
    }
}
