/*
 * Drives the tutorial overlay. Show lifts a named UI element out of its place into this object and
 * centres a large background and a frame on it; Close puts every lifted element back. Three
 * parallel lists record each element, its parent and its sibling index at the same position, so
 * they have to stay in step. The step reached is stored in PlayerPrefs under "tutor"; the static
 * Active flag is true while that step is below maxTutor, and Show does nothing while it is false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Dordevel;

public class TutorController : MonoBehaviour 
{
	private RectTransform viewForAction;
	private int siblingIdx;
	private Transform parent;
	private GameObject bg;
	private GameObject circle_frame;
	public int currentTutor = 1;
	public static bool Active;
	public int maxTutor = 6;
	private List<int> indexes = new List<int>();
	private List<Transform> parents = new List<Transform>();
	private List<RectTransform> rectObjects = new List<RectTransform>();

	private bool _initiated;
	public static List<string> tutorText = new List<string>();

	void Start()
	{
		// Init may already have run through Show; the flag keeps it from running a second time.
		if (!_initiated) Init();
	}

	public void Init()
	{
		if (_initiated) return;

		gameObject.SetActive(false);

		bg = SFun.getChildGameObject(gameObject, "bg");
		circle_frame = SFun.getChildGameObject(gameObject, "tutor_frame");
		// A missing or zero saved value sets the step to 6, which with the default maxTutor of 6
		// marks the tutorial as finished.
		if (PlayerPrefs.GetInt("tutor") == 0) 
		{
			currentTutor = 6;
		} 
		else 
		{
			currentTutor = PlayerPrefs.GetInt("tutor");
		}

		Active = (currentTutor < maxTutor);

        if (currentTutor < maxTutor)
        {
			// Ammo is reset only while the tutorial is still unfinished.
			PlayerInfo.ResetAmmo();
        }

		WindowMainController.instance.DebugText.text += "TutorController.Start - end" + '\n';
		_initiated = true;
	}

	public void Show(int currentTutor, GameObject targetParent, string targetName, Vector2 scale, Vector2 pos)
	{
		if (!_initiated) Init();
		if (!Active) return;

		// Overwrites the stored step, so the next Close saves this one.
		this.currentTutor = currentTutor;

		gameObject.SetActive(true);

		// A 3000 by 3000 background covers the screen around the target.
		bg.GetComponent<RectTransform>().sizeDelta = new Vector2 (3000f, 3000f);
		bg.GetComponent<RectTransform>().localScale = scale;
		// Background and frame go to the target's centre from SetFormsPosition, or to the world
		// origin when no target is found.
		pos = SetFormsPosition(targetParent, targetName);

		bg.transform.position = pos;
		circle_frame.GetComponent<RectTransform>().localScale = scale;
		circle_frame.transform.position = pos;
	}

	/// <summary>
	/// Records the target's parent and sibling index, then moves it under this object as the last
	/// sibling so that it draws above the background and frame; returns its world-space centre.
	/// </summary>
	private Vector2 SetFormsPosition(GameObject targetParent, string targetName)
	{		
		GameObject target = SFun.getChildGameObject(targetParent, targetName);
		if (target == null) return Vector2.zero;

		viewForAction = target.GetComponent<RectTransform>();

		rectObjects.Add(this.viewForAction);
		this.siblingIdx = this.viewForAction.GetSiblingIndex();
		this.indexes.Add(this.siblingIdx);		

		this.parent = this.viewForAction.parent;
		this.parents.Add(this.parent);

		viewForAction.transform.SetParent(gameObject.transform);
		viewForAction.SetAsLastSibling();

		var position = viewForAction.position;
		// Shifts from the pivot to the centre: for example, pivot x 0, width 200 and scale 0.5 add
		// 50.
		position.x += (0.5f - viewForAction.pivot.x) * viewForAction.sizeDelta.x * viewForAction.lossyScale.x;
		position.y += (0.5f - viewForAction.pivot.y) * viewForAction.sizeDelta.y * viewForAction.lossyScale.y;
		return position;
	}

	/// <summary>
	/// Restores every moved element to its old parent and sibling index, in the reverse of the
	/// order they were moved.
	/// </summary>
	public void Close(bool skip = false)
	{
		// The reverse order matters when several elements share one parent: restoring the element
		// moved last first lets each SetSiblingIndex land on the index it had.
		for(var i = rectObjects.Count - 1; i >= 0; i--)
        {
			rectObjects[i].transform.SetParent (parents [i]);
			rectObjects[i].SetSiblingIndex(indexes[i]);

			Debug.Log(rectObjects[i].name);
        }

		rectObjects.Clear ();
		indexes.Clear ();
		parents.Clear ();

		// With skip the overlay is hidden without saving; otherwise the step is saved and the
		// object stays active.
		if (!skip) 
		{
			PlayerPrefs.SetInt("tutor", currentTutor);
		} 
		else 
		{ 
			gameObject.SetActive(false);
		}
		
		Active = (currentTutor < maxTutor);
	}

	public int GetCurrentTutor()
	{
		return currentTutor;
	}
}
