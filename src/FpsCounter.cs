/*
 * Counts the frames in each real-time window of just over one second and shows the last count as a
 * label in the top-left corner. F1 shows or hides the label.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    private int count;
    private double lastTimeStamp;
    private float result;
    private bool showFrameRate = true;

    private void Start()
    {
        this.lastTimeStamp = Time.realtimeSinceStartup;
        this.showFrameRate = true;
    }

    private void Update()
    {
        this.count++;
        // Real time is used so time scale has no effect. For example, 60 frames before the 1 s
        // mark is passed shows as 60.
        if (Time.realtimeSinceStartup - this.lastTimeStamp > 1.0)
        {
            this.result = this.count;
            this.count = 0;
            this.lastTimeStamp = Time.realtimeSinceStartup;
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (this.showFrameRate)
            {
                this.showFrameRate = false;
            }
            else
            {
                this.showFrameRate = true;
            }
        }
    }

    private void OnGUI()
    {
        if (this.showFrameRate)
        {
            GUI.Label(new Rect(0f, 0f, 200f, 20f), rd.gW() + this.result.ToString(rd.gw()));
        }
    }
}
