/*
 * Because it is an abstract MonoBehaviour, the HUD is a scene component that labels and tutorial
 * scripts reach as WorldManager.instance.fightUI without knowing its concrete class.
 */
using UnityEngine;

/// <summary>
/// The fight HUD as the mission, the weapons and the tutorials see it.
/// </summary>
public abstract class IFightUI : MonoBehaviour
{
    public abstract void ReadAmmo();
    public abstract void SetDrone(IDrone drone);
    public abstract void PauseGame();
    public abstract void ResumeGame();
    public abstract bool SpendAmmo(Constants.Weapons ofType, int cnt = 1);
    public abstract int[] GetAmmo();
    public abstract void SetControlEnabled(bool isEnabled);
    public abstract CnControls.SimpleJoystick GetJoystick();
    public abstract CnControls.AccelerometerControl GetAccel();
    public abstract GameObject GetFire();
    public abstract void UpdateUI();
    public abstract void SetWeapon(Constants.Weapons w);
    public abstract void SwitchWeapon(bool back = false);
    /// <summary>
    /// Maps a world point to the anchored position of a HUD element; EnemyLabel calls it every
    /// frame to keep its label over its target.
    /// </summary>
    public abstract Vector2 GetScreenPosition(Vector3 position);
    public abstract void AddLabel(GameObject target, bool isEnemy = true, bool isCard = false, bool autotarget = false);
    public abstract void ShowMissionComplete();
    public abstract void ShowMissionFail();
    /// <summary>
    /// ITutorialContoller.Hide reaches the tutorial overlay through this method to hide it.
    /// </summary>
    public abstract TutorialHighlight GetTutorial();
    public abstract void SetMessage(string msg);
    public abstract void SetKill(string text, PlayerInfo.Param paramType, Vector3 target);
}
