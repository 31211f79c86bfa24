/*
 * Builds a static parts catalog by reflection from the Google2u row tables, and fills it on first
 * access through Instance. Five tables become five PartLists in call order, and the Statistics
 * rows CUSTOM_MIN and CUSTOM_MAX give the minimum and maximum locomotion parameters. Row fields
 * are read by exact name, so every row class needs public fields such as _Available, _Price and
 * _Speed.
 */
using Pelnevia.Downhill.SaveGame.Parameter;
using System;
using System.Collections.Generic;
using System.Reflection;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Data
{
    public class Database
    {
        private static Database s_instance;
        private LocomotionParameter m_maximumConfiguration;
        private LocomotionParameter m_minimumConfiguration;

        /// <summary>
        /// Kept parallel with m_partTypes: the same index gives a list and its type name.
        /// </summary>
        private List<PartList> m_partLists = new List<PartList>();
        private List<String> m_partTypes = new List<string>();

        /// <summary>
        /// Loads only while s_instance is null, so the tables are read once.
        /// </summary>
        private static void Initialize()
        {
            if (s_instance == null)
            {
                s_instance = new Database();
                s_instance.LoadParts();
            }
        }

        //-------------------------------------------
        // Properties
        //-------------------------------------------
        private static Database Instance { get { Initialize(); return s_instance; } }

        public static PartList PartLists(string type)
        {
            return Instance.TryGetPartList(type);
        }

        public static PartList PartLists(int index)
        {
            return Instance.TryGetPartList(index);
        }

        /// <summary>
        /// Counts loaded tables, not parts. LoadParts adds five.
        /// </summary>
        public static int PartTypeCount
        {
            get { return Instance.m_partLists.Count; }
        }

        /// <summary>
        /// Returns the internal list itself; its order matches the indexes used by PartLists(int).
        /// </summary>
        public static List<String> PartTypes
        {
            get { return Instance.m_partTypes; }
        }

        public static LocomotionParameter MaxiumConfiguration
        {
            get { return Instance.m_maximumConfiguration; }
        }

        public static LocomotionParameter MinimumConfiguration
        {
            get { return Instance.m_minimumConfiguration; }
        }


        //-------------------------------------------
        // Methods
        //-------------------------------------------

        //---------------
        // Private Methods
        //---------------
        private PartList TryGetPartList(int index)
        {
            // Any failure is rethrown as IndexOutOfRangeException. For example, index 5 fails when
            // there are five lists.
            try
            {
                return m_partLists[index];
            }
            catch
            {
                throw new IndexOutOfRangeException("Index '" + index + "' is not valid for getting a PartList from DB");
            }
        }

        private PartList TryGetPartList(string type)
        {
            try
            {
                // An unknown type gives IndexOf -1, the indexer then throws, and the catch turns
                // that into an ArgumentException naming the type.
                int id = m_partTypes.IndexOf(type);
                return m_partLists[id];
            }
            catch
            {
                throw new ArgumentException("No part list with name '" + type + "' in DB");
            }
        }

        private void LoadParts()
        {
            // Call order fixes the indexes: the first table is index 0 and the last is index 4.
            LoadPartList(Google2u.Frame.Instance.Rows);
            LoadPartList(Google2u.Wheels.Instance.Rows);
            LoadPartList(Google2u.Brakes.Instance.Rows);
            LoadPartList(Google2u.Gear.Instance.Rows);
            LoadPartList(Google2u.Suspension.Instance.Rows);

            // Runs after the lists are loaded and stores the minimum and maximum configurations.
            CalculateMinMaxConfiguration();
        }

        private void LoadPartList<T>(List<T> list)
        {
            // The list name is the row type name with "Row" removed; for example, a type named
            // FooRow gives "Foo". The capacity is an upper bound, because unavailable rows are
            // skipped.
            PartList partList = new PartList(typeof(T).Name.Replace("Row", string.Empty), list.Count);

            for (int i = 0; i < list.Count; ++i)
            {
                T row = list[i];
                // Skipped rows still advance i, so GetID always receives the row's position in the
                // full table.
                if (!GetValue<bool>("_Available", row)) { continue; }

                Part part = new Part();
                part.name = GetID(row, i);
                part.isDefault = GetValue<bool>("_Default", row);
                part.prefabName = GetValue<string>("_Prefab", row);
                part.price = GetValue<int>("_Price", row);
                part.locomotionParameter = GetLocomotionParameter(row);

                partList.Add(part);
            }
            Pelnevia.Framework.Console.LogDebug(ConsoleCategory.DATABASE, "Loaded {0} parts in {1} DB", partList.Count, typeof(T).Name.Replace("Row", string.Empty));

            // The name and the list are appended together to keep both lists aligned.
            m_partTypes.Add(partList.Name);
            m_partLists.Add(partList);
        }

        //---------------
        // Calculation
        //---------------

        private void CalculateMinMaxConfiguration()
        {
            m_maximumConfiguration = GetLocomotionParameter(Google2u.Statistics.Instance.GetRow("CUSTOM_MAX"));
            m_minimumConfiguration = GetLocomotionParameter(Google2u.Statistics.Instance.GetRow("CUSTOM_MIN"));
        }

        //---------------
        // Loading
        //---------------
        private LocomotionParameter GetLocomotionParameter<T>(T item)
        {
            // Access list of feature values
            return new LocomotionParameter(
                                        GetValue<float>("_Speed", item),
                                        GetValue<float>("_Accelerate", item),
                                        GetValue<float>("_Brake", item),
                                        GetValue<float>("_Handling", item),
                                        GetValue<float>("_Grip", item),
                                        GetValue<float>("_Weight", item)
                                     );
        }

        /// <summary>
        /// Reads a public instance field by exact name. A missing field throws
        /// NullReferenceException, and a type mismatch throws InvalidCastException.
        /// </summary>
        private T GetValue<T>(string name, object target)
        {
            return (T)target.GetType().GetField(name).GetValue(target);
        }

        private string GetID(object target, int index)
        {
            string name = target.GetType().FullName;
            // Drops the last three characters and names the nested type rowIds; for example,
            // "X.FooRow" becomes "X.Foo+rowIds".
            string rowIdsTypeName = name.Remove(name.Length - 3) + "+rowIds";
            Type rowIdsType = Type.GetType(rowIdsTypeName);

            FieldInfo[] fields =
                rowIdsType.GetFields(BindingFlags.Static | BindingFlags.Public);

            // The field at the row's index supplies the ID, so the rowIds fields must follow the
            // same order as the rows. "Row" is removed from the field name.
            return fields[index].Name.Replace("Row", string.Empty);
        }
    }
}
