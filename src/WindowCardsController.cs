/*
 * Builds the card collection popup. For each card set it fills a template cell loaded from
 * resources with the names and sprites of its three cards, then clones the cell. Owned cards show
 * their sprite and label, missing ones show the EmptyCard sprite, and a complete set tints its
 * bonus text with FullSetColor. Below the list it shows the percentage of cards found and the
 * duplicate count out of 5. ChangeCard is reachable only while cards remain unopened and at least
 * 5 duplicates exist; it passes -5 to the duplicate count, creates a card, shows it and rebuilds
 * the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WindowCardsController : IWindow 
{
	/// <summary>
	/// The prefab template: the Text and Image fields filled from it are written before each
	/// Instantiate, so each clone copies their current values.
	/// </summary>
	GameObject CardsObject;
    GameObject CardsInner;    
	Text CardsText;
	Text CardsImgText_1;
	Text CardsImgText_2;
	Text CardsImgText_3;
	Text CardsAdv;
    Text CardsCollection;
    Text CardsDuplicate;
	Image CardsImg_1;
	Image CardsImg_2;
	Image CardsImg_3;
	GameObject CloseCards;
	GameObject BgClose;
	GameObject ChangeCards;
	ScrollRect Scroll;
    public Sprite EmptyCard;

    public Color FullSetColor;

	public override void Init() 
	{    
		CardsObject     = Resources.Load("UI/CardsCell") as GameObject;	   
        Scroll          = SFun.getChildGameObject(gameObject, "cards_popup_scroll").GetComponent<ScrollRect>();
        CardsInner      = SFun.getChildGameObject(gameObject, "cards_popup_scroll_inner");    
        CardsCollection = SFun.getChildGameObject(gameObject, "cards_popup_inner_left_top_2").GetComponent<Text>();
        CardsDuplicate  = SFun.getChildGameObject(gameObject, "cards_popup_inner_left_bottom_top_2").GetComponent<Text>();
		CardsText       = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_text_head").GetComponent<Text>();
		CardsAdv        = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_text").GetComponent<Text>();
		CardsImg_1      = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_icon_1").GetComponent<Image>();
		CardsImg_2      = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_icon_2").GetComponent<Image>();
		CardsImg_3      = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_icon_3").GetComponent<Image>();
		CardsImgText_1  = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_icon_text_1").GetComponent<Text>();
		CardsImgText_2  = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_icon_text_2").GetComponent<Text>();
		CardsImgText_3  = SFun.getChildGameObject(CardsObject, "cards_popup_money_cell_icon_text_3").GetComponent<Text>();
		ChangeCards     = SFun.getChildGameObject(gameObject, "cards_popup_inner_left_bottom_bottom");
		// Button listeners are added once here; InvalidateViews only rebuilds the cells.
		ChangeCards.GetComponent<Button>().onClick.AddListener(() => { ChangeCard(); });

		CloseCards = SFun.getChildGameObject(gameObject, "popup_close");
		CloseCards.GetComponent<Button>().onClick.AddListener(() => { CardsWindow.Close(); });
		BgClose    = SFun.getChildGameObject(gameObject, "bg");
		BgClose.GetComponent<Button>().onClick.AddListener(() => { CardsWindow.Close(); });

		// Builds the list once at init; Show rebuilds it again each time the popup opens.
		InvalidateViews();
	} 
    
    public void ChangeCard()
    {
        CardsList.SetDuplicateCard(-5);
        CardsWindow.CreateCard(true);
        NewCardWindow.Show(CardsWindow.GetCardNum());
        InvalidateViews();
    }

	public override void Show() 
	{  
		gameObject.SetActive(true);

        InvalidateViews();
        // Clears the new-card flag once the collection has been shown.
        CardsList.NewCard = false;
	}

	public void InvalidateViews()
	{
		SFun.DestroyChildren(CardsInner.transform);
		// The scroll returns to the top on every rebuild.
		Scroll.verticalNormalizedPosition = 1f;		

		for (int i = 0; i < CardsList.GetCount(); i ++) 
		{			
			CardsImgText_1.text = CardsList.GetCardOneName(i);
			CardsImgText_2.text = CardsList.GetCardTwoName(i);
			CardsImgText_3.text = CardsList.GetCardThreeName(i);
			CardsText.text      = CardsList.GetCardName(i);
			CardsAdv.text       = CardsList.GetCardAdv(i);

            int cardCounter = 0;
            // Card j of set i is looked up with 1-based indexes, while the loops count from 0;
            // only j from 0 to 2 have widgets.
            for (int j = 0; j < CardsList.GetCountCard(); j++)
            {
                if (CardsList.GetCard(i + 1, j + 1) > 0)
                {
                    switch (j)
                    {
                        // Each branch sets both the sprite and the label's visibility, because the
                        // template keeps whatever the previous set left there.
                        case 0: CardsImg_1.sprite = CardsList.GetCardOneSprite(i); CardsImgText_1.gameObject.SetActive(true); cardCounter++; break;
                        case 1: CardsImg_2.sprite = CardsList.GetCardTwoSprite(i); CardsImgText_2.gameObject.SetActive(true); cardCounter++; break;
                        case 2: CardsImg_3.sprite = CardsList.GetCardThreeSprite(i); CardsImgText_3.gameObject.SetActive(true); cardCounter++; break;
                        default: break;
                    }
                }
                else
                {
                    switch (j)
                    {
                        case 0: CardsImg_1.sprite = EmptyCard; CardsImgText_1.gameObject.SetActive(false); break;
                        case 1: CardsImg_2.sprite = EmptyCard; CardsImgText_2.gameObject.SetActive(false); break;
                        case 2: CardsImg_3.sprite = EmptyCard; CardsImgText_3.gameObject.SetActive(false); break;
                        default: break;
                    }
                }
            }

            // For example, 3 of 3 cards owned gives FullSetColor and 2 of 3 gives white.
            CardsAdv.color = (cardCounter == CardsList.GetCountCard()) ? FullSetColor : Color.white;

			GameObject cell     = Instantiate(CardsObject, CardsObject.transform.position, CardsObject.transform.rotation);
			cell.transform.SetParent(CardsInner.transform);
			cell.transform.localScale     = new Vector3(1f, 1f, 1f); 	
            cell.name = "Cards_cell" + i;
		}

        // An integer percentage, rounded down: 7 cards found out of 4 sets of 3 is 700 / 12, shown
        // as 58%.
        CardsCollection.text = (CardsList.GetFoundCards() * 100 / (CardsList.GetCount() * CardsList.GetCountCard())).ToString() + "%";

        int duplicateCards = CardsList.GetDuplicateCard();
        CardsDuplicate.text = Localizator.s("duplicated_cards") + " " + duplicateCards.ToString() + "/" + 5;

        // The change button shows only while some card is still unopened and there are at least 5
        // duplicates.
        if (CardsList.IsAllCardOpened())
        {
            ChangeCards.SetActive(false);
        }
        else if (duplicateCards < 5)
        {
            ChangeCards.SetActive(false);
        }
        else
        {
            ChangeCards.SetActive(true);
        }
	}

	public override void Hide() 
	{	
		// Mission warnings in the main window are refreshed before the popup hides.
		WindowMainController.instance.RefreshMissionWarnings();
		gameObject.SetActive(false);
	}

	public override void OnClose()
	{
	}
}
