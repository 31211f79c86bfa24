/*
 * Provides each saved parameter set with a dirty flag and a version hook. FlagAsDirty sets the
 * flag and runs the subclass recalculation hook, and ClearDirtyFlag resets it. CheckCompatibility
 * passes the previous version to the subclass only when SaveManager reports an upgrade.
 */
using Pelnevia.Framework.Helper;
using UnityEngine;

namespace Pelnevia.Downhill.SaveGame.Parameter
{
    public abstract class BaseParameter
    {
        public bool isDirty { get; private set; }
        public abstract void Initialize();
        protected abstract void CheckCompatibility(int prevMain, int prevSub);
        protected BaseParameter()
        {
        }
        protected virtual void UpdateParameterInternal()
        {
        }

        public void CheckCompatibility()
        {
            int _prevMain, _prevSub;
            if (SaveManager.IsVersionUpgrade(out _prevMain, out _prevSub))
            {
                CheckCompatibility(_prevMain, _prevSub);
            }
        }

        public void ClearDirtyFlag()
        {
            isDirty = false;
        }

        protected void FlagAsDirty()
        {
            isDirty = true;
            // The recalculation runs on every change, after the flag is set.
            UpdateParameterInternal();
        }
    }
}
