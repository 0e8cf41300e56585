/*
 * Looks up a named child of an object, or turns every renderer on it and beneath it on or off.
 */
using UnityEngine;

public static class ObjectTools {
	public static GameObject findChild(GameObject _obj, string _name) {
		return _obj.transform.Find(_name).gameObject;
	}

	public static void Show_ChildRenderer(GameObject _obj, bool _isView) {
		foreach (Renderer _renderer in _obj.GetComponentsInChildren<Renderer>()) {
			_renderer.enabled = _isView;
		}
	}
}
