/*
 * Shows the mission map. Init binds one child button per mission, named mission1 upward. Show
 * refreshes the buttons, selects the first unfinished mission and animates a newly completed one.
 * ClickMission stores the chosen mission in Constants.currentScene and starts MoveTankIcon to walk
 * the tank icon to that button. It also fills WindowMainController's shared panels with the
 * mission's name, description and state, or with tutorial hints while the tutorial runs. Every
 * start of MoveTankIcon is preceded by a stop by name, so only one walk runs at a time.
 */
using UnityEngine;
using System.Collections;

using Dordevel;
using UnityEngine.UI;





public class StageMissionController : IWindow
{
	/// <summary>
	/// missionButtons holds one button per mission, and each button is given the 1-based number i + 1.
	/// </summary>
	private MapMissionButton[] missionButtons;
	public Sprite MissionAvable;
	public Sprite MissionLock;

	public Image TankMapIcon;
	/// <summary>
	/// MoveTankIcon reads this destination on every step, so it is assigned before the coroutine
	/// starts.
	/// </summary>
	private Vector3 _tankIconTarget;

    public override void Init()
    {
        // The array length comes from MissionList.GetCount, so the scene needs a child named
        // mission1 through missionN with a MapMissionButton for each mission.
        missionButtons = new MapMissionButton[MissionList.GetCount()];
        for (int i = 0; i < MissionList.GetCount(); i++)
        {
			missionButtons[i] = SFun.getChildGameObject(gameObject, "mission" + (i + 1)).GetComponent<MapMissionButton>();
			missionButtons[i].SetMissionNum(this, i+1);
        }

		InitViews();
    }

    private void InitViews()
	{
		for(int i =0; i < missionButtons.Length; i++)
        {
            missionButtons[i].Refresh();
        }
    }

	public void ClickMission(int missionNum, bool reset = false, bool sound = true, bool startClick = false)
	{
		// Any state other than Locked makes the mission startable. The start button shows, the
		// scene index is set and the tank walks to the button.
		if (MissionList.GetState(missionNum) != MissionList.MissionState.Locked)
		{
			WindowMainController.instance.StartButton.SetActive(true);
			Constants.currentScene = missionNum;

			_tankIconTarget = missionButtons[missionNum].TankPosition.position;
			// Stopping by name ends a walk already under way. This works because MoveTankIcon is
			// always started by its string name.
			StopCoroutine("MoveTankIcon");
			StartCoroutine("MoveTankIcon");
		}
		else
		{
			WindowMainController.instance.StartButton.SetActive(false);
		}

		if (sound)
		{
			SoundManager.Play("click");
		}
			
		// During the tutorial the mission details are skipped. At step 4 the hints move to step 5
		// around the start button; at any other step, step-1 hints point to the hangar button. The
		// method then returns early.
		if(GameController.instance.tutor.currentTutor < GameController.instance.tutor.maxTutor)
		{
			WindowMainController.instance.GeneralTextMission.SetActive(false);
			WindowMainController.instance.GeneralText.SetActive(true);
			WindowMainController.instance.GeneralWindow.SetActive(true);
			
			if(GameController.instance.tutor.currentTutor == 4)
            {
                GameController.instance.tutor.Close(false);
				GameController.instance.tutor.Show(5, WindowMainController.instance.gameObject, "main_left_bottom", new Vector2(1f,1f), new Vector2(-100f,0));
                GameController.instance.tutor.Show(5, WindowMainController.instance.gameObject, "main_left_inner", new Vector2(1f,1f), new Vector2(-100f,0));
                GameController.instance.tutor.Show(5, gameObject, "button_start", new Vector2(1.05f,1.05f), new Vector2(1186f,-516f));
                WindowMainController.instance.GeneralText.GetComponent<AutoText>().StartText(Localizator.s("tutor_ui_5"));
			}
			else
			{
				GameController.instance.tutor.Show(1, WindowMainController.instance.gameObject, "main_left_bottom", new Vector2(1f,1f), new Vector2(-100f,0));
                GameController.instance.tutor.Show(1, WindowMainController.instance.gameObject, "main_left_inner", new Vector2(1f,1f), new Vector2(-100f,0));
                GameController.instance.tutor.Show(1, WindowMainController.instance.gameObject, "button_angar", new Vector2(0.8f,0.8f), new Vector2(997f,-544f));
                WindowMainController.instance.GeneralText.GetComponent<AutoText>().StartText(Localizator.s("tutor_ui_1"));
			}
			return;
		}

		WindowMainController.instance.GeneralTextMission.SetActive(true);
		WindowMainController.instance.GeneralText.SetActive(false);
		WindowMainController.instance.GeneralMissionText.StartText(MissionList.GetName(missionNum));
		WindowMainController.instance.GeneraTaskText.StartText(MissionList.GetDescr(missionNum));

		// Each state sets its own localized label and colour. An Open mission reads as
		// mission_fight in MissionOpenColor.
		switch(MissionList.GetState(missionNum))
		{
			case MissionList.MissionState.Open :
				WindowMainController.instance.GeneralStateText.StartText(Localizator.s("mission_fight"));
				WindowMainController.instance.GeneralStateText.GetComponent<Text>().color = WindowMainController.instance.MissionOpenColor;
				break;
				
				case MissionList.MissionState.Completed :
				WindowMainController.instance.GeneralStateText.StartText(Localizator.s("mission_completed"));
				WindowMainController.instance.GeneralStateText.GetComponent<Text>().color = WindowMainController.instance.MissionCompletedColor;
				break;
				
				case MissionList.MissionState.Locked :
				WindowMainController.instance.GeneralStateText.StartText(Localizator.s("mission_lock"));
				WindowMainController.instance.GeneralStateText.GetComponent<Text>().color = WindowMainController.instance.MissionLockColor;
				break;
		}
	}
	
    public override void Show()
    {
        gameObject.SetActive(true);

		WindowMainController.instance.GeneralTextMission.SetActive(false);
		WindowMainController.instance.GeneralText.SetActive(true);
		WindowMainController.instance.TopMission.color = WindowMainController.instance.TopColorActive;
		WindowMainController.instance.TopMission.fontSize = WindowMainController.instance.TopSizeActive;
		WindowMainController.instance.TopMission.font = WindowMainController.instance.TopFontActive;
		WindowMainController.instance.ButtonNextPrice.SetActive(true);
		
		// Called before InitViews, so the button refresh sees whatever it sets.
		MissionList.SetDefaults();
        InitViews();

		WindowMainController.instance.CardWarning.gameObject.SetActive(CardsList.NewCard);
		WindowMainController.instance.HungarWarning.gameObject.SetActive(WindowMainController.instance.StageHangarController.AvaiableBuy());

		// FirstNotDone is used directly as an array index, so it must be below the button count.
		TankMapIcon.transform.position = missionButtons[MissionList.FirstNotDone()].TankPosition.position;

		// Triggers that button's own click handler, so the first unfinished mission is selected
		// whenever the map opens.
		missionButtons[MissionList.FirstNotDone()].ButtonClick();

		// The rate and gift check runs only after the tutorial is finished.
		if (GameController.instance.tutor.currentTutor >= GameController.instance.tutor.maxTutor)
		{
			StartCoroutine(Wt(false));
		}

		// LastComplete of -1 means none. Otherwise the icon jumps to that button, any walk stops
		// and the completion animation plays. The flag is then reset, so the animation plays only
		// once.
		if(MissionList.LastComplete >= 0)
		{
			TankMapIcon.transform.position = missionButtons[MissionList.LastComplete].TankPosition.position;
			StopCoroutine("MoveTankIcon");
			StartCoroutine(ShowComplete(MissionList.LastComplete));
			MissionList.LastComplete = -1;
		}
    }

	/// <summary>
	/// Prepares the button, shows the completion after 0.5 s, and one second later walks the icon
	/// toward whatever _tankIconTarget then holds.
	/// </summary>
	IEnumerator ShowComplete(int missionNum)
	{
		missionButtons[missionNum].ReadyToShowComplete();
		yield return new WaitForSeconds(0.5f);
		missionButtons[missionNum].ShowComplete();
		yield return new WaitForSeconds(1.0f);
		StopCoroutine("MoveTankIcon");
		StartCoroutine("MoveTankIcon");
	}

	IEnumerator MoveTankIcon()
	{
		SoundManager.Play("tank_move_on_map");
		WaitForFixedUpdate delay = new WaitForFixedUpdate();
		// Moves 80 units per second in fixed steps, then snaps once within 1 unit. With
		// fixedDeltaTime 0.02 each step is 1.6 units, so a 160-unit gap takes about 100 steps.
		while ((TankMapIcon.transform.position - _tankIconTarget).magnitude > 1f)
		{
			Vector3 speed = (_tankIconTarget - TankMapIcon.transform.position).normalized * 80f * Time.fixedDeltaTime;
			TankMapIcon.transform.position +=  speed;
			yield return delay;
		}
		TankMapIcon.transform.position = _tankIconTarget;
	}


	/// <summary>
	/// Runs one frame after it starts. Otherwise identical to the hangar's version: ratenow goes 0
	/// to 1 after mission 1 and 1 to 2 after mission 3, each time showing the rate prompt, and a
	/// gift is requested when neither applies.
	/// </summary>
	IEnumerator Wt(bool tutorW)
	{
		yield return null;
		if(tutorW)
		{
			GameController.instance.gifts.GetGift();
		}
		else
		{
            if (PlayerPrefs.GetInt("ratenow") == 0 && MissionList.GetState(1) == MissionList.MissionState.Completed)
            {
                PlayerPrefs.SetInt("ratenow", 1);
                GameController.instance.ShowRate();
            }
            else if(PlayerPrefs.GetInt("ratenow") == 1 && MissionList.GetState(3) == MissionList.MissionState.Completed)
            {
                PlayerPrefs.SetInt("ratenow", 2);
                GameController.instance.ShowRate();
            }
            else if(GameController.instance != null)
			{
				GameController.instance.gifts.GetGift();
			}
		}
	}

    /// <summary>
    /// Restores the inactive colour, size and font of the mission tab before hiding.
    /// </summary>
    public override void Hide()
    {
		WindowMainController.instance.TopMission.color = WindowMainController.instance.TopColorNotActive;
		WindowMainController.instance.TopMission.fontSize = WindowMainController.instance.TopSizeNotActive;
		WindowMainController.instance.TopMission.font = WindowMainController.instance.TopFontNotActive;
        gameObject.SetActive(false);
    }

    public override void OnClose()
    {

    }

	
}
