// Stand-in for the analytics services: Amplitude (global class of the Amplitude SDK) and
// UnityEngine.Analytics (Unity Analytics). They only log what they are given.
public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public void init(string apiKey) { UnityEngine.Debug.Log("amplitude: init " + apiKey); }
    public void logRevenue(double amount) { UnityEngine.Debug.Log("amplitude: revenue " + amount); }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("analytics: transaction " + productId + " " + amount + " " + currency);
        }
    }
}
