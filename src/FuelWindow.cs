/*
 * Fuel popup content: the title's "$$" marker is filled with the fuel still needed, fuelToStart
 * minus current fuel, and both buttons forward to EndFuelWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelWindow : MonoBehaviour
{
    public Text Title;

    void Start()
    {
        Title.text = Localizator.s("fuel_head").Replace("$$", (Constants.fuelToStart - PlayerInfo.Get(PlayerInfo.Param.CurrentFuel)).ToString());
    }

    public void CloseFuel()
    {
        EndFuelWindow.Close();
    }
    public void OpenShop()
    {
        // Close runs the stored close callback before OpenShop passes the shop callbacks on.
        EndFuelWindow.Close();
        EndFuelWindow.OpenShop();

    }
}
