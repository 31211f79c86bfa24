/*
 * Keeps the gear table as eight rows in one shared instance, built by the nested class's static
 * initializer. GetGenRow looks a row up by name and relies on rowIds listing the rows in the order
 * they are added to Rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	public sealed class Gear : IGoogle2uDB {
public enum rowIds {
	GR_SINGLE_SLOW,
	GR_SINGLE_FAST,
	GR_HUB3,
	GR_HUB7,
	GR_HUB14,
	GR_DERAILLEUR_SLOW,
	GR_DERAILLEUR_MEDIUM,
	GR_DERAILLEUR_FAST,
}

public List<GearRow> Rows = new List<GearRow>();

		private Gear() {
			// Only the first row passes "True" in the fourth position, and the fifth argument
			// rises by 100 per row, from 0 to 700.
			Rows.Add( new GearRow( "GR_SINGLE_SLOW", string.Empty, "True", "True", "0", "0.1", "0.4", "0", "0", "0", "0.1" ) );
			Rows.Add( new GearRow( "GR_SINGLE_FAST", string.Empty, "True", "False", "100", "0.4", "0.1", "0", "0", "0", "0.1" ) );
			Rows.Add( new GearRow( "GR_HUB3", string.Empty, "True", "False", "200", "0.3", "0.3", "0", "0", "0", "0.2" ) );
			Rows.Add( new GearRow( "GR_HUB7", string.Empty, "True", "False", "300", "0.4", "0.4", "0", "0", "0", "0.3" ) );
			Rows.Add( new GearRow( "GR_HUB14", string.Empty, "True", "False", "400", "0.6", "0.5", "0", "0", "0", "0.4" ) );
			Rows.Add( new GearRow( "GR_DERAILLEUR_SLOW", string.Empty, "True", "False", "500", "0.4", "0.5", "0", "0", "0", "0.2" ) );
			Rows.Add( new GearRow( "GR_DERAILLEUR_MEDIUM", string.Empty, "True", "False", "600", "0.6", "0.6", "0", "0", "0", "0.2" ) );
			Rows.Add( new GearRow( "GR_DERAILLEUR_FAST", string.Empty, "True", "False", "700", "0.8", "0.7", "0", "0", "0", "0.2" ) );
			}
			
		public static Gear Instance {
			get { return NestedGear.instance; }
		}
		
		private class NestedGear {
			static internal readonly Gear instance = new Gear();
		}		
		
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow lookedUpRow = null;
			
			try {
				// Enum.Parse is case-sensitive and also accepts numeric text. "GR_HUB7" gives 3
				// and so Rows[3]. "9" parses to an undefined value, and Rows[9] then throws
				// ArgumentOutOfRangeException. Like a null or unknown name, that exception is an
				// ArgumentException, so it ends in the logged null.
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
