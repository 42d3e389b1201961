/*
 * Measures frame rate in an endless coroutine: every frequency seconds it divides the frames
 * rendered by the real time that passed and shows the rounded result. Example: 30 frames in 0.5
 * real seconds shows 60 fps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public int FramesPerSec
    {
        get;
        protected set;
    }

    private void Start()
    {
        StartCoroutine(FPS());
    }

    public Text fps_txt;
    public float frequency = 0.5f;
    private IEnumerator FPS()
    {
        for (; ; )
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            // The wait runs on scaled game time, while the span is taken from real time.
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            fps_txt.text = FramesPerSec.ToString() + " fps";
        }
    }
}
