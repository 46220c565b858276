/*
 * Out-of-fuel popup held as one static screen, which the first Awake builds hidden. Show stores a
 * close callback and three shop callbacks, shows the popup and notifies the Android side. OpenShop
 * hands the shop callbacks to the fuel shop and hides the popup. Close hides it and runs the close
 * callback. Each Show replaces all four callbacks, and any that are omitted become null.
 */
using System;
using UnityEngine;
using Dordevel;

public class EndFuelWindow : MonoBehaviour
{
    public static EndFuelWindow instance;

    static GameObject EndFuelScreen = null;
    /// <summary>
    /// Set by Show and kept until the next Show overwrites them, so OpenShop and Close use whatever
    /// the latest Show passed.
    /// </summary>
    static Action EndFuelClosed;
    static Action onShop1;
    static Action onShop2;
    static Action onShop3;
    
    // Use this for initialization
    void Awake()
    {
        instance = this;
        if (EndFuelScreen == null)
        {
            GameObject prefab = Resources.Load("UI/FuelPopup") as GameObject;
            EndFuelScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            EndFuelScreen.name = "FuelPopup";
            EndFuelScreen.SetActive(false);
        }
    }
    
    public static void Show(Action onClosed = null, Action onShop1 = null, Action onShop2 = null, Action onShop3 = null)
    {
        EndFuelClosed = onClosed;
        EndFuelWindow.onShop1 = onShop1;
        EndFuelWindow.onShop2 = onShop2;
        EndFuelWindow.onShop3 = onShop3;
        if(EndFuelScreen != null)
        {
            EndFuelScreen.SetActive(true);
        }

        // The Android side is told through a static Java method; the bridge works only on Android.
        using (AndroidJavaObject jc = new AndroidJavaObject("com.u.p"))
        {
            jc.CallStatic("out_of_fuel");
        }
    }

    public static void OpenShop()
    {
        SoundManager.Play("click");
                
        // The shop callbacks that Show stored are passed on here.
        ShopWindow.ShowFuel(onShop1, onShop2, onShop3);
        if(EndFuelScreen != null)
        {
            EndFuelScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike Show and OpenShop, this doesn't check the screen for null, so an Awake must have
    /// built it first.
    /// </summary>
    public static void Close()
    {
        EndFuelScreen.SetActive(false);
        if(EndFuelClosed != null)
        {
            EndFuelClosed();
        }
        SoundManager.Play("click");
        Analytics.LogEvent("end_fuel_close");
    }
}
