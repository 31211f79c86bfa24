/*
 * Stores BaseParameter objects as tab-separated name=value text in encrypted player prefs.
 * Params2String uses reflection on the runtime type's own non-public instance fields.
 * CreateParameter does the reverse: it builds a new T, matches each stored entry to a field by
 * name and parses the value by field type, then calls Initialize and CheckCompatibility. Because
 * only declared fields are read, fields inherited from base classes are neither written nor
 * restored. A conversion error is logged for its field and does not stop the others.
 */
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Framework;
using Pelnevia.Framework.Extensions;
using Pelnevia.Framework.Helper;
using Pelnevia.Framework.ToolView.InfoWindowEditor;
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.SaveGame
{
    public abstract class BaseSave
    {
        protected void SaveData(string key, string data)
        {
            EncryptedPlayerPrefs.SetString(key, data);
        }

        protected string LoadData(string key)
        {
            // A key with no saved value gives an empty string, which CreateParameter turns into
            // null.
            return EncryptedPlayerPrefs.GetString(key, string.Empty);
        }

        protected T CreateParameter<T>(string data) where T :BaseParameter, new()
        {
            // An empty or missing save gives null rather than a default object, so callers must
            // create the defaults themselves.
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            // String2Params already calls Initialize when it ends, so CheckCompatibility sees
            // fully restored and initialized fields.
            BaseParameter _param = new T();
            String2Params(data, ref _param);
            _param.CheckCompatibility();
           
            return _param as T;
        }


        private void String2Params(string data, ref BaseParameter parameter)
        {
            // Empty entries are removed, so the trailing tab written after the last field adds no
            // empty part.
            string[] _parts = data.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
            FieldInfo[] _fields = parameter.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

            // Every stored part is checked against every field. If a name appears twice, the later
            // part overwrites the earlier value.
            for (int _ifield = 0; _ifield < _fields.Length; _ifield++)
            {
                for (int _ipart = 0; _ipart < _parts.Length; _ipart++)
                {
                    int _separatorIndex = _parts[_ipart].IndexOf('=');
                    int _fieldNameLength = _fields[_ifield].Name.Length;
                    // This skips parts whose '=' comes too early to follow this field's name,
                    // including parts with no '=' at all (index -1). For example, "fm=3" tested
                    // against field "gndr" has index 2, which is less than 4, so it is skipped.
                    if (_separatorIndex < _fieldNameLength)
                    {
                        continue;
                    }

                    string _fieldname = _parts[_ipart].Substring(0, _separatorIndex);
                    if (_fieldname.Equals(_fields[_ifield].Name))
                    {
                        // The separator sits exactly at the name length here, so the value is
                        // everything after the first '=' and may itself contain '='.
                        string _value = _parts[_ipart].Substring(_fields[_ifield].Name.Length + 1);
                        Type _fieldtype = _fields[_ifield].FieldType;

                        try
                        {
                            switch (_fieldtype.Name)
                            {
                                case "String":
                                case "string":
                                    {
                                        _fields[_ifield].SetValue(parameter, _value);
                                    }
                                    break;
                                case "Int32":
                                case "int":
                                    {
                                        // Ints, floats and bools are parsed with the current
                                        // culture, which matches the plain ToString used when
                                        // saving. Color and Vector3 use the invariant culture on
                                        // both sides.
                                        _fields[_ifield].SetValue(parameter, int.Parse(_value));
                                    }
                                    break;
                                case "Single":
                                case "float":
                                    {
                                        _fields[_ifield].SetValue(parameter, float.Parse(_value));
                                    }
                                    break;
                                case "Boolean":
                                case "bool":
                                    {
                                        _fields[_ifield].SetValue(parameter, bool.Parse(_value));
                                    }
                                    break;
                                case "Char":
                                case "char":
                                    {
                                        _fields[_ifield].SetValue(parameter, char.Parse(_value));
                                    }
                                    break;
                                case "Color":
                                    {
                                        string[] _components = _value.Split(',');
                                        // Exactly four comma-separated components are expected, in
                                        // r,g,b,a order as Params2String writes them.
                                        Color _color = new Color(float.Parse(_components[0], CultureInfo.InvariantCulture), float.Parse(_components[1], CultureInfo.InvariantCulture), float.Parse(_components[2], CultureInfo.InvariantCulture), float.Parse(_components[3], CultureInfo.InvariantCulture));
                                        _fields[_ifield].SetValue(parameter, _color);
                                    }
                                    break;
                                case "Vector3":
                                    {
                                        string[] _components = _value.Split(',');
                                        Vector3 _vector = new Vector3(float.Parse(_components[0], CultureInfo.InvariantCulture), float.Parse(_components[1], CultureInfo.InvariantCulture), float.Parse(_components[2], CultureInfo.InvariantCulture));
                                        _fields[_ifield].SetValue(parameter, _vector);
                                    }
                                    break;
                                case "StringParameterList":
                                    {
                                        // The list is rebuilt from the space-separated text that
                                        // StringParameterList.ToString produces.
                                        _fields[_ifield].SetValue(parameter, new StringParameterList(_value));
                                    }
                                    break;
                                default:
                                    // A field of an unsupported type keeps whatever value the
                                    // constructor gave it.
                                    Console.LogError(ConsoleCategory.SaveLoadSystem, "Unable to recreate type {0} from string. Add explicit conversion!", _fieldtype.Name);
                                    break;
                            }
                        }
                        catch (Exception _ex)
                        {
                            // If parsing fails, the field keeps its constructor value and the
                            // remaining parts and fields are still processed.
                            Console.LogException(ConsoleCategory.SaveLoadSystem, new Exception("Error converting data while loading parameter: " + _fields[_ifield] + "(" + _fieldtype.Name + "): " + _value, _ex));
                        }

                    }
                }
                Console.LogDebug(ConsoleCategory.SaveLoadSystem, "Reading parameter: {0}", _fields[_ifield].Name);
            }
            parameter.Initialize();
        }

        protected string Params2String(BaseParameter parameter)
        {
            StringBuilder _stringBuilder = StringConcatenator.GetStringBuilder();

            FieldInfo[] _fields = parameter.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            for (int _ifield = 0; _ifield < _fields.Length; _ifield++)
            {
                Type _fieldType = _fields[_ifield].FieldType;
                string _result = string.Empty;
                try
                {
                    switch (_fieldType.Name)
                    {
                        case "Color":
                            {
                                Color _parameter = (Color)_fields[_ifield].GetValue(parameter);
                                // Each channel is written with three decimals in the invariant
                                // culture, so skin color (1, 0.875, 0.75, 1) becomes
                                // "1.000,0.875,0.750,1.000".
                                _result = _parameter.r.ToString("0.000", CultureInfo.InvariantCulture) + "," + _parameter.g.ToString("0.000", CultureInfo.InvariantCulture) + "," + _parameter.b.ToString("0.000", CultureInfo.InvariantCulture) + "," + _parameter.a.ToString("0.000", CultureInfo.InvariantCulture);
                            }
                            break;
                        case "Vector3":
                            {
                                Vector3 _parameter = (Vector3)_fields[_ifield].GetValue(parameter);
                                _result = _parameter.x.ToString(CultureInfo.InvariantCulture) + "," + _parameter.y.ToString(CultureInfo.InvariantCulture) + "," + _parameter.z.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        default:
                            // A null field makes ToString throw. The catch below logs it and an
                            // empty value is written, so a null string name is saved as "nm=" and
                            // loads back as "".
                            _result = _fields[_ifield].GetValue(parameter).ToString();
                            break;
                    }
                }
                catch (Exception _ex)
                {
                    Console.LogException(ConsoleCategory.SaveLoadSystem, new Exception("Failed to convert parameter to string (Type: "+_fieldType.Name+", Field: "+ _fields[_ifield].Name, _ex));
                }
                // The entry is appended even after a failed conversion, with an empty value.
                _stringBuilder.Append(_fields[_ifield].Name).Append("=").Append(_result).Append("\t");
            }

            return StringConcatenator.GetResultAndReleaseStringBuilder();
        }

        /// <summary>
        /// This builds one entry in the same name=value-plus-tab form that Params2String writes.
        /// </summary>
        private string EncodeParameter(string shortID, string value)
        {
            return shortID + "=" + value + "\t";
        }

        private void DecodeParameter(string input, out string shortID, out string value)
        {
            string[] _parts = input.Split('=');
            if (_parts.Length != 2)
            {
                Console.LogError("Error parsing part string: {0}", input);
            }

            shortID = _parts[0];
            value = _parts[1];
        }
    }
}
