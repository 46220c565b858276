using UnityEngine;

/// <summary>
/// The card album: 8 sets of 3 cards with the copies owned of each. Counts and set checks are
/// 1-based; names and sprites are 0-based.
/// </summary>
public static class CardsList
{
    public static bool NewCard = false;

    public static int GetCount()
    {
        return 8;
    }

    public static int GetCountCard()
    {
        return 3;
    }

    public static int GetCard(int set, int slot)
    {
        return PlayerPrefs.GetInt("card_" + set + "_" + slot);
    }

    public static void SetCard(int set, int slot)
    {
        PlayerPrefs.SetInt("card_" + set + "_" + slot, GetCard(set, slot) + 1);
    }

    public static void SetDuplicateCard(int delta)
    {
        PlayerPrefs.SetInt("cards_duplicate", GetDuplicateCard() + delta);
    }

    public static int GetDuplicateCard()
    {
        return PlayerPrefs.GetInt("cards_duplicate");
    }

    public static int GetFoundCards()
    {
        int found = 0;
        for (int set = 1; set <= GetCount(); set++)
            for (int slot = 1; slot <= GetCountCard(); slot++)
                if (GetCard(set, slot) > 0)
                    found++;
        return found;
    }

    public static bool IsAllCardOpened()
    {
        return GetFoundCards() == GetCount() * GetCountCard();
    }

    public static bool IsCardOpened(int set)
    {
        for (int slot = 1; slot <= GetCountCard(); slot++)
            if (GetCard(set, slot) == 0)
                return false;
        return true;
    }

    public static string GetCardName(int set)
    {
        return Localizator.s("card_set" + (set + 1));
    }

    public static string GetCardAdv(int set)
    {
        return Localizator.s("card_adv" + (set + 1));
    }

    public static string GetCardOneName(int set)
    {
        return Localizator.s("card_part1");
    }

    public static string GetCardTwoName(int set)
    {
        return Localizator.s("card_part2");
    }

    public static string GetCardThreeName(int set)
    {
        return Localizator.s("card_part3");
    }

    public static Sprite GetCardOneSprite(int set)
    {
        return CardSprite(set, 1);
    }

    public static Sprite GetCardTwoSprite(int set)
    {
        return CardSprite(set, 2);
    }

    public static Sprite GetCardThreeSprite(int set)
    {
        return CardSprite(set, 3);
    }

    private static Sprite CardSprite(int set, int slot)
    {
        return Resources.Load<Sprite>("Sprites/Cards/card" + (set + 1) + "_" + slot);
    }
}
