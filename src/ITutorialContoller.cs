using UnityEngine;

/// <summary>
/// A tutorial level's script, on the WorldManager object. The steps run by Invoke, so Hide cancels them.
/// </summary>
public abstract class ITutorialContoller : MonoBehaviour
{
    public abstract void Init();

    public void Hide()
    {
        CancelInvoke();
        WorldManager.instance.fightUI.GetTutorial().Hide();
    }
}
