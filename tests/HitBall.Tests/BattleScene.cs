using System.Reflection;
using UnityEngine;

namespace HitBall.Tests
{
    /// <summary>
    /// The battle scene built by hand, as scenes are not written: the objects BattleCtrl.Awake and LoadChapter look up,
    /// a main camera, a ground and a floor, then BattleCtrl as the scene holds it. Each chapter gets one wood goal, as its prefab would.
    /// </summary>
    public static class BattleScene
    {
        public static GameObject ground;

        public static void Use()
        {
            EngineLoop.onSceneLoaded += name => { if (name.StartsWith("Hitball_Battle")) Build(); };
            EventManager.GetInstance.AddEventListener("CHAPTER_LOADED", AddGoal);
        }

        static void Build()
        {
            Transform env = new GameObject("changjing").transform;
            Transform tank = Child(env, "tank");
            Child(tank, "tankPos");
            Child(tank, "paodanPos");
            Child(env, "jiazi");
            Child(env, "bounds");
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            ground = new GameObject("ground") { tag = "xxtk_ground" };
            ground.AddComponent<Collider>();
            GameObject floor = new GameObject("floor") { layer = LayerMask.NameToLayer("Floor") };
            floor.AddComponent<Collider>();
            floor.transform.position = Vector3.down;
            new GameObject("BattleCtrl").AddComponent<BattleCtrl>();
        }

        static Transform Child(Transform parent, string name)
        {
            Transform t = new GameObject(name).transform;
            t.SetParent(parent);
            return t;
        }

        static void AddGoal(object o)
        {
            if (BattleChapter.inst.GetComponentInChildren<BattleGoal>() != null) return;
            GameObject goal = new GameObject("goal") { tag = "xxtk_goal_wood" };
            goal.AddComponent<Rigidbody>();
            goal.AddComponent<Collider>();
            goal.transform.SetParent(BattleChapter.inst.transform);
            goal.AddComponent<BattleGoal>();
        }

        public static GameObject Goal => Object.FindObjectOfType<BattleGoal>()?.gameObject;

        /// <summary>What the physics would do when a and b touch: OnTriggerEnter (one is a trigger) or OnCollisionEnter on both.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            bool trigger = a.GetComponent<Collider>().isTrigger || b.GetComponent<Collider>().isTrigger;
            Send(a, b, trigger);
            Send(b, a, trigger);
        }

        static void Send(GameObject self, GameObject other, bool trigger)
        {
            Collider collider = other.GetComponent<Collider>();
            object arg = trigger ? collider : new Collision { collider = collider };
            foreach (MonoBehaviour mb in self.GetComponents<MonoBehaviour>())
                mb.GetType().GetMethod(trigger ? "OnTriggerEnter" : "OnCollisionEnter", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(mb, new[] { arg });
        }
    }
}
