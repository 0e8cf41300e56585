using UnityEngine;

/// <summary>
/// A dropped item object with its script, set up as an inactive item of the given kind.
/// </summary>
public class ItemTile {
	public GameObject Itemobj;
	public item_script itemScript;

	public ItemTile(GameObject _obj, ITEM_KIND _kind) {
		Itemobj = _obj;
		itemScript = _obj.GetComponent<item_script>();
		itemScript.Set_ItemCreate(_kind);
	}
}
