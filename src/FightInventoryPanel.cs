using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fight's weapon indicator: the icon of the chosen weapon, by weapon id.
/// </summary>
public class FightInventoryPanel : MonoBehaviour
{
    public Image Icon;
    public Sprite[] WeaponIcons;

    public void Show(int weaponId) {
        Icon.sprite = WeaponIcons[weaponId];
    }
}
