/*
 * Maps a shop row to its amount, sprite, texts and store product; the current shop stage uses
 * starts to pick which slice of rows is listed.
 */
using UnityEngine;
using Dordevel.Purchasing;

/// <summary>
/// The shop rows: Money [0,7) with the no-ads row 5 and the video row 6, Premium [7,12),
/// Fuel [12,18) with the video row 17. Other rows sell Purchases.list[GetId(row)].
/// </summary>
public static class MoneyList
{
    private static readonly int[] starts = { 0, 7, 12, 18 };
    private static readonly int[] amounts =
    {
        5000000, 1000000, 500000, 250000, 50000, 0, 1000,
        10000, 4000, 1500, 750, 250,
        500, 150, 50, 20, 10, 0
    };

    public static void SetStage(Constants.ShopStages stage)
    {
        Constants.shopStage = stage;
    }

    public static int GetCountStart()
    {
        // The stage's integer value indexes starts, and the next entry is the end, so the value
        // must be 0 to 2: stage 2 lists rows 12 to 17.
        return starts[(int)Constants.shopStage];
    }

    public static int GetCountEnd()
    {
        return starts[(int)Constants.shopStage + 1];
    }

    public static int GetId(int row)
    {
        // Row 6 is a video row with no product, so the rows after it shift down by one: row 12
        // sells Purchases.list[11].
        return row > 6 ? row - 1 : row;
    }

    public static bool isVideoShow(int row)
    {
        return row == 6 || row == 17;
    }

    public static int GetAdd(int row)
    {
        // Row 17 pays one mission start of fuel instead of its table amount, which is 0, as is the
        // amount for row 5.
        return row == 17 ? Constants.fuelToStart : amounts[row];
    }

    public static Sprite GetSprite(int row)
    {
        if (row == 5)
            return Resources.Load<Sprite>("Sprites/NoAds");
        return Resources.Load<Sprite>(row < 7 ? "Sprites/Money" : row < 12 ? "Sprites/Premium" : "Sprites/Fuel");
    }

    public static string GetCountText(int row)
    {
        return row == 5 ? Localizator.s("shop_no_ads") : SFun.SetPrice(GetAdd(row));
    }

    public static string GetCellText(int row)
    {
        return isVideoShow(row) ? Localizator.s("shop_free") : "";
    }

    public static string GetPriceText(int row)
    {
        return isVideoShow(row) ? "" : Purchases.list[GetId(row)].priceStr;
    }

    public static string GetPriceTextBuy(int row)
    {
        return Localizator.s(isVideoShow(row) ? "shop_watch" : "shop_buy");
    }
}
