/*
 * Holds the saved state of one track: only an unlocked flag, stored in field nlck, whose name is
 * its storage key.
 */
using System;
using Pelnevia.Framework;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.SaveGame.Parameter
{
    public class TrackParameter : BaseParameter
    {
        const float DEFAULT_UNSET_TIME = 99999;
        bool nlck; // track is unlocked.

        public TrackParameter()
        {
        }

        /// <summary>
        /// Passing true sets unlocked to false and flags the object dirty. Passing false leaves the
        /// same default value unflagged.
        /// </summary>
        public TrackParameter(bool applyDefaultValues)
        {
            if (applyDefaultValues)
            {
                unlocked = false;
            }
        }

        public bool unlocked
        {
            get { return nlck; }
            set { nlck = value; FlagAsDirty(); }
        }

        public override void Initialize()
        {
        }

        protected override void CheckCompatibility(int prevMain, int prevSub)
        {
            Console.LogWarning(ConsoleCategory.SaveLoadSystem, "TrackParameter: CheckCompatibility() not implemented");
        }
    }
}
