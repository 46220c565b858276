/*
 * Animates a panel that slides in from the right, counts a weapon's ammo up from its old value to
 * its new one at one step per 0.05 s, waits one second and slides back out. Init must run first to
 * record the shown position and derive the hidden one. A Show that arrives while the panel is out
 * first slides it away and then replays with the new values; HideInstant parks the panel
 * off-screen at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class WeaponShopBuyedCounter : MonoBehaviour
{
    public HungarInventoryPanel HungarInventoryPanel;
    public Image Icon;
    public Text Counter;

    private Vector2 _showPos;
    private Vector2 _hidePos;

    private bool _showed;
    private RectTransform _rect;

    private int _lastCount;
    private int _endCount;
    
    private WaitForSeconds _counterDelay = new WaitForSeconds(0.05f);

    public void Init()
    {
        _rect = GetComponent<RectTransform>();

        _showPos = _rect.anchoredPosition;
        _hidePos = _showPos;
        // The hidden position lies the panel's width plus 80 to the right; for example, a width of
        // 300 gives an offset of 380.
        _hidePos.x += _rect.rect.width + 80;
    }

    public void Show(int weaponId, int lastCount, int endCount)
    {
        // Stops any running slide or count and the pending one-second Hide.
        StopAllCoroutines();
        CancelInvoke();

        if (_showed)
        {
            StartCoroutine(Hide(weaponId, lastCount, endCount));
            return;
        }
        else
        {
            _showed = true;
        }

        Icon.sprite = HungarInventoryPanel.WeaponIcons[weaponId];
        Counter.text = lastCount.ToString();
        _lastCount = lastCount;
        _endCount = endCount;

        StartCoroutine(ShowCoroutine());
    }

    public void Hide()
    {
        StopAllCoroutines();

        // StartCoroutine is not allowed on an inactive object, so a hidden panel is left where it
        // is.
        if (isActiveAndEnabled)
            StartCoroutine(HideCoroutine());
    }

    public IEnumerator Hide(int weaponId, int lastCount, int endCount)
    {
        yield return HideCoroutine();
        Show(weaponId, lastCount, endCount);
    }

    private IEnumerator ShowCoroutine()
    {
        // The step per physics tick is sized so the full distance takes about one second: 380
        // units at a fixed step of 0.02 s is 7.6 per tick.
        Vector2 speed = (_hidePos - _showPos) / 1f * Time.fixedDeltaTime;
        WaitForFixedUpdate moveDelay = new WaitForFixedUpdate();

        while (_rect.anchoredPosition.x > _showPos.x)
        {
            _rect.anchoredPosition -= speed;
            yield return moveDelay;
        }

        yield return CounterCoroutine();
        // Schedules the slide-out one second after the count ends; Show cancels it with
        // CancelInvoke.
        Invoke("Hide", 1f);
    }

    private IEnumerator HideCoroutine()
    {
        Vector2 speed = (_hidePos - _showPos) / 1f * Time.fixedDeltaTime;
        WaitForFixedUpdate moveDelay = new WaitForFixedUpdate();

        while (_rect.anchoredPosition.x < _hidePos.x)
        {
            _rect.anchoredPosition += speed;
            yield return moveDelay;
        }

        _showed = false;
    }

    private IEnumerator CounterCoroutine()
    {
        // Shows each value after the old one: 5 to 8 shows 6, 7 and 8, and nothing is shown when
        // the end is not above the start.
        for (int i = _lastCount; i < _endCount; i++)
        {
            yield return _counterDelay;
            Counter.text = (i + 1).ToString();
        }
    }

    public void HideInstant()
    {
        StopAllCoroutines();
        _rect.anchoredPosition = _hidePos;
        _showed = false;
    }
}
