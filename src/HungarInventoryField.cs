/*
 * One inventory slot showing a weapon icon and its ammo count. The icon takes the panel's warning
 * color when ammo is zero or less, and its normal color otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HungarInventoryField : MonoBehaviour 
{
    public Image Icon;
    public Text AmmoCount;

    HungarInventoryPanel _panel;
    int _weaponId = -1;
	
	public void Show(HungarInventoryPanel panel, int weaponId)
	{
	    _panel = panel;
	    _weaponId = weaponId;

	    Refresh();
	}
	
	public void Refresh()
	{
	    // -1 means Show hasn't assigned a weapon yet, so there is nothing to draw.
	    if (_weaponId == -1)
	    {
	        return;
	    }

	    Icon.sprite = _panel.WeaponIcons[_weaponId];
	    AmmoCount.text = PlayerInfo.GetWeaponAmmo(WeaponList.items[_weaponId].currentWeapon).ToString();
	    Icon.color = PlayerInfo.GetWeaponAmmo(WeaponList.items[_weaponId].currentWeapon) <= 0
            ? _panel.WarningColor
            : _panel.NormalColor;
	}
}
