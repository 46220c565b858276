/*
 * Review stage with no guided steps. Init loads ammo for seven weapons, selects the explosive
 * weapon and pauses the fight while a popup repeats the earlier skills. Closing the popup and
 * pressing its button both run SetText, which resumes the game and shows the tutorial_killalltoend
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class Tutorial06Contoller : ITutorialContoller
{
    public TutorialHighlight tutorial { get; private set; }

    

    public override void Init()
    {
        PlayerInfo.ResetAmmo();

        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 100);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketAuto, 100);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Shotgun, 200);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Explosive, 999);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 75);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Electromagnet, 20);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.AirSupport, 20);
        
        // ReadAmmo comes after the SetWeaponAmmo calls, so the fight UI picks up the new counts
        // before SetWeapon and UpdateUI.
        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.Explosive);
        WorldManager.instance.fightUI.UpdateUI();

        WorldManager.instance.fightUI.PauseGame();
        Dordevel.Popup.Show(PopupBuilder.Create()
            .SetText(Localizator.s("tutorial_repeatskills"))
            .SetCloseButton(true, () => {
                SetText();
            })
            .SetFirstButton(Localizator.s("tutor_ui_5"), () => {
                SetText();
                }
            )
        );
    }

    void SetText() {
        WorldManager.instance.fightUI.ResumeGame();
        WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killalltoend"));
    }
}
