using Pelnevia.Downhill.Input.Devices;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.Input.InputResponses;
using Pelnevia.Framework;
using Pelnevia.Framework.GamePlatform.Devices;
using Pelnevia.Framework.Helper;
using Pelnevia.Framework.Input;
using System;
using UnityEngine;
using Pelnevia.Framework.ScreenManagement;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.SaveGame.Parameter
{
    /// <summary>
    /// Field names are the save keys and enums are stored as ints. Renaming a field or changing its
    /// type stops existing saves from restoring it.
    /// </summary>
    public class SettingsParameter : BaseParameter
    {
        int inMode; // input input_Mode
        int inUIMode; // ui input_Mode
        int inAdaptGP; // input_adaptiveGamepad
        int inAdaptKB; // input_adaptiveKeyboard
        int inAdaptMO; // input_adaptiveMouse
        bool inHaptic;
        int inJoySM; // input_joystick steer mode
        Vector3 pos;
        int lang;
        int qLevel;
        int postFX;
        int mainVn; // version number
        int subVn;

        #region Constructors
        /// <summary>
        /// Required by CreateParameter's new() constraint. All fields start at 0 or false until
        /// saved values overwrite them.
        /// </summary>
        public SettingsParameter()
        {
        }

        /// <summary>
        /// Passing false gives the same all-zero state as the parameterless constructor.
        /// </summary>
        public SettingsParameter(bool applyDefaultValues)
        {
            if (applyDefaultValues)
            {
                SetDefaultInput();
                inUIMode = (int)Input.InputMethod_Touch.UIControlMode.Constant;
                inHaptic = true;
                inJoySM = 0; // input_joystick steer mode
                inAdaptGP = 0;
                inAdaptMO = 0;
                inAdaptKB = 0;
                pos = Pelnevia.Framework.Constants.Vector3Constant.zero;
                lang = 0;
                qLevel = QualityManager.defaultLevel;
                postFX = 1;
                // Defaults carry version 0.0 until UpdateVersionToCurrent stamps them.
                mainVn = 0;
                subVn = 0;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// input input_Mode
        /// </summary>
        public InputManager.InputType input_Mode
        {
            get { return (InputManager.InputType)inMode; }
            // Every setter writes through SaveManager.Settings.Save() at once, so assigning
            // several properties saves several times.
            set
            {
                inMode = (int)value;
                FlagAsDirty();
                Save();
            }
        }

        /// <summary>
        /// ui input_Mode
        /// </summary>
        public InputMethod_Touch.UIControlMode inputUI_Mode
        {
            get { return (InputMethod_Touch.UIControlMode)inUIMode; }
            set
            {
                inUIMode = (int)value;
                FlagAsDirty();
                Save();
            }
        }

        public GamepadConfigurations input_adaptiveGamepad
        {
            get { return (GamepadConfigurations)inAdaptGP; }
            set
            {
                inAdaptGP = (int)value;
                FlagAsDirty();
                Save();
            }
        }
        public KeyboardConfigurations input_adaptiveKeyboard
        {
            get { return (KeyboardConfigurations)inAdaptKB; }
            set
            {
                inAdaptKB = (int)value;
                FlagAsDirty();
                Save();
            }
        }
        public MouseConfigurations input_adaptiveMouse
        {
            get { return (MouseConfigurations)inAdaptMO; }
            set
            {
                inAdaptMO = (int)value;
                FlagAsDirty();
                Save();
            }
        }

        public bool input_haptic
        {
            get { return inHaptic; }
            set
            { inHaptic = value; FlagAsDirty(); Save(); }
        }

        /// <summary>
        /// input input_joystick steer mode
        /// </summary>
        public ControllerSteerMode input_joystick_steerMode
        {
            get { return (ControllerSteerMode)inJoySM; }
            set
            {
                inJoySM = (int)value;
                FlagAsDirty();
                Save();
            }
        }

        public Vector3 position
        {
            get { return pos; }
            set
            {
                pos = value;
                FlagAsDirty();
                Save();
            }
        }

        public int language
        {
            get { return lang; }
            set
            {
                lang = value;
                FlagAsDirty();
                Save();
            }
        }

        public int qualityLevel
        {
            get { return qLevel; }
            set
            {
                qLevel = value;
                FlagAsDirty();
                Save();
            }
        }

        public int postFXLevel
        {
            get { return postFX; }
            set
            {
                postFX = value;
                FlagAsDirty();
                Save();
            }
        }

        /// <summary>
        /// Set only by loading or by UpdateVersionToCurrent.
        /// </summary>
        public int mainVersion
        {
            get { return mainVn; }
        }

        public int subVersion
        {
            get { return subVn; }
        }
        #endregion

        private void SetDefaultInput()
        {
            inMode = (int)InputManager.InputType.TouchOrMouse;
        }

        /// <summary>
        /// Called after all fields are restored, so CheckVersionUpgrade receives the stored version
        /// numbers.
        /// </summary>
        public override void Initialize()
        {
            SaveManager.CheckVersionUpgrade(mainVn, subVn);
        }

        /// <summary>
        /// Updates the version tag of this parameter to the current app version.
        /// </summary>
        public void UpdateVersionToCurrent()
        {
            mainVn = Pelnevia.Framework.Version.MajorRelease;
            subVn = Pelnevia.Framework.Version.PatchLevel;
            Save();
        }

        private void Save()
        {
            SaveManager.Settings.Save();
        }

        protected override void CheckCompatibility(int prevMain, int prevSub)
        {
            System.Text.StringBuilder _sb = StringConcatenator.GetStringBuilder();
            _sb.Append("Upgrading user settings:\n");
            // Applies to settings saved before 0.5, where inMode held the touch UI mode.
            if (prevMain == 0 && prevSub < 5)
            {
                _sb.Append("Input mode parameter meaning has changed -> inMode is now platform dependent inputMode, not touch specific.");
                // The old value has to be copied before SetDefaultInput overwrites inMode.
                inUIMode = inMode;
                SetDefaultInput();
            }
            // The header line is logged even when no upgrade step applied.
            Console.LogDebug(StringConcatenator.GetResultAndReleaseStringBuilder(), ConsoleCategory.SaveLoadSystem);
        }
    }
}
