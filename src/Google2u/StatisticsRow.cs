/*
 * A row of six stat floats, parsed from text in the constructor and read back as text by position,
 * by column name, or all at once through ToString. Length and the indexer expose positions 0 to 5.
 */
namespace Google2u {
using System;
using UnityEngine;
using System.Globalization;  
[Serializable]
public class StatisticsRow : IGoogle2uRow {
public float _Speed;
public float _Accelerate;
public float _Brake;
public float _Handling;
public float _Grip;
public float _Weight;

/// <summary>
/// Each value is parsed with the invariant culture, so "2.4" becomes 2.4f whatever the locale. Text
/// that fails to parse leaves that field at 0 and logs an error, and the constructor goes on to the
/// next value.
/// </summary>
public StatisticsRow ( string __GOOGLEFU_ID, string __Speed, string __Accelerate, string __Brake, string __Handling, string __Grip, string __Weight ) { 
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
/// Matches the six cases of GetStringDataByIndex.
/// </summary>
public	int Length {
	 get { return 6; }
}
public string this[int i] {
	get { return GetStringDataByIndex(i); }
}
/// <summary>
/// Index 0 is speed through index 5 weight, in the constructor's order. Any other index returns an
/// empty string.
/// </summary>
public  string GetStringDataByIndex(int index) {
	string tempStr = string.Empty;
	switch (index) {
	case 0:
		tempStr = _Speed.ToString();
		break;
	case 1:
		tempStr = _Accelerate.ToString();
		break;
	case 2:
		tempStr = _Brake.ToString();
		break;
	case 3:
		tempStr = _Handling.ToString();
		break;
	case 4:
		tempStr = _Grip.ToString();
		break;
	case 5:
		tempStr = _Weight.ToString();
		break;
	}
	return tempStr;
}
/// <summary>
/// Column names match case-sensitively and without the leading underscore. An unknown name returns
/// an empty string.
/// </summary>
public string GetStringData(string colID) {
	string tempStr = string.Empty;
	switch (colID) {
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
/// Produces "{Speed : 2.4} {Accelerate : 1.3} ..." with a trailing space. The numbers are formatted
/// in the current culture, not the invariant culture used for parsing.
/// </summary>
public	override string ToString () {
	string result = string.Empty;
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
