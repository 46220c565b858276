/*
 * Keeps one shared cards screen built from a Resources prefab, drives it through static calls, and
 * picks and records collectible cards. The first Awake creates and initializes the screen, then
 * hides it one frame later through Wt. Show and Close pause and resume game time around the
 * screen. CreateCard chooses a card, either the first unopened one or one from a random drop roll,
 * and stores the pick in static fields that GetCardNum reads back. AddCard records a card in
 * CardsList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dordevel;

public class CardsWindow : MonoBehaviour
{
    /// <summary>
    /// Static, so only an Awake that finds it null builds the screen; later Awake calls just
    /// replace instance.
    /// </summary>
    static GameObject CardsScreen = null;

    /// <summary>
    /// First and second index of the card last chosen by CreateCard, both counted from 1.
    /// </summary>
    static int cardN = 1;
    static int cardNIn = 1;

    public static CardsWindow instance;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        if (CardsScreen == null)
        {
            GameObject prefab = Resources.Load("UI/CardsScreen") as GameObject;
            CardsScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            CardsScreen.name = "CardsScreen";
            CardsScreen.GetComponent<WindowCardsController>().Init();
            StartCoroutine(Wt());
        }
    }

    IEnumerator Wt()
	{
		yield return null;
		CardsScreen.GetComponent<WindowCardsController>().Hide();
	}

    public static void Show()
    {
        if (CardsScreen != null)
        {
            CardsScreen.GetComponent<WindowCardsController>().Show();
        }
        Analytics.LogEvent("cards_open");
        Time.timeScale = 0;
    }

    public static void InvalidateViews()
    {
        // Requires the screen to exist already, because unlike Show there is no null check here.
        CardsScreen.GetComponent<WindowCardsController>().InvalidateViews();
    }

    public static void Close()
    {
        CardsScreen.GetComponent<WindowCardsController>().Hide();
        SoundManager.Play("click");
        Analytics.LogEvent("cards_close");
        Time.timeScale = 1;
    }

    public static KeyValuePair<int, int> CreateCard(bool orig = false, bool missionComplete = false)
    {
        // Once every card is open, no card is chosen and (-1, -1) is returned; a failed random
        // roll further down returns the same pair.
        if (CardsList.IsAllCardOpened())
        {
            return new KeyValuePair<int, int>(-1, -1);
        }
        if (orig)
        {
            // With orig set, the scan goes through the first index and then the second, and takes
            // the first pair whose count is 0, then records it. For example, if (1,1) to (1,3) are
            // held and (2,1) is not, the result is (2,1).
            bool isBreak = false;
            for (int i = 0; i < CardsList.GetCount(); i++)
            {
                for (int j = 0; j < CardsList.GetCountCard(); j++)
                {
                    if (CardsList.GetCard(i + 1, j + 1) == 0)
                    {
                        cardN = i + 1;
                        cardNIn = j + 1;
                        isBreak = true;
                        break;
                    }
                }
                if (isBreak)
                {
                    break;
                }
            }

            AddCard(cardN, cardNIn);
            return new KeyValuePair<int, int>(cardN, cardNIn);
        }
        
        // The drop chance starts at 0.2 and rises by 0.05 for each of cards 4, 5 and 6 that is
        // open, so it is at most 0.35. With cards 4 and 6 open it is 0.3: a roll of 0.25 drops a
        // card and a roll of 0.3 does not. A completed mission skips the roll.
        float roll = UnityEngine.Random.Range(0f, 1f);
        float dropChance = 0.2f;
        if (CardsList.IsCardOpened(4))
        {
            dropChance = dropChance + 0.05f;
        }
        if (CardsList.IsCardOpened(5))
        {
            dropChance = dropChance + 0.05f;
        }
        if (CardsList.IsCardOpened(6))
        {
            dropChance = dropChance + 0.05f;
        }
        if(roll >= dropChance && missionComplete == false)
        {
            return new KeyValuePair<int, int>(-1, -1);
        }

        // Integer Random.Range excludes its upper bound, so the first index is 1 to 8 and the
        // second is 1 to 3. Only a mission-complete pick is recorded through AddCard here; other
        // drops are just returned.
        cardN = UnityEngine.Random.Range(1, 9);
        cardNIn = UnityEngine.Random.Range(1, 4);

        if (missionComplete == true)
        {
            AddCard(cardN, cardNIn);
        }

        return new KeyValuePair<int, int>(cardN, cardNIn);
    }

    /// <summary>
    /// After SetCard, a GetCard value above 1 counts as a duplicate and calls SetDuplicateCard(1);
    /// otherwise NewCard is flagged. An open card 7 or 8 also becomes the current drone. Returns
    /// whether the card was a duplicate.
    /// </summary>
    public static bool AddCard(int cardNum, int cardNumIn)
    {
        bool isDuplicate = false;
        CardsList.SetCard(cardNum, cardNumIn);

        if (CardsList.GetCard(cardNum, cardNumIn) > 1)
        {
            CardsList.SetDuplicateCard(1);
            isDuplicate = true;
        }
        else
        {
            CardsList.NewCard = true;
        }

        if (cardNum == 7 && CardsList.IsCardOpened(7))
        {
            PlayerInfo.Set("currentdrone", 7f);
        }

        if (cardNum == 8 && CardsList.IsCardOpened(8))
        {
            PlayerInfo.Set("currentdrone", 8f);
        }
        return isDuplicate;
    }

    /// <summary>
    /// The pair starts as (1, 1) and keeps its previous value whenever CreateCard returns (-1, -1).
    /// </summary>
    public static KeyValuePair<int, int> GetCardNum()
    {
        return new KeyValuePair<int, int>(cardN, cardNIn);
    }
}
