/*
 * Builds the weapon shop list by filling one template cell loaded from resources and cloning it
 * once per weapon, then handles purchases made from those cells. Init caches the template's child
 * widgets. InvalidateViews writes each weapon's data into those shared widgets just before each
 * Instantiate, so every clone copies the template's state at that moment. Show restyles the main
 * window's header and next button and rebuilds the list; while the tutorial is below its last
 * step, it also lifts chosen elements into the tutorial overlay for step 3. BuyWeapon moves that
 * tutorial on to step 4 on the first purchase, then buys, plays a sound, animates the ammo counter
 * and rebuilds the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StageWeaponController : IWindow 
{

	/// <summary>
	/// Set by Init; BuyWeapon reads WeaponInner through it.
	/// </summary>
	public static StageWeaponController instance = null;

	/// <summary>
	/// The prefab template, not a scene object: the Text, Image and GameObject fields below point
	/// into it, so writing them changes what the next Instantiate copies.
	/// </summary>
	GameObject WeaponObject;
	public GameObject WeaponInner;    
	Text WeaponName;
	Text WeaponDescr;
	Text WeaponPrice;
	Text WeaponBuyed;
	Text WeaponCount;
	Image WeaponImg;
    Image WeaponBuyImg;
	GameObject WeaponBuy;
	public ScrollRect Scroll;
    public WeaponShopBuyedCounter WeaponShopBuyedCounter;
	
	/// <summary>
	/// Must run before Show or InvalidateViews, since both use the widgets cached here;
	/// WeaponShopBuyedCounter has to be assigned beforehand.
	/// </summary>
	public override void Init()
	{    
		instance = this;
		WeaponObject    = Resources.Load("UI/WeaponCell") as GameObject;
		WeaponInner     = SFun.getChildGameObject(gameObject, "weapon_inner");          
		WeaponName      = SFun.getChildGameObject(WeaponObject, "weapon_cell_name").GetComponent<Text>();
		WeaponDescr     = SFun.getChildGameObject(WeaponObject, "weapon_cell_descr").GetComponent<Text>();
		WeaponPrice     = SFun.getChildGameObject(WeaponObject, "weapon_cell_buy_price").GetComponent<Text>();
		WeaponCount     = SFun.getChildGameObject(WeaponObject, "weapon_cell_count").GetComponent<Text>();
		WeaponImg       = SFun.getChildGameObject(WeaponObject, "weapon_cell_img").GetComponent<Image>();
        WeaponBuyImg    = SFun.getChildGameObject(WeaponObject, "weapon_cell_buy_icon").GetComponent<Image>();
		WeaponBuy       = SFun.getChildGameObject(WeaponObject, "weapon_cell_buy");
		WeaponBuyed     = SFun.getChildGameObject(WeaponObject, "weapon_cell_buyed").GetComponent<Text>();
		Scroll          = SFun.getChildGameObject(gameObject, "weapon_scroll").GetComponent<ScrollRect>();
        // The counter records its shown position here, which HideInstant in Show depends on.
        WeaponShopBuyedCounter.Init();
	}

	public override void Show() 
	{  
        // Parks the purchase counter off-screen so that a slide left over from an earlier visit
        // does not show.
        WeaponShopBuyedCounter.HideInstant();
		gameObject.SetActive(true);

		WindowMainController.instance.GeneralTextMission.SetActive(false);
		WindowMainController.instance.GeneralText.SetActive(true);

		WindowMainController.instance.TopWeapon.color = WindowMainController.instance.TopColorActive;
		WindowMainController.instance.TopWeapon.fontSize = WindowMainController.instance.TopSizeActive;
		WindowMainController.instance.TopWeapon.font = WindowMainController.instance.TopFontActive;

		WindowMainController.instance.ButtonNextText.GetComponent<Text>().text = SFun.FirstLetterToUpper(Localizator.s("button_next"));
		WindowMainController.instance.ButtonNextText.GetComponent<Text>().color  = WindowMainController.instance.ButtonOrigColor;
		WindowMainController.instance.ButtonNext.GetComponent<Image>().sprite = WindowMainController.instance.ButtonOrigImg;
		WindowMainController.instance.ButtonNextIcon.SetActive(false);
		WindowMainController.instance.ButtonNextPrice.SetActive(false);
		WindowMainController.instance.ButtonNext.SetActive(true);
		WindowMainController.instance.ButtonNextArrow.SetActive(true);

		// Defaults are applied before the rebuild so that the new cells read them.
		WeaponList.SetDefaults();
		InvalidateViews();
        
		// Once the tutorial step has reached maxTutor, Show stops here; otherwise the step-3
		// overlay is set up below.
		if (GameController.instance.tutor.currentTutor >= GameController.instance.tutor.maxTutor) 
        {
			return;
		}

		// Close first returns any element the overlay still holds to its old parent, before new
		// ones are lifted.
		WindowMainController.instance.GeneralWindow.SetActive(false);
		GameController.instance.tutor.Close();

		// Scrolling and the layout group are switched off so the highlighted cells stay where the
		// overlay frame was placed while they are reparented; the tutorial purchase turns them on.
		Scroll.verticalNormalizedPosition = 0.58f;
		Scroll.enabled = false;
		WeaponInner.GetComponent<VerticalLayoutGroup>().enabled = false;

		// Each call moves the named element under the tutorial object and records where it came
		// from, so that Close can put it back; the last call searches the tutorial object itself,
		// where the previous call has just moved weapon_num3.
		GameController.instance.tutor.Show(3, WindowMainController.instance.gameObject, "main_left_bottom", new Vector2(1f, 1f), new Vector2(-100f, 0f));
		GameController.instance.tutor.Show(3, WindowMainController.instance.gameObject, "main_left_inner", new Vector2(1f, 1f), new Vector2(-100f, 0f));
		GameController.instance.tutor.Show(3, WindowMainController.instance.gameObject, "weapon_num3", new Vector2(1.2f, 0.7f), new Vector2(916f, -324f));
		GameController.instance.tutor.Show(3, GameController.instance.tutor.gameObject, "weapon_cell_buy", new Vector2(1.2f, 0.7f), new Vector2(916f, -324f));
		StartCoroutine(Wt());

	 	Analytics.LogEvent("tutorial_1");
	}

	private IEnumerator Wt()
	{
		yield return null;
	}

	/// <summary>
	/// Destroys every cell under WeaponInner; InvalidateViews calls it before it recreates them.
	/// </summary>
	public void DestroyViews()
	{
		SFun.DestroyChildren(WeaponInner.transform);
	}

	/// <summary>
	/// Rebuilds the list from scratch. Because the fields set here persist on the template, each
	/// branch sets both state and layout (icon visibility, price text, anchor and size) so that a
	/// cell never inherits the previous weapon's values.
	/// </summary>
	public void InvalidateViews()
	{
		DestroyViews();
		for (int i = 0; i < WeaponList.GetCount(); i ++) 
		{				
			WeaponName.text    = WeaponList.GetName(i);
			WeaponDescr.text   = WeaponList.GetDescr(i);
			WeaponCount.text   = WeaponList.GetCountText(i);
			WeaponImg.sprite   = WeaponList.GetSprite(i);
			WeaponBuyed.text   = WeaponList.GetBuyedText(i);

            // Premium items show the currency icon and move the price 25 to the right with its
            // width reduced by 50 to leave room; the others hide the icon, prefix "Price:", centre
            // the text and reduce its width by 60.
            if (WeaponList.isPremuim(i) == true)
            {
                WeaponBuyImg.gameObject.SetActive(true);
                WeaponBuyImg.sprite = WeaponList.GetMoneySprite(i);
                WeaponPrice.text = WeaponList.GetPriceText(i);
                WeaponPrice.GetComponent<RectTransform>().anchoredPosition = new Vector2(+25f, +00f);
                WeaponPrice.GetComponent<RectTransform>().sizeDelta = new Vector2(-50, -40);
            }
            else
            {
                WeaponBuyImg.gameObject.SetActive(false);
                WeaponPrice.text = "Price:" + WeaponList.GetPriceText(i);
                WeaponPrice.GetComponent<RectTransform>().anchoredPosition = new Vector2(00f, +00f);
                WeaponPrice.GetComponent<RectTransform>().sizeDelta = new Vector2(-60, -40);
            }

			// A weapon whose current ammo already reaches its menu count shows the bought label
			// and hides the buy button; for example, ammo 10 with a menu count of 10 counts as
			// bought.
			if (PlayerInfo.GetWeaponAmmo(WeaponList.items[i].currentWeapon) >= WeaponList.GetMenuCount(i)) 
			{
				WeaponBuy.SetActive(false);
				WeaponBuyed.enabled = true;
			}
			else 
			{
				WeaponBuy.SetActive(true);
				WeaponBuyed.enabled = false;
			}
		 
			GameObject cell     = Instantiate(WeaponObject, WeaponObject.transform.position, WeaponObject.transform.rotation);
			cell.transform.SetParent(WeaponInner.transform);
			cell.transform.localScale = new Vector3(1f, 1f, 1f);
			// The weapon_numN name lets the tutorial find a cell by its index, as Show does with
			// weapon_num3.
			cell.name = "weapon_num" + i;

            // Copying i gives each listener its own index; the lambda would otherwise capture the
            // shared loop variable and read the value it holds after the loop ends.
            int temp = i;
			// WeaponBuy is the template's button, so the state set just above decides whether this
			// clone gets a listener; cells already bought get none.
			if (WeaponBuy.activeSelf == true) 
			{
				cell.GetComponentInChildren<Button>().onClick.AddListener(() => 
				{ 
					BuyWeapon(temp); 
				});
			}
		}
	} 

	/// <summary>
	/// wp is the list index, used for WeaponList and for the counter's icon.
	/// </summary>
	public void BuyWeapon(int wp)
	{
		// During tutorial step 3 the first purchase ends that step: the overlay returns its
		// elements, scrolling and layout come back on, step 4 points at the back button, and the
		// player is credited the RocketSimple price before the normal purchase below runs.
		if (GameController.instance.tutor.currentTutor == 3) 
		{
			GameController.instance.tutor.Close();			          
			Scroll.enabled = true;
			WeaponInner.GetComponent<VerticalLayoutGroup>().enabled = true;
			GameController.instance.tutor.Show(4, WindowMainController.instance.gameObject, "main_left_bottom", new Vector2(1f, 1f), new Vector2(-100f, 0f));
			GameController.instance.tutor.Show(4, WindowMainController.instance.gameObject, "main_left_inner", new Vector2(1f, 1f), new Vector2(-100f, 0f));
			GameController.instance.tutor.Show(4, WindowMainController.instance.gameObject, "button_back", new Vector2(0.7f, 0.7f), new Vector2(95f, -97f));
			WindowMainController.instance.GeneralWindow.SetActive(true);
			WindowMainController.instance.GeneralText.GetComponent<AutoText>().StartText(Localizator.s("tutor_ui_3"));       
			PlayerInfo.Add(PlayerInfo.Param.Money, WeaponList.GetPrice(Constants.Weapons.RocketSimple));
			SFun.getChildGameObject(instance.WeaponInner, "weapon_num3").GetComponent<CanvasGroup>().alpha = 1;

		    Analytics.LogEvent("tutorial_2");
		}        				

		// Ammo is read before the buy so that the counter can count up from the old amount to the
		// new one.
		int pastAmmo = PlayerInfo.GetWeaponAmmo(WeaponList.items[wp].currentWeapon);
		bool result = ShopWindow.instance.buyer.BuyWeapon(wp);
		if (result)
		{
            WeaponShopBuyedCounter.Show(wp, pastAmmo, PlayerInfo.GetWeaponAmmo(WeaponList.items[wp].currentWeapon));

			WeaponList.Buy(wp);
			InvalidateViews();	
			// One of two click sounds is picked; the int overload of Random.Range excludes its
			// upper bound, so idx is 0 or 1.
			string[] gunclick = new string[]{ "gunclick1","gunclick2" } ;
			int idx = UnityEngine.Random.Range( 0 , gunclick.Length );		
			Dordevel.SoundManager.Play(gunclick[idx], false, true);
			
			string eventName = "buy_weapon";
			var options = new Dictionary<string, object>();	
          	options.Add("Weapon", WeaponList.GeCurrentWeapon(wp).ToString());
            Analytics.LogEvent(eventName, options);
		}
		else
		{
			Dordevel.SoundManager.Play("click", false, true);
		}
		
		// Runs whether or not the purchase succeeded.
		HungarInventoryPanel.Refresh();
	}

	/// <summary>
	/// Returns the header tab to its inactive style before hiding.
	/// </summary>
	public override void Hide() 
	{	
		WindowMainController.instance.TopWeapon.color = WindowMainController.instance.TopColorNotActive;
		WindowMainController.instance.TopWeapon.fontSize = WindowMainController.instance.TopSizeNotActive;
		WindowMainController.instance.TopWeapon.font = WindowMainController.instance.TopFontNotActive;

		gameObject.SetActive(false);
	}

	public override void OnClose()
	{
	}
}
