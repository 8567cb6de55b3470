// Stand-in for the Wb platform SDK: channel, ids and switches from settings, pages and analytics logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Wb.Extend;
using WbAESLibrary;

namespace Wb
{
    public class CoreManager
    {
        public static CoreManager Instance { get; } = new CoreManager();

        internal static string Env(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? "";
        }

        public string GetChannel() { return Env("WB_CHANNEL"); }
        public string GetPrjid() { return Env("WB_PRJID"); }
        public string GetAppid() { return Env("WB_APPID"); }
        public string GetImei() { return Env("WB_IMEI"); }
        public string GetLsn() { return Env("WB_LSN"); }
        public string GetPackageName() { return Env("WB_PACKAGE_NAME"); }
        public string GetCustomSwitch(string name) { return Env("WB_SWITCH_" + name.ToUpperInvariant()); }
        public string GetRedPacketSwitch() { return Env("WB_REDPACKET_SWITCH"); }

        public void CheckSignature(UnityAction onSucc, UnityAction onFail)
        {
            WbRunner.Run(Signature.CheckSignature(onSucc, onFail));
        }

        public void OpenPrivacyPolicy() { Debug.Log("Wb: would open the privacy policy page"); }
        public void OpenFeedback() { Debug.Log("Wb: would open the feedback page"); }
        public void OpenUserAgreement() { Debug.Log("Wb: would open the user agreement page"); }
        public void OpenUserAgreementNoCompany() { Debug.Log("Wb: would open the user agreement page (no company)"); }
        public void OpenActivityWeb(string url, string title) { Debug.Log("Wb: would open the activity page " + title + " " + url); }
    }

    public class ToolManager
    {
        public static ToolManager Instance { get; } = new ToolManager();

        public void SetKeyEnable() { Debug.Log("Wb: SetKeyEnable"); }
        public void ShockPhone() { Debug.Log("Wb: ShockPhone"); }
        public void ApplicationExit() { Application.Quit(); }
    }

    public class TjManager
    {
        public static TjManager Instance { get; } = new TjManager();

        public void TJCustomEvent(string eventId) { Debug.Log("Wb.Tj: event " + eventId); }
        public void TJCustomEvent(string eventId, string label) { Debug.Log("Wb.Tj: event " + eventId + " label " + label); }

        public void TJCustomEvent(string eventId, Dictionary<string, string> map)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> kv in map) pairs.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Wb.Tj: event " + eventId + " {" + string.Join(", ", pairs) + "}");
        }

        public void StartLevel(string level) { Debug.Log("Wb.Tj: start level " + level); }
        public void FinishLevel(string level, string score) { Debug.Log("Wb.Tj: finish level " + level + " score " + score); }
        public void FailLevel(string level, string score) { Debug.Log("Wb.Tj: fail level " + level + " score " + score); }
    }

    public class SocialManager
    {
        public static SocialManager Instance { get; } = new SocialManager();

        const string DefaultUser = "{\"openid\":\"test-openid\",\"accesstoken\":\"test-token\",\"nickname\":\"tester\",\"headimgUrl\":\"\",\"sex\":1}";

        public void Login(int channel, Action<bool> callback)
        {
            Debug.Log("Wb: login on channel " + channel);
            WbRunner.Later(() => callback?.Invoke(true));
        }

        public void GetUserInfo(int channel, Action<bool, string> callback)
        {
            string user = CoreManager.Env("WB_WECHAT_USER");
            if (user == "") user = DefaultUser;
            WbRunner.Later(() => callback?.Invoke(true, user));
        }
    }
}

namespace Wb.Extend
{
    internal class WbRunner : MonoBehaviour
    {
        static WbRunner inst;

        internal static void Run(IEnumerator routine)
        {
            if (inst == null)
            {
                GameObject go = new GameObject("[Wb]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                inst = go.AddComponent<WbRunner>();
            }
            inst.StartCoroutine(routine);
        }

        internal static void Later(Action action)
        {
            Run(NextFrame(action));
        }

        static IEnumerator NextFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}
