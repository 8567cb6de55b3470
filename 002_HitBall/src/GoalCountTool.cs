/*
 * Counts tagged goal objects in the scene on a timer and broadcasts the counts. The static Start
 * first calls Stop to destroy any existing counters, then spawns one persistent counter object.
 * That object's coroutine waits the interval, counts objects by tag into an Info, and dispatches
 * it through EventManager under EVENT_NAME. It repeats until Stop destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoalCountTool : MonoBehaviour
{
    public static string EVENT_NAME = "GOAL_COUNTS";
    static float interval = 0.1f;
    public class Info
    {
        public int woodCount;
        public int glassCount;
        public int bombCount;
        public int stoneCount;
        public int obsCount;
        public override string ToString()
        {
            int total = woodCount + glassCount + bombCount + stoneCount + obsCount;
            return string.Format("总数:{0}\n木块:{1}\n玻璃:{2}\n炸弹:{3}\n石块:{4}\n障碍物:{5}",
                total, woodCount, glassCount, bombCount, stoneCount, obsCount);
        }
    }
    public static void Start(float intervalSeconds = 0.1f)
    {
        interval = intervalSeconds;
        // Stop runs before the new object is created, so its search cannot destroy the new counter
        // and at most one counter is left.
        Stop();
        new GameObject() { name = "GoalCountTool" }.AddComponent<GoalCountTool>();
    }
    public static void Stop()
    {
        var tools = UnityEngine.Object.FindObjectsOfType<GoalCountTool>();
        foreach(var t in tools)
        {
            Destroy(t.gameObject);
        }
    }
    void Awake()
    {
        StartCoroutine(procSeconds());
        // Keeps counting across scene loads until Stop is called.
        DontDestroyOnLoad(this.gameObject);
    }

    private IEnumerator procSeconds()
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            var info = new Info();
            // Wood and glass each add two tags together: the plain one and its cone variant.
            info.woodCount = GameObject.FindGameObjectsWithTag("xxtk_goal_wood").Length
                + GameObject.FindGameObjectsWithTag("xxtk_goal_wood_cone").Length;
            info.glassCount = GameObject.FindGameObjectsWithTag("xxtk_goal_glass").Length
                + GameObject.FindGameObjectsWithTag("xxtk_goal_glass_cone").Length;
            info.bombCount = GameObject.FindGameObjectsWithTag("xxtk_goal_bomb").Length;
            info.stoneCount = GameObject.FindGameObjectsWithTag("xxtk_goal_stone").Length;
            info.obsCount = GameObject.FindGameObjectsWithTag("xxtk_obstacle").Length;

            EventManager.GetInstance.DispatchEvent(EVENT_NAME, info);
        }
    }
}
