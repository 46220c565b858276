/*
 * Sends game events and revenue to analytics. Init must run before Transaction, because it sets
 * the shared Amplitude instance that Transaction logs revenue to. Each purchase is then also
 * passed on to Unity Analytics.
 */
using System.Collections.Generic;

using UnityEngine;

/*
*	Analytics
*
*	Все события для Amplitude и Unity Analytics
*	
*/
public class Analytics : MonoBehaviour 
{
	static Amplitude amplitude;
	static bool isInited = false;
	//Инициализация
	public static void Init()
	{
        amplitude = Amplitude.Instance;
        amplitude.init("YOUR_AMPLITUDE_API_KEY");

		isInited = true;
	}

	public static void LogEvent (string eventName, Dictionary<string, object> values = null)
	{
		Debug.Log ("+++++++++++++++++logevent "+eventName);
	}

	public static void Transaction(string productId, decimal price, string currency, string receipt, string signature)
	{
		amplitude.logRevenue ((double)price);
		UnityEngine.Analytics.Analytics.Transaction(productId, price, currency, receipt, signature);
	}
}
