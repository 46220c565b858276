/*
 * Collects the slot components under FieldsParent once at Start. Slot i gets weapon index i, for
 * as many slots as Constants.Weapons has names, and any extra slots are hidden. The static Refresh
 * lets other code update every slot's ammo display; it is guarded by the instance kept from Start
 * until OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class HungarInventoryPanel : MonoBehaviour 
{
    public Transform FieldsParent;
    public Color NormalColor;
    public Color WarningColor;
    public Sprite[] WeaponIcons;

    List<HungarInventoryField> _fields;

    static HungarInventoryPanel _instance;
	
	void Start () 
	{
	    _instance = this;

        _fields = new List<HungarInventoryField>();
	    for (int i = 0; i < FieldsParent.childCount; i++)
	    {
            var field = FieldsParent.GetChild(i).GetComponent<HungarInventoryField>();
	        // Children without a slot component are skipped, so a slot's weapon index follows its
	        // place among the components found, not its child position.
	        if (field != null)
	        {
	            _fields.Add(field);
	        }
	    }
        Show();
    }
	
    public void Show()
    {
        for (int i = 0; i < _fields.Count; i++)
        {
            if (i < System.Enum.GetNames(typeof(Constants.Weapons)).Length)
            {
                _fields[i].Show(this, i);
                _fields[i].gameObject.SetActive(true);
            }
            else
            {
                _fields[i].gameObject.SetActive(false);
            }
        }
    }

    public static void Refresh()
    {
        if (_instance != null)
        {
            foreach (var field in _instance._fields)
            {
                field.Refresh();
            }
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void Click()
    {
        Analytics.LogEvent("HungarInventoryPanel");
    }
}
