using UnityEngine;

// Attach this to an object with a UILabel to make a frames/second indicator.
// It calculates frames/second over each updateInterval,
// so the display does not keep changing wildly.
//
// It is also fairly accurate at very low FPS counts (<10).
// We do this not by simply counting frames per interval, but
// by accumulating FPS for each frame. This way we end up with
// correct overall FPS even if the interval renders something like
// 5.5 frames.

public class ShowFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum = 0; // FPS accumulated over the interval
    private float frames = 0; // Frames drawn over the interval
    private float timeLeft; // Left time for current interval

    public TextMesh text3d;
    public UILabel curLabel;
    public GUIStyle curStyle;
    void Start()
    {
        timeLeft = updateInterval;
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        // timeScale/deltaTime is the current frame's rate; dividing the sum by frames gives the
        // average, e.g. 30 + 20 over 2 frames gives 25. A timeScale of 0 reads 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - start new interval
        if (timeLeft <= 0.0f)
        {
            // Both counters reset in the same frame, so OnGUI skips drawing until the next frame
            // is counted.
            timeLeft = updateInterval;
            accum = 0;
            frames = 0;
        }

    }

    void OnGUI()
    {
        if (frames > 0)
        {
            // Only curLabel is written; text3d and curStyle are not used here.
            curLabel.text = (accum / frames).ToString("f2");
        }
    }
}
