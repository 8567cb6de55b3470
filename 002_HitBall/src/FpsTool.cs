/*
 * Counts frames over one-second windows and broadcasts each count through EventManager under
 * EVENT_NAME. Start first destroys any existing FpsTool objects so that a single counter runs, and
 * the new object survives scene loads.
 */
using System.Collections;
using UnityEngine;

public class FpsTool : MonoBehaviour
{
    public static string EVENT_NAME = "FPS_TOOL_FPS";
    private int fpsFrame;

    public static void Start()
    {
        Stop();
        new GameObject { name = "FpsTool" }.AddComponent<FpsTool>();
    }

    public static void Stop()
    {
        FpsTool[] tools = FindObjectsOfType<FpsTool>();
        foreach (FpsTool tool in tools)
        {
            Destroy(tool.gameObject);
        }
    }

    void Awake()
    {
        StartCoroutine(procSeconds());
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator procSeconds()
    {
        while (true)
        {
            // The count is reset at the start of each window, so every dispatched value is the
            // number of frames seen during that second.
            fpsFrame = 0;
            yield return new WaitForSeconds(1.0f);
            // The count is boxed into the sender argument, so listeners read it as an int.
            EventManager.GetInstance.DispatchEvent(EVENT_NAME, fpsFrame);
        }
    }

    // Update is called once per frame
    void Update()
    {
        fpsFrame++;
    }
}
