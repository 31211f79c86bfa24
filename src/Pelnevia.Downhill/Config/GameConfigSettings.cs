using System;
using UnityEngine;

namespace Pelnevia.Downhill.Config
{
	/// <summary>
	/// Global game configuration values.
	/// Selected by <see cref="GameConfig"/>.
	/// </summary>
	[CreateAssetMenu(fileName = "newGameConfiguration", menuName = "Pelnevia Industries/Game Configuration", order = 72)]
	public class GameConfigSettings : ScriptableObject
	{

		/// <summary>
		/// Code reads these values through GameConfig.ActiveConfig, so only the asset that the
		/// selector references takes effect.
		/// </summary>
		[Header("IMPORTANT: Apply changes manually by hitting [Update] in Resources/GameConfig")]
		[Space]

		[Header("Full Menu / Single Route")]
		public bool singleRouteMode = false;
		public Route singleRoute;

		//-------------------------------------------
		// User
		//-------------------------------------------
		[Header("User / Showcase Options ")]
		public bool idleTimeout = false;             // Turn on back to menu after idle
		public bool cheatsEnabled = false;           // Switches on/off debugging cheats like skipping and reloading of track

		[Tooltip("Show FPS, Arrow, Hide UI etc")]
		public bool uiConfigShortkeysEnabled = false;
		[Tooltip("Logo overlay during gameplay")]
		public bool gameLogoOverlay = false;         // Logo overlay during gameplay
		[Tooltip("Text overlay during gameplay: e.g. \"Gamescom Demo Version\"")]
		public bool permanentDescriptionOverlay = false; // Text overlay during gameplay: e.g. "Gamescom Demo Version"

		//-------------------------------------------
		// Analytics Services
		//-------------------------------------------
		[Header("Analytics")]
		public bool unityAnalyticsEnabled = false;   // Enables Unity Analytics
		public bool googleAnalyticsEnabled = false;  // Enables GoogleAnalytics framework

		//-------------------------------------------
		// Social Media API
		//-------------------------------------------
		[Header("Social")]
		public bool socialAPIPelnevia = false;        // Social Media API enable/disable 
		public bool socialAPISteam = false;          // Steam API enable/disable 

		//-------------------------------------------
		// Debug / Capture Settings
		//-------------------------------------------
		[Header("Debug / Capture Settings")]
		public bool cinematicCaptureCameras = false; // Use cameras with long focallength pointing at player entering scene
		[Tooltip("Enable FeedbackUI feature")]
		public bool feedbackUI = true;               // Activate feedback button providing feedback form
		[Tooltip("Query and Show information about possible updates.")]
		public bool updateNotification = true;

		public bool showQuitToMenuInMenu = true;     // Show 'Quit to menu' button in menu
		public bool showQuitGameInMenu = true;       // Show 'Quit to desktop' button in menu

		[Header("Control Configuration Options")]
		public bool showGamepadConfig = true;
		public bool showKeyboardMouseConfig = true;

		/// <summary>
		/// A Header groups every following field until the next Header, so socialAPILocal and
		/// socialGameID appear under Control Configuration Options.
		/// </summary>
		public bool socialAPILocal = true;           // Social Media Local enable/disable
		/// <summary>
		/// Field defaults apply only to newly created assets. Existing assets keep their serialized
		/// value.
		/// </summary>
		public string socialGameID = "lmd_alpha";

		[Header("Content Configuration")]
		public bool useBlood = true;
		/// <summary>
		/// There is no Range attribute, so the Inspector accepts zero or negative values here.
		/// </summary>
		public int maxPlayer = 1;
		public bool useGeometryInstancing = true;
		/// <summary>
		/// The field stays serialized while hidden. An existing asset keeps whatever value it
		/// already stored.
		/// </summary>
		[HideInInspector]
		public bool usePostProcessingStackV2 = true;
	}
}
