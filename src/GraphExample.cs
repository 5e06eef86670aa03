using UnityEngine;

using Rapid.Tools;

public class GraphExample : MonoBehaviour {

	public Texture2D texture;
    private float lastFPS;

	void Awake () {
        // Must run before AddStyle and CreateLog below, which go through Graph.Instance.
        Graph.Initialize();

        // quick example, you can use many styles for your windows, that will be the simplest
        Graph.Instance.AddStyle(new GraphLogStyle("logFPSStyle", new Color(0.5f, 0.5f, 1f), Color.cyan, new[] { new Color(0.5f, 0.2f, 0.92f, 1f), new Color(0.2f, 0.1f, 0.86f, 1f) }));

        // init and name windows
        Graph.Instance.CreateLog("Sin -> Cos", new[] { "Sin", "Cos" }, "logFPSStyle");
        // init windows without style (default)
        Graph.Instance.CreateLog("FPS", new string[] { "FPS", "AFPS" });
    }

    private void OnApplicationQuit()
    {
        // Pairs with Graph.Initialize in Awake.
        Graph.Dispose();
    }
	
	void Update () {

        // log mouse position at "MousePos" window
        Graph.Log("MousePos", (Vector2)Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            // log event (can be useful, using with coroutines, events, etc.
            Graph.LogEvent("MousePos", "Left Button");
        }

        if (Input.GetMouseButtonDown(1)) {
            Graph.LogEvent("MousePos", "Right Button", Color.yellow);
        }

        // Frame time scaled by 100 and capped at 10. A 0.05 s frame gives 5, and any frame of 0.1
        // s or longer gives 10.
        float FPS = Mathf.Min(Time.deltaTime * 100f, 10.0f);

        // quick example, with 2 variables
        Graph.Log("FPS", FPS, Time.smoothDeltaTime * 100f);



        // event log - when fail
        if ((FPS - lastFPS) >= 5)
        {
            // Fires when the value jumps by 5 or more in one frame, for example from 3 to 8.
            Graph.LogEvent("FPS", "LowFPS");
        }


        // This must stay after the comparison above, so that the comparison uses the previous
        // frame's value.
        lastFPS = FPS;

        // log two variables
        if (Time.timeSinceLevelLoad < 20f)
        {
            // Only logged during the first 20 seconds after the level loads.
            Graph.Log("Sin -> Cos", Mathf.Sin(Time.time), Mathf.Cos(Time.time));
        }
	}

    void OnGUI()
    {

        GUILayout.Space(40);
        GUILayout.Label("Create new log windows with customize design");

        GUILayout.Space(40);
        GUILayout.Box(new GUIContent(texture));
        GUILayout.Space(40);

        GUILayout.Label("Full source code in examples folder from Downloads section");

        GUILayout.Label("This graph log tool source code creating by Rapid - Jordan Sample, you can view highest resolution of article here:");
        GUILayout.Label("http://www.armedunity.com/topic/11607-graphlog//");

        GUILayout.Space(40);

        GUILayout.Label("With respectfull Talmera");

        if (GUILayout.Button("Talmera Website", GUILayout.Width(100)))
        {
            Application.OpenURL("http://www.author-site.example/");
        }

    }
}
