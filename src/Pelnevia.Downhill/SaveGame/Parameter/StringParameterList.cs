/*
 * A string list that BaseSave saves and restores as space-separated text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.SaveGame.Parameter
{
    public class StringParameterList : List<string>
    {
        public StringParameterList() : base()
        {
        }

        public StringParameterList(string valuesSeperatedBySpace): base()
        {
            // Repeated or trailing spaces produce no entries, so items cannot contain spaces.
            // Empty strings are written as bare spaces and are dropped on reading.
            string[] _values = valuesSeperatedBySpace.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int _icomponent = 0; _icomponent < _values.Length; _icomponent++)
            {
                Add(_values[_icomponent]);
            }
        }

        public override string ToString()
        {
            string _value = string.Empty;
            for (int _icomponent = 0; _icomponent < Count; _icomponent++)
            {
                // Each item is followed by one space, so ["a","b"] becomes "a b ".
                _value += this[_icomponent] + ' ';
            }
            return _value;
        }
    }
}
