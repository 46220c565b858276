/*
 * Shows the hangar upgrade list. Init loads the HangarPrefCell prefab asset and caches references
 * to its child widgets. InvalidateViews writes each upgrade's name, progress, price and icon into
 * those prefab widgets, then instantiates a copy under hangar_inner, so each copy keeps that row's
 * values. Each copy's buy button calls BuyPrefs, which asks the shop buyer to pay and rebuilds the
 * list on success. Show also sets the main window's shared buttons, starts menu music and runs
 * tutorial step 2 while the tutorial is unfinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Dordevel;
using UnityEngine.UI;


public class StageHangarController : IWindow
{
    /// <summary>
    /// This is the loaded prefab asset itself. The Pref fields point into it, not into scene
    /// copies.
    /// </summary>
    GameObject PrefObject;
    GameObject HangarInner;
    Text PrefName;
    Text PrefProgress;
    Text PrefPrice;
	Text PrefMaxText;
	Text PrefBuyText;
	HungarInnerLine PrefLine;
	GameObject PrefBuy;
	Image PrefBuyIcon;

	PlayerInfo.Param[] currentList;

    public override void Init()
    {
        // The prefab and its child lookups are done once, but currentList is reassigned on every
        // Init.
        if (PrefObject == null)
        {
            PrefObject = Resources.Load("UI/HangarPrefCell") as GameObject;

            HangarInner = SFun.getChildGameObject(gameObject, "hangar_inner");

            PrefName = SFun.getChildGameObject(PrefObject, "hangar_inner_text").GetComponent<Text>();
            PrefProgress = (SFun.getChildGameObject(PrefObject, "hangar_inner_progress").GetComponent<Text>());
			PrefBuyText = (SFun.getChildGameObject(PrefObject, "hangar_inner_buy_text").GetComponent<Text>());

			PrefPrice = SFun.getChildGameObject(PrefObject, "hangar_inner_buy_price").GetComponent<Text>();
			PrefBuy = SFun.getChildGameObject(PrefObject, "hangar_inner_buy");
			PrefMaxText = SFun.getChildGameObject(PrefObject, "hangar_inner_buyed").GetComponent<Text>();

			PrefBuyIcon = SFun.getChildGameObject(PrefObject, "hangar_inner_buy_icon").GetComponent<Image>();
			PrefLine = SFun.getChildGameObject(PrefObject, "hangar_inner_line").GetComponent<HungarInnerLine>();
        }
        // The order of this array sets the row order and the index passed to HangarPrefs.GetName.
        currentList = HangarPrefs.Params;
    }

    public override void Show()
    {
        gameObject.SetActive(true);

		WindowMainController.instance.GeneralTextMission.SetActive(false);
		WindowMainController.instance.GeneralText.SetActive(true);
		WindowMainController.instance.TopHangar.color = WindowMainController.instance.TopColorActive;

		WindowMainController.instance.ButtonNextText.GetComponent<Text>().text = Localizator.s("button_next").FirstLetterToUpper();
		WindowMainController.instance.ButtonNext.GetComponent<Image>().sprite = WindowMainController.instance.ButtonOrigImg;
		WindowMainController.instance.ButtonNextIcon.SetActive(false);
		WindowMainController.instance.ButtonNextPrice.SetActive(false);
		WindowMainController.instance.ButtonNext.SetActive(true);
		WindowMainController.instance.ButtonNextArrow.SetActive(true);

		if(!SoundManager.IsPlaying("menu_music"))
		{
			SoundManager.Play("menu_music",true);
		}

        // The rows are rebuilt on every Show.
        InvalidateViews();
		
		// While the tutorial is unfinished, the current hint is closed and three step-2 hints are
		// placed. The general window then types the tutor_ui_2 text.
		if(GameController.instance.tutor.currentTutor < GameController.instance.tutor.maxTutor)
		{
			WindowMainController.instance.GeneralWindow.SetActive(true);
			WindowMainController.instance.GeneralText.GetComponent<AutoText>().StartText(Localizator.s("tutor_ui_2"));

			GameController.instance.tutor.Close(false);
			GameController.instance.tutor.Show(2, WindowMainController.instance.gameObject, "main_left_bottom", new Vector2(1f,1f), new Vector2(-100f,0));
            GameController.instance.tutor.Show(2, WindowMainController.instance.gameObject, "main_left_inner", new Vector2(1f,1f), new Vector2(-100f,0));
            GameController.instance.tutor.Show(2, WindowMainController.instance.gameObject, "button_weapon", new Vector2(1.2f,0.5f), new Vector2(770f,-50f));

			Analytics.LogEvent("tutorial_yes");
		}


		WindowMainController.instance.DebugText.text += "StageHangarController.Show - end" + '\n';

	}

	/// <summary>
	/// Runs one frame after it starts. With tutorW true it only asks for a gift. Otherwise the
	/// ratenow key advances from 0 to 1 to 2, so the rate prompt appears once after mission 1 and
	/// once after mission 3 is completed. When neither applies, a gift is requested.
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
            // Example: with ratenow 0 and only mission 3 completed, the first test fails on
            // mission 1 and the second needs ratenow 1, so the gift branch runs.
            if (PlayerPrefs.GetInt("ratenow") == 0 && MissionList.GetState(1) == MissionList.MissionState.Completed)
            {
                PlayerPrefs.SetInt("ratenow", 1);
                GameController.instance.ShowRate();
            }
            else if (PlayerPrefs.GetInt("ratenow") == 1 && MissionList.GetState(3) == MissionList.MissionState.Completed)
            {
                PlayerPrefs.SetInt("ratenow", 2);
                GameController.instance.ShowRate();
            }
            else if (GameController.instance != null)
            {
				GameController.instance.gifts.GetGift();
			}
		}
	}

    private void InvalidateViews()
    {
        // Old rows are removed first, so repeated calls do not stack copies.
        HangarInner.transform.DestroyChildren();

        for (int i = 0; i < currentList.Length; i++)
		{
			// Every prefab field is written before Instantiate, so the clone captures this row's
			// values. Moving Instantiate earlier would give a row the previous row's data.
			PrefName.text = HangarPrefs.GetName(i);
			PrefProgress.text = HangarPrefs.GetProgress(currentList[i]) + "/" + HangarPrefs.GetMaxProgress(currentList[i]);
			Debug.Log(PrefPrice.transform.localPosition);
			PrefBuyIcon.sprite = HangarPrefs.GetMoneySprite(currentList[i]);
			PrefBuyText.text =  HangarPrefs.GetBuyText(currentList[i]);

			PrefLine.SetComplete( HangarPrefs.GetProgress(currentList[i]), HangarPrefs.isPremium(currentList[i]) );
			
			if(HangarPrefs.isPremium(currentList[i]))
			{
				PrefPrice.text = HangarPrefs.GetPriceText(currentList[i]);
				PrefBuyIcon.gameObject.SetActive(true);
			}else
			{
				// Non-premium prices get two leading spaces and no currency icon.
				PrefPrice.text = "  "+HangarPrefs.GetPriceText(currentList[i]);
				PrefBuyIcon.gameObject.SetActive(false);
			}

			// At full progress, e.g. 5 of 5, the buy block is disabled in the prefab and so in the
			// clone, and no listener is added below.
			if(HangarPrefs.GetProgress(currentList[i]) == HangarPrefs.GetMaxProgress(currentList[i]))
			{
				 PrefBuy.SetActive(false);
			}else{
				PrefBuy.SetActive(true);
			}
				
			var item = Instantiate(PrefObject, PrefObject.transform.position, PrefObject.transform.rotation);
            item.transform.SetParent(HangarInner.transform);
            item.name = "hangar_pref" + i;
			item.transform.localScale = new Vector3(1f,1f,1f);

			// A per-iteration copy, so each listener buys its own row's parameter rather than the
			// loop's final index.
			var j = i;
			if(PrefBuy.activeSelf)
			{
				SFun.getChildGameObject(item, "hangar_inner_buy").GetComponent<Button>().onClick.AddListener(delegate {
				    BuyPrefs(currentList[j]);
				});
			}
			
		}
	}

	public void BuyPrefs(PlayerInfo.Param param)
    {
        // The buyer decides whether the purchase succeeds. Only on success are the rows rebuilt
        // and the upgrade logged with its new value.
        if (ShopWindow.instance.buyer.BuyPrefs(param))
        {
            InvalidateViews();

			SoundManager.Play("upgrade");

            Dictionary<string, object> pair = new Dictionary<string, object>
            {
                {param.ToString() , PlayerInfo.Get(param).ToString()},
            };
            Analytics.LogEvent("drone_upgrade", pair);
        }
        else
        {
            SoundManager.Play("click");
        }
    }

    public override void Hide()
    {
        WindowMainController.instance.TopHangar.color = WindowMainController.instance.TopColorNotActive;
        gameObject.SetActive(false);
    }

    public override void OnClose()
    {

    }

	/// <summary>
	/// Returns true as soon as any row's price is covered by the matching currency: premium money
	/// for premium rows, normal money otherwise. Progress is not consulted, and an empty list
	/// yields false.
	/// </summary>
	public bool AvaiableBuy()
	{
		for (int i = 0; i < currentList.Length; i++)
        {
			if(HangarPrefs.isPremium(currentList[i]) &&  PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) >= HangarPrefs.GetPrice(currentList[i]))
				return true;

			if(!HangarPrefs.isPremium(currentList[i]) &&  PlayerInfo.Get(PlayerInfo.Param.Money) >= HangarPrefs.GetPrice(currentList[i]))
				return true;
        }
        return false;
	}
}
