// This file is auto-generated. Do not modify or move this file.

namespace RewiredConsts {
    /// <summary>
    /// Rewired action IDs as int constants, each tagged by Rewired's ActionIdFieldInfo attribute
    /// with a category name and a display name. Values follow no declaration order and skip 7, 8
    /// and 26 to 28, so refer to them by name and never assume they are contiguous or sorted.
    /// </summary>
    public static class Action {
        // Default Actions
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Go back in menu")]
        public const int UI_CANCEL = 4;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Enter menu select menu point")]
        public const int UI_SUBMIT = 5;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Context Action 1")]
        public const int UI_ACTION_1 = 17;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Context Action 2")]
        public const int UI_ACTION_2 = 18;
        /// <summary>
        /// Menu axes are 6 and 9; the four single directions that follow are left 10, right 13, up
        /// 12, down 11.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Menu navigation left")]
        public const int UI_HORIZONTAL = 6;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Menu navigation right")]
        public const int UI_VERTICAL = 9;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_LEFT = 10;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_RIGHT = 13;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_UP = 12;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_DOWN = 11;
        /// <summary>
        /// Primary navigation uses 19 for left and 22 for right, secondary 21 for left and 20 for
        /// right, so left/right IDs are not adjacent pairs.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Primary Navigation Left")]
        public const int UI_NAVI_PRIMARY_LEFT = 19;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Primary Navigation Right")]
        public const int UI_NAVI_PRIMARY_RIGHT = 22;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Navigation Left")]
        public const int UI_NAVI_SECONDARY_LEFT = 21;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Navigation Right")]
        public const int UI_NAVI_SECONDARY_RIGHT = 20;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Make player jump")]
        public const int JUMP = 2;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Makes player faster")]
        public const int BOOST = 15;
        /// <summary>
        /// One axis action covers both accelerating and braking; mouse play uses the separate
        /// button actions 29 and 30.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Player Acceleration Braking")]
        public const int ACCELERATION_AXIS = 3;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Steer (turn left or right, player view)")]
        public const int STEER_RELATIVE_AXIS = 14;
        /// <summary>
        /// Absolute steering reads two axes, 1 vertical and 0 horizontal, with the same display
        /// name, while relative steering uses the single axis 14.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Turns player to specified direction, camera view")]
        public const int STEER_ABSOLUTE_VERTICAL_AXIS = 1;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Turns player to specified direction, camera view")]
        public const int STEER_ABSOLUTE_HORIZONTAL_AXIS = 0;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Mouse Button for acceleration")]
        public const int MOUSE_ACCELERATE = 29;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Mouse Button for braking")]
        public const int MOUSE_BRAKE = 30;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Take a screenshot")]
        public const int SCREENSHOT = 16;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Show debug overlay")]
        public const int DEBUG_OVERLAY_TOGGLE = 23;
        /// <summary>
        /// RESET_PLAYER is 25 and RESET_GAME 24, the reverse of their declaration order.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Reset player to checkpoint")]
        public const int RESET_PLAYER = 25;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Reset game")]
        public const int RESET_GAME = 24;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Pause or resume the run")]
        public const int PAUSE = 31;
        /// <summary>
        /// Popup answers take the consecutive IDs 32, 33 and 34.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Popup: yes")]
        public const int POPUP_YES = 32;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Popup: no")]
        public const int POPUP_NO = 33;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Popup: cancel")]
        public const int POPUP_CANCEL = 34;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Open cross settings")]
        public const int OPEN_CROSS_SETTINGS = 35;
    }

    /// <summary>
    /// Rewired map category IDs; only 0 and 2 have constants here, so there is no name for 1.
    /// </summary>
    public static class Category {
        public const int DEFAULT = 0;
        public const int GAMEPLAY = 2;
    }

    /// <summary>
    /// Layout IDs are scoped to one controller type, so the same number, such as 0 for each
    /// DEFAULT, names a different layout on each type.
    /// </summary>
    public static class Layout {
        public static class CustomController {
            // Default Layouts
            public const int DEFAULT = 0;
        }
        /// <summary>
        /// Steering layouts 6, 8 and 9 share their names with members of GamepadConfigurations (0
        /// to 2) and ControllerSteerMode (0, 5, 6) but match neither set of values, so convert
        /// between them by name.
        /// </summary>
        public static class Joystick {
            // Default Layouts
            public const int DEFAULT = 0;
            public const int STEERINGABSOLUTE = 6;
            public const int STEERINGRELATIVE = 8;
            public const int STEERINGRELATIVEINVERTED = 9;
        }
        /// <summary>
        /// Keyboard layout IDs 0 to 3 are declared out of numeric order, with TEXTINPUT 3 listed
        /// before 1 and 2.
        /// </summary>
        public static class Keyboard {
            // Default Layouts
            public const int DEFAULT = 0;
            public const int TEXTINPUT = 3;
            public const int DEFAULTINVERTED = 1;
            public const int DEFAULTWITHOUTSTEERING = 2;
        }
        public static class Mouse {
            // Default Layouts
            public const int DEFAULT = 0;
        }
    }

    /// <summary>
    /// Rewired player IDs: SYSTEM has its own fixed constant, separate from the four custom players
    /// numbered 0 to 3.
    /// </summary>
    public static class Player {
        // Predefined system player
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int SYSTEM = 9999999;
        // Custom players
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "First Player")]
        public const int PLAYER0 = 0;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Second Player")]
        public const int PLAYER1 = 1;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Third Player")]
        public const int PLAYER2 = 2;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Fourth Player")]
        public const int PLAYER3 = 3;
    }
}
