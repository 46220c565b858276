/*
 * Switches weapons from a swipe or tap on this area. A press stores its start point, and the first
 * release or exit that follows decides the direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwitchWeaponController :MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler
{
	public FightUIController FightUi;

	private Vector2 _beginPoint;
	private bool _beginDrag;

	public void Next()
	{
		FightUi.SwitchWeapon(false);
	}

	public void Prev()
	{
		FightUi.SwitchWeapon(true);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_beginPoint = eventData.position;
		_beginDrag = true;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		CheckDrag(eventData.position);
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		CheckDrag(eventData.position);
	}

	private void CheckDrag(Vector2 position)
	{
		if (!_beginDrag)
		{
			return;
		}

		// Only a move of more than 5 pixels to the left gives Prev; any other move, taps included,
		// gives Next.
		if (_beginPoint.x - position.x > 5f)
		{
			Prev();
		}
		else
		{
			Next();
		}

		// Clearing the flag stops a pointer-up that follows an exit from switching a second time.
		_beginDrag = false;
	}
}
