/*
 * Ends a video scene. Pressing the action at any time loads ScenesM's scene. When the clip ends,
 * it either loads that scene or, if wait is set, stops the video and shows the show object. The
 * end handler is attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Video;

public class VideoEnding : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private ScenesM scenesM;

    [SerializeField] private InputActionReference action;
    public bool wait = false;

    public GameObject show;

    private void Update()
    {
        if (action.action.WasPressedThisFrame())
        {
            scenesM.SwitchScene();
        }
    }

    private void OnEnable()
    {
        if (videoPlayer == null)
        {
            videoPlayer = GetComponent<VideoPlayer>();
        }

        videoPlayer.loopPointReached += OnVideoEnd;
    }

    private void OnDisable()
    {
        if (videoPlayer != null)
        {
            videoPlayer.loopPointReached -= OnVideoEnd;
        }
    }

    private void OnVideoEnd(VideoPlayer source)
    {
        if (!wait)
        {
            scenesM.SwitchScene();
        }
        else
        {
            videoPlayer.Stop();
            show.SetActive(true);
        }
    }
}
