/*
 * Holds a fixed table of user-interface strings and serves it through one shared instance; each
 * row has an identifier and an English and a German text. The private constructor fills Rows in
 * exactly the order of the rowIds members. Every lookup turns a rowIds value, or a name parsed
 * into one, into its integer position in that list. rowNames lists the same identifiers as strings
 * in the same order, so the enum, the name array and the constructor's Add calls must stay aligned
 * when a row is added, removed or moved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	/// <summary>
	/// Implements IGoogle2uDB, so code holding only the interface gets rows as IGoogle2uRow through
	/// GetGenRow, while GetRow returns the concrete LocalizationTableRow.
	/// </summary>
	public sealed class LocalizationTable : IGoogle2uDB {
/// <summary>
/// Each member's implicit integer value is its index into Rows: OK is 0, CANCEL is 1, and
/// SP_FULL_AIR, the last of the 62 members, is 61. Inserting a name here shifts every later index.
/// </summary>
public enum rowIds {
	OK,
	CANCEL,
	BACK,
	YES,
	NO,
	PAUSE,
	MENU_LVL,
	MENU_LVL_HEADING,
	MENU_RESTART,
	MENU_BIKE_CONF,
	MENU_BIKE_CONF_HEADING,
	MENU_INPUT,
	MENU_INPUT_HEADING,
	MENU_DEV,
	MENU_DEV_HEADING,
	MENU_DEV_RESET_HS,
	MENU_DEV_TOGGLE_VIEW,
	MENU_QUIT,
	DIALOG_RESTART,
	DIALOG_RESTART_CONFIRM,
	DIALOG_QUIT,
	DIALOG_QUIT_CONFIRM,
	POPUP_RESTART,
	POPUP_CONTINUE,
	OVERLAY_TIME,
	SPEED,
	ACCELERATION,
	GRIP,
	HANDLING,
	BRAKE,
	WEIGHT,
	FRAME,
	SUSPENSION,
	WHEELS,
	BRAKES,
	GEAR,
	FR_OLDSCHOOL,
	FR_TOURING,
	FR_RACE,
	FR_CROSS,
	FR_MTB,
	WH_STREET,
	WH_RACING,
	WH_OFFROAD,
	WH_SPIKES,
	BR_CANTILEVER,
	BR_VBRAKE,
	BR_DISC,
	BR_DISC_HYDRAULIC,
	GR_SINGLE_SLOW,
	GR_SINGLE_FAST,
	GR_HUB3,
	GR_HUB7,
	GR_HUB14,
	GR_DERAILLEUR_SLOW,
	GR_DERAILLEUR_MEDIUM,
	GR_DERAILLEUR_FAST,
	SP_HARD,
	SP_FNT_SPRING,
	SP_FNT_AIR,
	SP_FULL_SPRING,
	SP_FULL_AIR,
}

/// <summary>
/// Mirrors rowIds name for name and position for position, so rowNames[(int)id] equals
/// id.ToString() for each member.
/// </summary>
public string[] rowNames = {
	"OK",
	"CANCEL",
	"BACK",
	"YES",
	"NO",
	"PAUSE",
	"MENU_LVL",
	"MENU_LVL_HEADING",
	"MENU_RESTART",
	"MENU_BIKE_CONF",
	"MENU_BIKE_CONF_HEADING",
	"MENU_INPUT",
	"MENU_INPUT_HEADING",
	"MENU_DEV",
	"MENU_DEV_HEADING",
	"MENU_DEV_RESET_HS",
	"MENU_DEV_TOGGLE_VIEW",
	"MENU_QUIT",
	"DIALOG_RESTART",
	"DIALOG_RESTART_CONFIRM",
	"DIALOG_QUIT",
	"DIALOG_QUIT_CONFIRM",
	"POPUP_RESTART",
	"POPUP_CONTINUE",
	"OVERLAY_TIME",
	"SPEED",
	"ACCELERATION",
	"GRIP",
	"HANDLING",
	"BRAKE",
	"WEIGHT",
	"FRAME",
	"SUSPENSION",
	"WHEELS",
	"BRAKES",
	"GEAR",
	"FR_OLDSCHOOL",
	"FR_TOURING",
	"FR_RACE",
	"FR_CROSS",
	"FR_MTB",
	"WH_STREET",
	"WH_RACING",
	"WH_OFFROAD",
	"WH_SPIKES",
	"BR_CANTILEVER",
	"BR_VBRAKE",
	"BR_DISC",
	"BR_DISC_HYDRAULIC",
	"GR_SINGLE_SLOW",
	"GR_SINGLE_FAST",
	"GR_HUB3",
	"GR_HUB7",
	"GR_HUB14",
	"GR_DERAILLEUR_SLOW",
	"GR_DERAILLEUR_MEDIUM",
	"GR_DERAILLEUR_FAST",
	"SP_HARD",
	"SP_FNT_SPRING",
	"SP_FNT_AIR",
	"SP_FULL_SPRING",
	"SP_FULL_AIR",

};


/// <summary>
/// Filled once by the constructor; lookups index it directly, so its order must match rowIds. Any
/// insertion or removal through this public list shifts the rows that later lookups return.
/// </summary>
public List<LocalizationTableRow> Rows = new List<LocalizationTableRow>();

		/// <summary>
		/// Private so the only instance is the one built by NestedLocalizationTable. Each row gets
		/// its identifier, an empty second field, then the English and German text; the Add order
		/// is what makes Rows[(int)rowIds.X] land on the row named X.
		/// </summary>
		private LocalizationTable() {
			Rows.Add( new LocalizationTableRow( "OK", string.Empty, "OK", "OK" ) );
			Rows.Add( new LocalizationTableRow( "CANCEL", string.Empty, "Cancel", "Abbrechen" ) );
			Rows.Add( new LocalizationTableRow( "BACK", string.Empty, "Back", "Zurück" ) );
			Rows.Add( new LocalizationTableRow( "YES", string.Empty, "Yes", "Ja" ) );
			Rows.Add( new LocalizationTableRow( "NO", string.Empty, "No", "Nein" ) );
			Rows.Add( new LocalizationTableRow( "PAUSE", string.Empty, "Pause", "Pause" ) );
			Rows.Add( new LocalizationTableRow( "MENU_LVL", string.Empty, "Level Selection", "Level Auswahl" ) );
			Rows.Add( new LocalizationTableRow( "MENU_LVL_HEADING", string.Empty, "Level Selection", "Level Auswahl" ) );
			Rows.Add( new LocalizationTableRow( "MENU_RESTART", string.Empty, "Restart Level", "Level neu starten" ) );
			Rows.Add( new LocalizationTableRow( "MENU_BIKE_CONF", string.Empty, "Bike Configuration", "Fahrrad Konfiguration" ) );
			Rows.Add( new LocalizationTableRow( "MENU_BIKE_CONF_HEADING", string.Empty, "Configure Bike", "Fahrrad Konfiguration" ) );
			Rows.Add( new LocalizationTableRow( "MENU_INPUT", string.Empty, "Input", "Eingabe" ) );
			Rows.Add( new LocalizationTableRow( "MENU_INPUT_HEADING", string.Empty, "Input Mode Selection", "Eingabe Methode" ) );
			Rows.Add( new LocalizationTableRow( "MENU_DEV", string.Empty, "Development Settings", "Entwicklungsoptionen" ) );
			Rows.Add( new LocalizationTableRow( "MENU_DEV_HEADING", string.Empty, "Development / Debug Settings", "Entwicklungs / Debug Einstellungen" ) );
			Rows.Add( new LocalizationTableRow( "MENU_DEV_RESET_HS", string.Empty, "Reset Highscores", "Highscores zurück setzen" ) );
			Rows.Add( new LocalizationTableRow( "MENU_DEV_TOGGLE_VIEW", string.Empty, "Toggle Debug View", "Debug Ansicht Umschalten" ) );
			Rows.Add( new LocalizationTableRow( "MENU_QUIT", string.Empty, "Quit", "Beenden" ) );
			Rows.Add( new LocalizationTableRow( "DIALOG_RESTART", string.Empty, "Restart?", "Neu starten?" ) );
			Rows.Add( new LocalizationTableRow( "DIALOG_RESTART_CONFIRM", string.Empty, "Really restart track?", "Level wirklich neu starten?" ) );
			Rows.Add( new LocalizationTableRow( "DIALOG_QUIT", string.Empty, "Quit?", "Beenden?" ) );
			Rows.Add( new LocalizationTableRow( "DIALOG_QUIT_CONFIRM", string.Empty, "Really quit? Current progress will be lost.", "Wirklich beenden? Aktueller Fortschritt geht verloren." ) );
			Rows.Add( new LocalizationTableRow( "POPUP_RESTART", string.Empty, "Restart", "Neu starten" ) );
			Rows.Add( new LocalizationTableRow( "POPUP_CONTINUE", string.Empty, "Continue", "Weiter" ) );
			// The doubled backslash leaves a backslash and an n in the string, not a line break.
			// {0} and {1} are composite-format placeholders, so string.Format with a time and a
			// best time yields text like Time: 12.3\nBest: 10.1 with those two characters still
			// literal.
			Rows.Add( new LocalizationTableRow( "OVERLAY_TIME", string.Empty, "Time: {0}\\nBest: {1}", "Zeit: {0}\\nBestzeit: {1}" ) );
			Rows.Add( new LocalizationTableRow( "SPEED", string.Empty, "Speed", "Geschwindigkeit" ) );
			Rows.Add( new LocalizationTableRow( "ACCELERATION", string.Empty, "Acceleration", "Beschleunigung" ) );
			Rows.Add( new LocalizationTableRow( "GRIP", string.Empty, "Grip", "Haftung" ) );
			Rows.Add( new LocalizationTableRow( "HANDLING", string.Empty, "Handling", "Fahrverhalten" ) );
			Rows.Add( new LocalizationTableRow( "BRAKE", string.Empty, "Brake", "Bremsen" ) );
			Rows.Add( new LocalizationTableRow( "WEIGHT", string.Empty, "Weight", "Gewicht" ) );
			Rows.Add( new LocalizationTableRow( "FRAME", string.Empty, "Frame", "Rahmen" ) );
			Rows.Add( new LocalizationTableRow( "SUSPENSION", string.Empty, "Suspension", "Federung" ) );
			Rows.Add( new LocalizationTableRow( "WHEELS", string.Empty, "Wheels", "Reifen" ) );
			Rows.Add( new LocalizationTableRow( "BRAKES", string.Empty, "Brakes", "Bremsen" ) );
			Rows.Add( new LocalizationTableRow( "GEAR", string.Empty, "Gear", "Schaltung" ) );
			Rows.Add( new LocalizationTableRow( "FR_OLDSCHOOL", string.Empty, "Old School", "Old School" ) );
			Rows.Add( new LocalizationTableRow( "FR_TOURING", string.Empty, "Touring", "Touren Rad" ) );
			Rows.Add( new LocalizationTableRow( "FR_RACE", string.Empty, "Racing", "Rennrad" ) );
			Rows.Add( new LocalizationTableRow( "FR_CROSS", string.Empty, "Cross", "Crossrad" ) );
			Rows.Add( new LocalizationTableRow( "FR_MTB", string.Empty, "Mountain Bike", "Mountain Bike" ) );
			Rows.Add( new LocalizationTableRow( "WH_STREET", string.Empty, "Street", "Strassenreifen" ) );
			Rows.Add( new LocalizationTableRow( "WH_RACING", string.Empty, "Racing", "Rennreifen" ) );
			Rows.Add( new LocalizationTableRow( "WH_OFFROAD", string.Empty, "Offroad", "Geländereifen" ) );
			Rows.Add( new LocalizationTableRow( "WH_SPIKES", string.Empty, "Spikes", "Spikes" ) );
			Rows.Add( new LocalizationTableRow( "BR_CANTILEVER", string.Empty, "Cantilever Brakes", "Cantilever Bremsen" ) );
			Rows.Add( new LocalizationTableRow( "BR_VBRAKE", string.Empty, "V-Brakes", "V-Brakes" ) );
			Rows.Add( new LocalizationTableRow( "BR_DISC", string.Empty, "Disc Brakes", "Scheibenbremsen" ) );
			Rows.Add( new LocalizationTableRow( "BR_DISC_HYDRAULIC", string.Empty, "Hydraulic Disc Brakes", "Hydraulische Scheibenbremsen" ) );
			Rows.Add( new LocalizationTableRow( "GR_SINGLE_SLOW", string.Empty, "Single Speed (Low Ratio)", "Single Speed (Kleine Übersetzung)" ) );
			Rows.Add( new LocalizationTableRow( "GR_SINGLE_FAST", string.Empty, "Single Speed (High Ratio)", "Single Speed (Hohe Übersetzung)" ) );
			Rows.Add( new LocalizationTableRow( "GR_HUB3", string.Empty, "3-Speed Hub Gear", "3-Gang Nabenschaltung" ) );
			Rows.Add( new LocalizationTableRow( "GR_HUB7", string.Empty, "7-Speed Hub Gear", "7-Gang Nabenschaltung" ) );
			Rows.Add( new LocalizationTableRow( "GR_HUB14", string.Empty, "14-Speed Hub Gear", "14-Gang Nabenschaltung" ) );
			Rows.Add( new LocalizationTableRow( "GR_DERAILLEUR_SLOW", string.Empty, "Chainring Derailleur (Low Ratio)", "Kettenschaltung (Kleine Übersetzung)" ) );
			Rows.Add( new LocalizationTableRow( "GR_DERAILLEUR_MEDIUM", string.Empty, "Chainring Derailleur (Medium Ratio)", "Kettenschaltung (Mittlere Übersetzung)" ) );
			Rows.Add( new LocalizationTableRow( "GR_DERAILLEUR_FAST", string.Empty, "Chainring Derailleur (High Ratio)", "Kettenschaltung (Hohe Übersetzung)" ) );
			Rows.Add( new LocalizationTableRow( "SP_HARD", string.Empty, "Rigid", "Starrrahmen" ) );
			Rows.Add( new LocalizationTableRow( "SP_FNT_SPRING", string.Empty, "Hardtail", "Federgabel" ) );
			Rows.Add( new LocalizationTableRow( "SP_FNT_AIR", string.Empty, "Hardtail Air", "Federgabel Luft" ) );
			Rows.Add( new LocalizationTableRow( "SP_FULL_SPRING", string.Empty, "Full Suspension", "Full Suspension" ) );
			Rows.Add( new LocalizationTableRow( "SP_FULL_AIR", string.Empty, "Full Suspension Air", "Full Suspension Luft" ) );
			}
			
		/// <summary>
		/// The runtime initialises the nested class's static field once, no later than this first
		/// read, so every caller shares one table whose rows are built a single time.
		/// </summary>
		public static LocalizationTable Instance {
			get { return NestedLocalizationTable.instance; }
		}
		
		/// <summary>
		/// Keeping the instance in a nested class leaves its creation to the runtime's one-time
		/// static initialisation, with no locking in Instance.
		/// </summary>
		private class NestedLocalizationTable {
			static internal readonly LocalizationTable instance = new LocalizationTable();
		}		
		
		/// <summary>
		/// Enum.Parse maps the text to a rowIds value, which then indexes Rows. Matching is
		/// case-sensitive, so "ok" fails while "OK" returns row 0; an unknown name throws
		/// ArgumentException, which is logged and turned into null. A numeric string is also
		/// accepted: "3" yields the YES row. "99" parses but indexes past the list, and the
		/// resulting ArgumentOutOfRangeException, being an ArgumentException, takes the same
		/// logging path, as does the ArgumentNullException from a null argument.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow lookedUpRow = null;
			
			try {
				lookedUpRow = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch( System.ArgumentException ) {
				Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
				return null;
			}
			
			return lookedUpRow;
		}
		
		/// <summary>
		/// Converts the enum straight to a list index without parsing; for each declared member the
		/// index is in range because the constructor adds one row per member.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow lookedUpRow = null;
			
			try {
				lookedUpRow = Rows[(int)in_RowID];
			}
			catch( System.Collections.Generic.KeyNotFoundException e ) {
				Debug.LogError( in_RowID + " not found: " + e.Message );
				return null;
			}
			
			return lookedUpRow;
		}
		
		/// <summary>
		/// Same index lookup as the rowIds overload of GetGenRow, but typed as LocalizationTableRow
		/// so callers reach the row's own members without a cast.
		/// </summary>
		public LocalizationTableRow GetRow(rowIds in_RowID)
		{
LocalizationTableRow lookedUpRow = null;
			
			try {
				lookedUpRow = Rows[(int)in_RowID];
			}
			catch( System.Collections.Generic.KeyNotFoundException e ) {
				Debug.LogError( in_RowID + " not found: " + e.Message );
				return null;
			}
			
			return lookedUpRow;
		}
		
		/// <summary>
		/// Parses exactly as the string overload of GetGenRow does, with the same case-sensitive
		/// matching, numeric-string acceptance and null on any ArgumentException, but returns the
		/// concrete row type.
		/// </summary>
		public LocalizationTableRow GetRow(string in_RowString)
		{
			LocalizationTableRow lookedUpRow = null;
			
			try {
				lookedUpRow = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch( System.ArgumentException ) {
				Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
				return null;
			}
			
			return lookedUpRow;
		}
		
	}
}
