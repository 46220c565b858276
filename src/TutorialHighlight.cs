using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The tutorial hint: a highlight circle over a control or a screen point (1280x720 canvas) with its
/// text. Given a button, it waits for the player to press that button and then runs the callback.
/// Nothing here depends on time, so it works while the game is paused.
/// </summary>
public class TutorialHighlight : MonoBehaviour
{
    public enum Direction { FromLeft, FromRight, FromTop }

    public RectTransform circle;
    public Text text;

    GameObject button;
    Action onClick;
    List<GameObject> hooked = new List<GameObject>();

    public void Show(GameObject target, Vector2 scale, string text, Direction direction)
    {
        Show(Vector2.zero, scale, text, direction);
        circle.position = target.transform.position;
    }

    public void Show(Vector2 position, Vector2 scale, string text, Direction direction, GameObject button = null, Action onClick = null)
    {
        circle.anchoredPosition = position;
        circle.localScale = new Vector3(scale.x, scale.y, 1f);
        this.text.text = text;
        this.button = button;
        this.onClick = onClick;
        if (button != null && !hooked.Contains(button))
        {
            hooked.Add(button);
            var pointerDown = new EventTrigger.Entry();
            pointerDown.eventID = EventTriggerType.PointerDown;
            pointerDown.callback.AddListener((eventData) => { OnButton(button); });
            button.transform.GetOrAddComponent<EventTrigger>().triggers.Add(pointerDown);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        button = null;
        onClick = null;
        gameObject.SetActive(false);
    }

    void OnButton(GameObject pressed)
    {
        if (pressed != button)
            return;
        Action callback = onClick;
        button = null;
        onClick = null;
        if (callback != null)
            callback();
    }
}
