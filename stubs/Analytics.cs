// Stand-in for the analytics services: Amplitude (global class of the Amplitude SDK) and
// UnityEngine.Analytics (Unity Analytics). They only log what they are given.
public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public void init(string key) { UnityEngine.Debug.Log("amplitude: init " + key); }
    public void logRevenue(double price) { UnityEngine.Debug.Log("amplitude: revenue " + price); }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal price, string currency, string receipt, string signature)
        {
            Debug.Log("analytics: transaction " + productId + " " + price + " " + currency);
        }
    }
}
