/*
 * Runs the start screen: Init sets its two button labels from uppercased localized strings, and
 * Show and Hide only switch its GameObject on or off.
 */
using UnityEngine;
using UnityEngine.UI;


public class WindowStartController : IWindow
{
    public override void Init()
    {
        SFun.getChildGameObject(gameObject, "button_start_text").GetComponent<Text>().text = Localizator.s("button_start").ToUpper();
        SFun.getChildGameObject(gameObject, "button_more_text").GetComponent<Text>().text = Localizator.s("button_more").ToUpper();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void OnClose()
    {

    }
}
