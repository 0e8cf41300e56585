using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Keeps int, long, string and DateTime values in PlayerPrefs as text: a type letter, then the
/// value (a DateTime as its ToBinary number), so Load gives back a value of the saved type.
/// </summary>
public static class PlayerPrefsSerializer {
	public static void Save(string _key, object _value) {
		string _type = (_value is int) ? "i" : (_value is long) ? "l" : (_value is DateTime) ? "d" : "s";
		if (_value is DateTime) _value = ((DateTime)_value).ToBinary();
		PlayerPrefs.SetString(_key, _type + Convert.ToString(_value, CultureInfo.InvariantCulture));
	}

	public static object Load(string _key) {
		string _data = PlayerPrefs.GetString(_key);
		string _text = _data.Substring(1);
		switch (_data[0]) {
		case 'i':	return int.Parse(_text, CultureInfo.InvariantCulture);
		case 'l':	return long.Parse(_text, CultureInfo.InvariantCulture);
		case 'd':	return DateTime.FromBinary(long.Parse(_text, CultureInfo.InvariantCulture));
		}
		return _text;
	}
}
