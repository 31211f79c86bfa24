/*
 * Converts one row of ten text cells, plus an unused id, into typed public fields, then reads them
 * back as text by position, by column name or as one debug string. Parsing happens once, in the
 * constructor. A cell that fails to parse is logged and left at its type's default, and
 * construction carries on. The constructor, both switches, Length and ToString share one
 * ten-column order and must change together.
 */
namespace Google2u {
using System;
using UnityEngine;
using System.Globalization;  
[Serializable]
public class BrakesRow : IGoogle2uRow {
public string _Prefab;
public bool _Available;
public bool _Default;
public int _Price;
public float _Speed;
public float _Accelerate;
public float _Brake;
public float _Handling;
public float _Grip;
public float _Weight;

/// <summary>
/// __GOOGLEFU_ID is never stored. __Prefab must not be null because Trim is called on it. The other
/// arguments go to TryParse, which reports a null string as a failed parse.
/// </summary>
public BrakesRow ( string __GOOGLEFU_ID, string __Prefab, string __Available, string __Default, string __Price, string __Speed, string __Accelerate, string __Brake, string __Handling, string __Grip, string __Weight ) { 
_Prefab = __Prefab.Trim();
// bool.TryParse accepts "true" or "false" in any letter case. Any other text, such as "1" or
// "yes", leaves the field false and only logs.
if(bool.TryParse(__Available, out _Available))
{
}
else
{
	 Debug.LogError("Failed To Convert _Available string: "+ __Available +" to bool");
}
if(bool.TryParse(__Default, out _Default))
{
}
else
{
	 Debug.LogError("Failed To Convert _Default string: "+ __Default +" to bool");
}
// With NumberStyles.Any and the invariant culture, "1,200" parses to 1200. On failure _Price is 0.
if(int.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out _Price))
{
}
else
{
	 Debug.LogError("Failed To Convert _Price string: "+ __Price +" to int");
}
// The invariant culture makes '.' the decimal point on every machine, so "0.75" gives 0.75. "0,75"
// treats ',' as a group separator and gives 75.
if(float.TryParse(__Speed, NumberStyles.Any, CultureInfo.InvariantCulture, out _Speed))
{
}
else
{
	 Debug.LogError("Failed To Convert _Speed string: "+ __Speed +" to float");
}
if(float.TryParse(__Accelerate, NumberStyles.Any, CultureInfo.InvariantCulture, out _Accelerate))
{
}
else
{
	 Debug.LogError("Failed To Convert _Accelerate string: "+ __Accelerate +" to float");
}
if(float.TryParse(__Brake, NumberStyles.Any, CultureInfo.InvariantCulture, out _Brake))
{
}
else
{
	 Debug.LogError("Failed To Convert _Brake string: "+ __Brake +" to float");
}
if(float.TryParse(__Handling, NumberStyles.Any, CultureInfo.InvariantCulture, out _Handling))
{
}
else
{
	 Debug.LogError("Failed To Convert _Handling string: "+ __Handling +" to float");
}
if(float.TryParse(__Grip, NumberStyles.Any, CultureInfo.InvariantCulture, out _Grip))
{
}
else
{
	 Debug.LogError("Failed To Convert _Grip string: "+ __Grip +" to float");
}
if(float.TryParse(__Weight, NumberStyles.Any, CultureInfo.InvariantCulture, out _Weight))
{
}
else
{
	 Debug.LogError("Failed To Convert _Weight string: "+ __Weight +" to float");
}
} 
/// <summary>
/// Equals the count of cases, 0 to 9, in GetStringDataByIndex.
/// </summary>
public	int Length {
	 get { return 10; }
}
public string this[int i] {
	get { return GetStringDataByIndex(i); }
}
/// <summary>
/// An index outside 0 to 9 returns an empty string instead of throwing. Numbers are formatted in
/// the current culture, so the text may differ from the invariant text that was parsed.
/// </summary>
public  string GetStringDataByIndex(int index) {
	string tempStr = string.Empty;
	switch (index) {
	case 0:
		tempStr = _Prefab.ToString();
		break;
	case 1:
		tempStr = _Available.ToString();
		break;
	case 2:
		tempStr = _Default.ToString();
		break;
	case 3:
		tempStr = _Price.ToString();
		break;
	case 4:
		tempStr = _Speed.ToString();
		break;
	case 5:
		tempStr = _Accelerate.ToString();
		break;
	case 6:
		tempStr = _Brake.ToString();
		break;
	case 7:
		tempStr = _Handling.ToString();
		break;
	case 8:
		tempStr = _Grip.ToString();
		break;
	case 9:
		tempStr = _Weight.ToString();
		break;
	}
	return tempStr;
}
/// <summary>
/// Names omit the underscore and match case-sensitively. An unknown name yields an empty string.
/// </summary>
public string GetStringData(string colID) {
	string tempStr = string.Empty;
	switch (colID) {
	case "Prefab": 
		tempStr = _Prefab.ToString();
		break;
	case "Available": 
		tempStr = _Available.ToString();
		break;
	case "Default": 
		tempStr = _Default.ToString();
		break;
	case "Price": 
		tempStr = _Price.ToString();
		break;
	case "Speed": 
		tempStr = _Speed.ToString();
		break;
	case "Accelerate": 
		tempStr = _Accelerate.ToString();
		break;
	case "Brake": 
		tempStr = _Brake.ToString();
		break;
	case "Handling": 
		tempStr = _Handling.ToString();
		break;
	case "Grip": 
		tempStr = _Grip.ToString();
		break;
	case "Weight": 
		tempStr = _Weight.ToString();
		break;
}
	return tempStr;		
}

/// <summary>
/// Builds "{Prefab : x} {Available : True} …", ending with a trailing space.
/// </summary>
public	override string ToString () {
	string result = string.Empty;
		result += "{Prefab : " + _Prefab.ToString() + "} ";
		result += "{Available : " + _Available.ToString() + "} ";
		result += "{Default : " + _Default.ToString() + "} ";
		result += "{Price : " + _Price.ToString() + "} ";
		result += "{Speed : " + _Speed.ToString() + "} ";
		result += "{Accelerate : " + _Accelerate.ToString() + "} ";
		result += "{Brake : " + _Brake.ToString() + "} ";
		result += "{Handling : " + _Handling.ToString() + "} ";
		result += "{Grip : " + _Grip.ToString() + "} ";
		result += "{Weight : " + _Weight.ToString() + "} ";
	return result;
}
}

}
