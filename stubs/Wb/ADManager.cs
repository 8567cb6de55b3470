// Stand-in for the Wb platform SDK: ads report the video watched, payment answers unpaid, exit dialog logged.
using System;
using UnityEngine;
using Wb.Extend;

namespace Wb
{
    public class ADManager
    {
        public static ADManager Instance { get; } = new ADManager();

        public bool IsAdReady(string adName) { return true; }
        public bool IsAdBeOpenInLevel(string adName, int level) { return true; }

        public void OpenAd(string adName, Action<bool> onFinished)
        {
            Debug.Log("Wb.Ad: open " + adName);
            if (onFinished != null) WbRunner.Later(() => onFinished(true));
        }

        public void OpenAd(string adName, int width, int height, int x, int y)
        {
            Debug.Log("Wb.Ad: open " + adName + " at " + x + "," + y + " size " + width + "x" + height);
        }

        public void OpenAd(string adName, int width, int height, int x, int y, int rootWidth, int rootHeight)
        {
            Debug.Log("Wb.Ad: open " + adName + " at " + x + "," + y + " size " + width + "x" + height + " in " + rootWidth + "x" + rootHeight);
        }

        public void CloseAd(string adName) { Debug.Log("Wb.Ad: close " + adName); }
    }

    public class PayManager
    {
        public static PayManager Instance { get; } = new PayManager();

        public Action<string> onPayResult;
        public bool answerPaid;

        public bool IsPayReady() { return CoreManager.Env("WB_PAY_READY") == "true"; }
        public bool IsSupportExit() { return CoreManager.Env("WB_SUPPORT_EXIT") == "true"; }
        public void OpenExitGame() { Debug.Log("Wb.Pay: shows its exit dialog"); }

        public void OrderPay(int payId) { OrderPay(payId, null); }

        public void OrderPay(int payId, string userData)
        {
            Debug.Log("Wb.Pay: order " + payId + " " + userData);
            WbRunner.Later(() => onPayResult?.Invoke(answerPaid ? "1Pay_success" : "2Pay_fail"));
        }
    }
}
