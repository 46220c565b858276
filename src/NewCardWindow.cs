/*
 * One window is made from its prefab on the first Show and then reused; Show fills in the set name
 * and the slot's card name and sprite from CardsList and activates the window, and Hide only
 * deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the card just obtained (view UI/NewCardWindow); a tap on it closes it.
/// </summary>
public class NewCardWindow : MonoBehaviour
{
    public Text SetName;
    public Text CardName;
    public Image Card;

    private static NewCardWindow instance;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Hide);
    }

    /// <summary>
    /// The card is (set 1..8, slot 1..3), as CardsWindow.GetCardNum returns it.
    /// </summary>
    public static void Show(KeyValuePair<int, int> card)
    {
        if (instance == null)
            instance = Instantiate(Resources.Load("UI/NewCardWindow") as GameObject).GetComponent<NewCardWindow>();
        // CardsList takes a 0-based set, so card (3, 2) reads set index 2 and the slot-two name
        // and sprite.
        int set = card.Key - 1;
        instance.SetName.text = CardsList.GetCardName(set);
        switch (card.Value)
        {
            case 1:
                instance.CardName.text = CardsList.GetCardOneName(set);
                instance.Card.sprite = CardsList.GetCardOneSprite(set);
                break;
            case 2:
                instance.CardName.text = CardsList.GetCardTwoName(set);
                instance.Card.sprite = CardsList.GetCardTwoSprite(set);
                break;
            // Slot 3 and any other slot value land here.
            default:
                instance.CardName.text = CardsList.GetCardThreeName(set);
                instance.Card.sprite = CardsList.GetCardThreeSprite(set);
                break;
        }
        instance.gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
