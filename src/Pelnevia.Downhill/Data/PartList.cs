/*
 * A named, ordered list of parts with lookups by index and by name. GetByName and ValidatePart
 * throw ArgumentException when no part has the name, while GetIndex returns -1.
 */
using System;
using System.Collections.Generic;

namespace Pelnevia.Downhill.Data
{
    public class PartList
    {
        private List<Part> m_parts;

        public PartList()
        {
            Name = "default";
            m_parts = new List<Part>();
        }

        public PartList(string name, int capacity)
        {
            Name = name;
            m_parts = new List<Part>(capacity);
        }

        public string Name { get; private set; }

        public int Count
        {
            get { return m_parts.Count; }
        }

        public void Add(Part part)
        {
            m_parts.Add(part);
        }

        public Part GetByIndex(int index)
        {
            return m_parts[index];
        }

        public int GetIndex(String name)
        {
            return m_parts.FindIndex(part => part.name == name);
        }

        /// <summary>
        /// Returns nothing and only throws. A null or empty name is always accepted.
        /// </summary>
        public void ValidatePart(string name)
        {//empty parts are valid as base vehicle usually doesn't have any special parts for wheels etc.
            if (!String.IsNullOrEmpty(name))
            {
                GetPartByName(name);
            }
        }

        public Part GetByName(string name)
        {
            return GetPartByName(name);
        }

        private Part GetPartByName(string name)
        {
            // With duplicate names, the first match wins.
            Part part = m_parts.Find(p => p.name == name);

            if (part == null) throw new ArgumentException("No part with name \"" + name + "\" found in " + Name + "-PartList");

            return part;
        }

        public Part GetDefault
        {
            // Returns the first part marked default, or null if none is.
            get { return m_parts.Find(part => part.isDefault); }
        }
    }
}
