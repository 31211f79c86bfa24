/*
 * Holds the driver's saved data in short private fields. BaseSave writes these fields' names as
 * storage keys, and the properties flag the object dirty on change.
 */
using Pelnevia.Framework;
using System;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.SaveGame.Parameter
{

    public class DriverParameter : BaseParameter
    {
        /// <summary>
        /// These field names are the stored keys. A renamed field no longer matches earlier saves
        /// and keeps its default on load.
        /// </summary>
        int gndr; // gender
        string nm; // name
        UnityEngine.Color sC; // skin color
        int fm; // fame
        int hp; // hitpoints

        #region Constructors
        public DriverParameter()
        {
        }

        /// <summary>
        /// Defaults are applied whatever the argument is. Every property set here except gender
        /// also flags the object dirty.
        /// </summary>
        public DriverParameter(bool applyDefaultSettings)
        {
            fame = 0;
            gender = Gender.Male;
            hitpoints = 1;
            name = "Anonymous Driver";
            skinColor = new UnityEngine.Color(1, 0.875f, 0.75f, 1);
        }
        #endregion

        #region properties
        /// <summary>
        /// Gender is stored as an int, and setting it does not flag the object dirty, unlike the
        /// other properties.
        /// </summary>
        public Gender gender
        {
            get { return (Gender)gndr; }
            set { gndr = (int)value; }
        }

        public string name
        {
            get { return nm; }
            set { nm = value; FlagAsDirty(); }
        }

        public UnityEngine.Color skinColor
        {
            get { return sC; }
            set { sC = value; FlagAsDirty(); }
        }

        public int fame
        {
            get { return fm; }
            set { fm = value; FlagAsDirty(); }
        }

        public int hitpoints
        {
            get { return hp; }
            set { hp = value; FlagAsDirty(); }
        }
        #endregion

        public override void Initialize()
        {
        }

        protected override void CheckCompatibility(int prevMain, int prevSub)
        {
            Console.LogWarning(ConsoleCategory.SaveLoadSystem, "DriverParameter: CheckCompatibility() not implemented");
        }
    }
}
