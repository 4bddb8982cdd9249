/*
 * Keeps a slider in step with the direct audio volume of track 0 on a video player. LateUpdate
 * mirrors the volume into the slider unless a drag is in progress, and on release the slider's
 * value becomes the new volume. Track 0's mute and the player's play/pause can also be toggled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

public class VolumeControls : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public float sliderPosition;
    public Slider slider;
    public bool beingDragged;
    
    public bool seeking;
    public GameObject seekingBackground;
    public float curFrame;
    public float seekCurFrame;
    public float seekSetFrame;
    
    public TextMeshProUGUI timer;
    public float volumeLevel;

    // Start is called before the first frame update
    void Start()
    {
        // Read once at Start and not updated afterwards.
        volumeLevel = videoPlayer.GetDirectAudioVolume(0);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void LateUpdate()
    {
        sliderPosition = videoPlayer.GetDirectAudioVolume(0);

        if (!beingDragged)
        {
            slider.SetValueWithoutNotify(sliderPosition);
        }
    }

    public void BeingDragged()
    {
        this.beingDragged = true;
    }

    public void StoppedDragging()
    {
        this.beingDragged = false;
        // The volume changes only when the drag ends, not while the handle moves.
        videoPlayer.SetDirectAudioVolume(0, slider.value);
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


    public void ToggleMute()
    {
        if (videoPlayer.GetDirectAudioMute(0))
        {
            videoPlayer.SetDirectAudioMute(0, false);
        }
        else
        {
            videoPlayer.SetDirectAudioMute(0, true);
        }
    }
}
