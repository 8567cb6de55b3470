using Wb;

public class PayUtils
{
    /// <summary>
    /// The pay results PayManager answers with; each is dispatched as the event of that name.
    /// </summary>
    public const string EVENT_PAY_SUCCESS = "1Pay_success";
    public const string EVENT_PAY_FAIL = "2Pay_fail";
    public const string EVENT_PAY_CANCEL = "3Pay_cancel";

    static PayUtils() { PayManager.Instance.onPayResult = result => EventManager.GetInstance.DispatchEvent(result); }

    /// <summary>
    /// 是否有独立计费通道
    /// </summary>
    /// <returns></returns>
    public static bool IsPayReady()
    {
        // True only when the platform reports its own payment channel.
        return PayManager.Instance.IsPayReady();
    }

    /// <summary>
    /// 调起计费
    /// </summary>
    /// <param name="payId">计费点</param>
    public static void OrderPay(int payId)
    {
        PayManager.Instance.OrderPay(payId);
    }

    /// <summary>
    /// 调起计费
    /// </summary>
    /// <param name="payId">计费点</param>
    public static void OrderPay(int payId, string userData)
    {
        PayManager.Instance.OrderPay(payId, userData);
    }
}
