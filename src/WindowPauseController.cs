/*
 * Runs a pause overlay for both the menu and a running game, kept as one static instance.
 * GeneratePause finds or creates that instance and syncs the music and sound button sprites. Show
 * picks the game or menu panel from WindowsManager.currentWindow, stores a close callback and
 * loads the inverse and accelerometer settings from PlayerPrefs. The toggle handlers save the new
 * setting and, only when the overlay was opened in game, push it to the fight UI's joystick and
 * accelerometer. HideInstance plays a click, runs the stored callback and deactivates the overlay.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;

using Dordevel;

public class WindowPauseController : MonoBehaviour {

    private static WindowPauseController instance = null;
    /// <summary>
    /// Each Show replaces this, and passing null clears it. HideInstance does not reset it, so a
    /// later hide with no new Show calls the same callback again.
    /// </summary>
    private static Action onClose;

    public Text priceRestart;
    public Text continueText;

	public GameObject popupRepeat;
	public GameObject popupLeave;
    public Toggle[] inverseControl;
    public Toggle[] accelerometerControl;
	public Sprite toggleOff;
	public Sprite toggleOn;
    public Sprite soundOff;
    public Sprite soundOn;
    public Sprite musicOff;
    public Sprite musicOn;
    public Image MusicButton;
    public Image SoundButton;
    public GameObject GameWindow;
    public GameObject MenuWindow;

    private bool inGame;
    /// <summary>
    /// These are static, so the settings are shared by every instance and kept across Show calls.
    /// </summary>
    private static bool _inverseActive;
    private static bool _accelerometerActive;

	void Awake() 
    {
        GeneratePause();
		// Hide takes the same path as a button press, so it also plays the click and calls any
		// stored onClose.
		Hide ();
	}

	static public void Show(Action onClose = null, bool start = false)
    {
        GeneratePause();
        // inGame is fixed when the overlay opens and decides whether the toggle handlers touch the
        // fight controls.
        instance.inGame = WindowsManager.currentWindow == Constants.Window.Game;
        if (instance != null)
        {
            instance.GameWindow.SetActive(instance.inGame);
            instance.MenuWindow.SetActive(!instance.inGame);

            WindowPauseController.onClose = onClose;
            instance.gameObject.SetActive(true);
            // A missing key defaults to 1, so both options start enabled on first run.
            _inverseActive = PlayerPrefs.GetInt("inverse", 1) != 0;
            _accelerometerActive = PlayerPrefs.GetInt("accel", 1) != 0;
            foreach (Toggle inv in instance.inverseControl)
                inv.isOn = _inverseActive;
            foreach (Toggle accel in instance.accelerometerControl)
                accel.isOn = _accelerometerActive;
            // With start set, the continue button uses the uppercased "button_more" string in
            // place of "continue".
            if (start)
                instance.continueText.text = Localizator.s("button_more").ToUpper();
            else
                instance.continueText.text = Localizator.s("continue");
        }
	}

	public void Hide()
    {
        HideInstance();
	}

	static public void HideInstance()
    {
        // The click plays before the callback runs, and the callback runs before the overlay is
        // hidden.
        SoundManager.Play("click", false, true);
        if (onClose != null)
            onClose();
        if (instance != null)
            instance.gameObject.SetActive(false);
	}

    public void HideButtons()
    {
        popupRepeat.SetActive(false);
        popupLeave.SetActive(false);
    }

    public void ShowButtons()
    {
        popupRepeat.SetActive(true);
        popupLeave.SetActive(true);
    }

	public void GoHangar()
    {
		Hide();
        SoundManager.Play("click", false, true);
        WorldManager.instance.GoHangar();
        Analytics.LogEvent("Pause_GoHangarClick", null);
	}

	public void OnToggleInverse()
	{
        // Flips the stored flag instead of reading the toggle, so the flag stays correct only
        // while every change comes through this handler.
        _inverseActive = !_inverseActive;
        PlayerPrefs.SetInt("inverse", _inverseActive ? 1 : 0);
		foreach (Toggle inv in inverseControl)
			inv.image.sprite = _inverseActive ? toggleOn : toggleOff;
        // Outside a game only the preference and the sprites change.
        if (!inGame)
            return;
        CnControls.SimpleJoystick joystick = WorldManager.instance.fightUI.GetJoystick();
        if (joystick != null)
            joystick.inverse = _inverseActive ? 1 : -1;
        CnControls.AccelerometerControl accel = WorldManager.instance.fightUI.GetAccel();
        if (accel != null)
            accel.inverse = _inverseActive ? 1 : -1;
        Analytics.LogEvent("ToggleControleInverse", new Dictionary<string, object> { { "NewValue", _inverseActive.ToString() } });
	}

    public void OnToggleAccel()
    {
        _accelerometerActive = !_accelerometerActive;
        PlayerPrefs.SetInt("accel", _accelerometerActive ? 1 : 0);
        foreach (Toggle toggle in accelerometerControl)
            toggle.image.sprite = _accelerometerActive ? toggleOn : toggleOff;
        if (!inGame)
            return;
        // The joystick and the accelerometer are kept opposite, so only one of them is active at a
        // time.
        if (null != WorldManager.instance && null != WorldManager.instance.fightUI.GetJoystick())
        {
            GameObject joystick = WorldManager.instance.fightUI.GetJoystick().gameObject;
            if (joystick != null)
                joystick.SetActive(!_accelerometerActive);
            GameObject accel = WorldManager.instance.fightUI.GetAccel().gameObject;
            if (accel != null)
                accel.SetActive(_accelerometerActive);
        }
        Analytics.LogEvent("ToggleControlAccel", new Dictionary<string, object> { { "NewValue", _accelerometerActive.ToString() }});
    }

	public void RestoreRestart()
    {
        HideInstance();
        WorldManager.instance.RestoreRestart();
        Analytics.LogEvent("Pause_RestartClick", null);
	}

    /// <summary>
    /// Lookup order is the cached static, then any instance in the scene, then a copy of the
    /// UI/PauseScreen prefab from Resources. The sprite sync below runs on every call, not only on
    /// creation.
    /// </summary>
    public static void GeneratePause()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<WindowPauseController>();
            if (instance == null)
            {
                GameObject pauseScreen = Instantiate(Resources.Load("UI/PauseScreen") as GameObject);
                instance = pauseScreen.GetComponent<WindowPauseController>();
            }
        }

        // A level of exactly 0 counts as off; any other level counts as on.
        instance.MusicButton.sprite = SoundManager.GetMusicLevel() == 0f ? instance.musicOff : instance.musicOn;
        instance.SoundButton.sprite = SoundManager.GetSoundLevel() == 0f ? instance.soundOff : instance.soundOn;
    }

    public void OnMusicChanged()
    {
        // Switches between 0 and 1, so a level such as 0.5 becomes 0 on the first press.
        SoundManager.SetMusicLevel(SoundManager.GetMusicLevel() == 0f ? 1 : 0);
        MusicButton.sprite = SoundManager.GetMusicLevel() == 0f ? musicOff : musicOn;
    }

    public void OnSoundChanged()
    {
        SoundManager.SetSoundLevel(SoundManager.GetSoundLevel() == 0f ? 1 : 0);
        SoundButton.sprite = SoundManager.GetSoundLevel() == 0f ? soundOff : soundOn;
    }

    public void MoreGames()
    {
        GameController.instance.MoreGames();
    }
}
