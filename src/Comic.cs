/*
 * Shows a swipeable comic whose pages slide sideways and shrink as they leave the centre. Init
 * lines the pages up, with FinalPage borrowed from its own parent and appended last. FixedUpdate
 * glides the current page back to the centre, and a drag moves all the pages or changes the
 * current page. When the final page reaches the centre, ComicsEnd puts FinalPage back, calls the
 * end callback and hides the comic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Comic : MonoBehaviour,IBeginDragHandler,IEndDragHandler,IDragHandler
{
    public RectTransform[] Pages;
    public RectTransform FinalPage;
    public float SpaceBetween_pagesList;
    private List<RectTransform> _pagesList;
    private Action OnEnd;

    private float _pageWidth;
    private int _currentPage;
    private const float _MOVESPEED = 650;
    private bool _isDrag = false;
    private float _slideDelta;
    private int _startSlidePage;

    private Transform _finalPageParent;
    private int _finalPageSiblingIndex;

	/// <summary>
	/// Pages must hold at least one page, because the first page's parent and width are used for
	/// layout.
	/// </summary>
	public void Init(Action onEnd)
    {
        OnEnd = onEnd;

        _pagesList = new List<RectTransform>();
        foreach (var page in Pages)
        {
            _pagesList.Add(page);
        }


        _finalPageParent = FinalPage.parent;
        _finalPageSiblingIndex = FinalPage.transform.GetSiblingIndex();
        _pagesList.Add(FinalPage);
        FinalPage.parent = _pagesList[0].parent;

        // This is half a page's width. It is both the layout step (with the spacing) and the
        // distance at which a page's scale reaches zero.
        _pageWidth = _pagesList[0].rect.width / 2;
        for (int i = 0; i < _pagesList.Count; i++)
        {
            _pagesList[i].localPosition = new Vector2((_pageWidth + SpaceBetween_pagesList) * i, 0);
        }
        Refresh();

        _currentPage = 0;

        gameObject.SetActive(true);
    }

    public void Next()
    {
        if (_currentPage < _pagesList.Count - 1)
        {
            _currentPage++;
        }
    }

    public void Prev()
    {
        if(_currentPage > 0)
        {
            _currentPage--;
        }
    }

    private void Refresh()
    {
        for (int i = 0; i < _pagesList.Count; i++)
        {
            // A centred page has scale 1, and the scale falls linearly to 0 at _pageWidth from the
            // centre. Example: with _pageWidth 200, a page at x 100 gets scale 0.5.
            var scale = new Vector3((_pageWidth - Mathf.Abs(_pagesList[i].localPosition.x)) / _pageWidth, 1, 1);
            if (scale.x < 0)
            {
                scale.x = 0;
            }
            _pagesList[i].transform.localScale = scale;
        }
    }

    private void Move(float speed)
    {
        // On the first page, a rightward move stops once the page has reached the centre.
        if(_currentPage == 0)
        {
            if(speed > 0)
            {
                if(_pagesList[_currentPage].localPosition.x >= 0)
                {
                    return;
                }
            }
        }

        Vector3 delta;

        // Each step is capped at _MOVESPEED units per second. Example: with fixedDeltaTime 0.02, a
        // request of 40 becomes a 13-unit step.
        if (Mathf.Abs(speed) < _MOVESPEED * Time.fixedDeltaTime)
        {
            delta = new Vector2(speed, 0);
        }
        else
        {
            delta = new Vector2(speed, 0).normalized * _MOVESPEED * Time.fixedDeltaTime;
        }

        foreach(var page in _pagesList)
        {
            page.localPosition += delta;
        }
        
        Refresh();

        // The comic ends once the final page has reached or passed the centre.
        if (_currentPage == _pagesList.Count - 1)
        {
            if (_pagesList[_currentPage].localPosition.x <= 0)
            {
                ComicsEnd();
            }
        }
    }

    private void FixedUpdate()
    {
        // On the final page the glide runs even during a drag, so reaching it always finishes the
        // comic.
        if(!_isDrag || _currentPage == _pagesList.Count - 1)
        {
            Move(-_pagesList[_currentPage].localPosition.x);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _isDrag = true;
        _startSlidePage = _currentPage;
        // Holds the drag's starting x; OnEndDrag turns it into the total distance dragged.
        _slideDelta = eventData.position.x;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _isDrag = false;

        // A page change only counts by swipe distance if the drag did not already change the page
        // in OnDrag.
        if(_startSlidePage == _currentPage)
        {
            _slideDelta -= eventData.position.x;
            // Start minus end: more than 100 pixels to the right goes back, more than 100 to the
            // left goes forward.
            if (_slideDelta < -100f)
            {
                Prev();
            }
            else if (_slideDelta > 100f)
            {
                Next();
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(_currentPage == _pagesList.Count - 1)
        {
            return;
        }

        // Pages move three times as far as the finger, still capped per step by Move.
        Move(eventData.delta.x * 3);
        // Once the current page is more than half of _pageWidth off centre, the page nearest the
        // centre becomes current.
        if (Mathf.Abs(_pagesList[_currentPage].localPosition.x) > _pageWidth / 2)
        {
            _currentPage = SearchNearest();
        }
    }

    /// <summary>
    /// Returns 0 when no page lies within _pageWidth of the centre.
    /// </summary>
    private int SearchNearest()
    {
       int nearest = 0;
       float min = _pageWidth;
        
        for(int i = 0; i < _pagesList.Count; i++)     
        {
            var delta = Mathf.Abs(_pagesList[i].localPosition.x);
            if (delta < min)
            {
                min = delta;
                nearest = i;
            }
        }

        return nearest;
    }

    private void ComicsEnd()
    {
        // FinalPage goes back to its original parent and sibling index before the callback runs.
        FinalPage.parent = _finalPageParent;
        FinalPage.transform.SetSiblingIndex(_finalPageSiblingIndex);

        if (OnEnd != null)
        {
            OnEnd();
        }

        gameObject.SetActive(false);
    }
}
