/*
 * Holds one row of three text cells, trimmed in the constructor and returned by position 0 to 2,
 * by name ("test", "en", "de") or joined by ToString. Nothing is parsed, so nothing is logged.
 */
namespace Google2u {
using System;
using UnityEngine;
[Serializable]
public class LocalizationTableRow : IGoogle2uRow {
public string _test;
public string _en;
public string _de;

/// <summary>
/// The id is ignored, and all three other arguments are trimmed, so none may be null.
/// </summary>
public LocalizationTableRow ( string __GOOGLEFU_ID, string __test, string __en, string __de ) { 
_test = __test.Trim();
_en = __en.Trim();
_de = __de.Trim();
} 
public	int Length {
	 get { return 3; }
}
public string this[int i] {
	get { return GetStringDataByIndex(i); }
}
public  string GetStringDataByIndex(int index) {
	string tempStr = string.Empty;
	switch (index) {
	case 0:
		tempStr = _test.ToString();
		break;
	case 1:
		tempStr = _en.ToString();
		break;
	case 2:
		tempStr = _de.ToString();
		break;
	}
	return tempStr;
}
public string GetStringData(string colID) {
	string tempStr = string.Empty;
	switch (colID) {
	case "test": 
		tempStr = _test.ToString();
		break;
	case "en": 
		tempStr = _en.ToString();
		break;
	case "de": 
		tempStr = _de.ToString();
		break;
}
	return tempStr;		
}

public	override string ToString () {
	string result = string.Empty;
		result += "{test : " + _test.ToString() + "} ";
		result += "{en : " + _en.ToString() + "} ";
		result += "{de : " + _de.ToString() + "} ";
	return result;
}
}

}
