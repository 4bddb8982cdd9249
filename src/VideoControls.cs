/*
 * Drives a video player's seek slider, play/pause input and elapsed/total timer. Each LateUpdate
 * pushes the playback fraction into the slider unless a drag is in progress. When a drag ends,
 * StoppedDragging sets the player's time and raises a seeking overlay, which Update lowers once
 * the player reports a new frame. The PlayPause input axis toggles playback on its rising edge and
 * flips the linked button images. The timer formatting helpers repeat those in VideoDatabase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

public class VideoControls : MonoBehaviour
{
    private VideoPlayer videoPlayer;
    public float sliderPosition;
    public Slider slider;
    public bool beingDragged;
    
    public bool seeking;
    public GameObject seekingBackground;
    public float curFrame;
    public float seekCurFrame;
    public float seekSetFrame;

    public List<SwitchImages> switchImages = new List<SwitchImages>();
    public TextMeshProUGUI timer;
    public bool reachedFullscreen;
    bool prevPressedSpacePause;
    // Start is called before the first frame update
    void Start()
    {
        videoPlayer = GetComponent<VideoPlayer>();
    }

    // Update is called once per frame
    void Update()
    {
        GetInput();

        // Seek ends once the player reports a frame that differs from the frame at release and is
        // past the target; a paused or ended player brings no later frame, so there any new frame
        // will do. The overlay stays up until the new position is actually decoded.
        if (seeking && videoPlayer.frame != seekCurFrame && (videoPlayer.frame > seekSetFrame || !videoPlayer.isPlaying))
        {
            seeking = false;
            seekingBackground.SetActive(false);
            beingDragged = false;
        }
    }

    private void LateUpdate()
    {
        // Fraction of frames played. For example, frame 300 of 1200 gives 0.25.
        sliderPosition = (videoPlayer.frame / (float)(videoPlayer.frameCount));
        
        // beingDragged stays true after release until the seek completes. This keeps the handle
        // from jumping back to the old frame while the new one decodes.
        if (!beingDragged)
        {
            slider.SetValueWithoutNotify(sliderPosition);
            curFrame = videoPlayer.frame;
        }

        UpdateTimer();
    }

    public void GetInput()
    {
        // Only the first frame on which the axis turns positive toggles playback.
        // prevPressedSpacePause blocks repeats while the input is held and resets once the axis
        // drops to zero or below.
        if(Input.GetAxis("PlayPause") > 0 && prevPressedSpacePause == false)
        {
            prevPressedSpacePause = true;
            PausePlay();
            foreach (var image in switchImages)
            {
                image.ToggleImages();
            }
        }
        else if (Input.GetAxis("PlayPause") <= 0)
        {
            prevPressedSpacePause = false;
        }
    }

    public void BeingDragged()
    {
        beingDragged = true;
    }

    public void StoppedDragging()
    {
        // Example: with 1200 frames and the slider at 0.25, the target frame is 300. For a 40 s
        // clip the time becomes RoundToInt(10) = 10 s. Time is rounded to whole seconds, so the
        // landing point can miss the target frame by up to half a second. seekCurFrame keeps the
        // frame at release so Update can tell when it changes.
        curFrame = Mathf.RoundToInt(videoPlayer.frameCount * slider.value);
        seekCurFrame = videoPlayer.frame;
        seekSetFrame = Mathf.RoundToInt(videoPlayer.frameCount * slider.value);
        videoPlayer.time = Mathf.RoundToInt((float)videoPlayer.length * slider.value);
        this.seeking = true;
        seekingBackground.SetActive(true);
    }

    public void PausePlay()
    {
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Pause();
        }
        else
        {
            videoPlayer.Play();
        }
    }

    public void UpdateTimer()
    {
        // The total is frameCount divided by frameRate, not the player's length.
        timer.text = convertToTimerFormat((float)videoPlayer.time) + " / " + convertToTimerFormat(ConvertFrameToSeconds(videoPlayer.frameRate, videoPlayer.frameCount));
    }

    public float ConvertFrameToSeconds(float frameRate, float totalFrames)
    {
        return totalFrames / frameRate;
    }

    /// <summary>
    /// Example: 3725 s gives hours 1, minutes floor(62.08 − 60) = 2 and seconds floor(3725 − 3720)
    /// = 5, which prints "01:02:05". 125 s has no hour part and prints "2:05".
    /// </summary>
    public string convertToTimerFormat(float timePassedInSeconds)
    {
        float hours = ConvertToTimeDenomination(timePassedInSeconds, 3600, 0, 0);
        float minutes = ConvertToTimeDenomination(timePassedInSeconds, 60, hours, 60);
        float seconds = ConvertToTimeDenomination(timePassedInSeconds, 1, minutes + hours * 60, 60);

        string hourText = NeedAZeroInFront(hours, true, false, true, false);
        string minuteText = NeedAZeroInFront(minutes, false, true, true, IsHourGreaterThanZero(hours));
        string secondText = NeedAZeroInFront(seconds, false, false, false, false);

        return hourText + minuteText + secondText;
    }

    bool IsHourGreaterThanZero(float hour)
    {
        if (hour > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Subtracts the larger units already counted, expressed in this unit, and floors the rest. For
    /// example, minutes for 3725 s are floor(3725/60 − 1 × 60) = 2.
    /// </summary>
    public float ConvertToTimeDenomination(float timeInSeconds, float secondsInUnit, float denominationAbove, float unitsInDenominationAbove)
    {
        float unitInDenomination = Mathf.Floor(timeInSeconds / secondsInUnit - denominationAbove * unitsInDenominationAbove);

        return unitInDenomination;
    }

    /// <summary>
    /// Hours print only when above zero. Minutes get a leading zero only when there are hours.
    /// Seconds always use two digits, and zero seconds give "00". Zero minutes print "0:" under an
    /// hour and "00:" with hours, the extra zero coming from the check below.
    /// </summary>
    public string NeedAZeroInFront(float time, bool isHour, bool isMinute, bool colonAfter, bool minuteIsHourGreaterThanZero)
    {
        string newText;
        if (time > 9)
        {
            newText = time.ToString();
        }
        else
        {
            if (time > 0 && time < 10 && !isMinute)
            {
                newText = "0" + time.ToString();
            }
            else if (time > 0 && time < 10 && isMinute && !minuteIsHourGreaterThanZero)
            {
                newText = time.ToString();
            }
            else if (time > 0 && time < 10 && isMinute && minuteIsHourGreaterThanZero)
            {
                newText = "0" + time.ToString();
            }
            else if (isMinute)
            {
                newText = "0";
            }
            else
            {
                if (!isMinute && !isHour)
                {
                    newText = "00";
                }
                else
                {
                    newText = "";
                }
            }
        }

        if (isMinute && time == 0 && minuteIsHourGreaterThanZero)
        {
            newText += "0";
        }

        if (colonAfter && !isHour)
        {
            newText += ":";
        }
        else if (colonAfter && isHour && time > 0)
        {
            newText += ":";
        }

        return newText;
    }
}
