/*
 * Marks progress along a row of points and places the buy button and its price label to match.
 */
using UnityEngine;

public class HungarInnerLine : MonoBehaviour
{
    public GameObject[] CompletePoints;
    public GameObject BuyButton;
    public GameObject BuyPrice;

    /// <summary>
    /// The first num points are shown, and the button moves onto point num when that point exists.
    /// With 5 points and num 4, points 0 to 3 show, the button sits on point 4, and the price goes
    /// to x = -74, or to -34 if premium.
    /// </summary>
    public void SetComplete(int num, bool isPremium)
    {
        for (int i = 0; i < CompletePoints.Length; i++)
        {
            CompletePoints[i].gameObject.SetActive(num > i);
        }

        if (num < CompletePoints.Length)
        {
            BuyButton.transform.position = CompletePoints[num].transform.position;
        }
        
        var pricePosition = new Vector3(94f, -23.7f, 0f);
        if (num == CompletePoints.Length - 1)
        {
            pricePosition = new Vector3(-74f, -23.7f, 0f);
        }

        if (isPremium)
        {
            pricePosition.x += 40f;
        }
        
        BuyPrice.transform.localPosition = pricePosition;
    }
}
