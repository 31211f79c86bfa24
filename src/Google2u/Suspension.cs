/*
 * Keeps the suspension table as five SuspensionRow entries, built once in the private constructor
 * of the single instance that Instance returns. GetGenRow maps a name through rowIds to its index
 * in Rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	public sealed class Suspension : IGoogle2uDB {
/// <summary>
/// Each member's value is its row's index, SP_HARD 0 through SP_FULL_AIR 4. A new row must be
/// appended both here and in the constructor, at the same position.
/// </summary>
public enum rowIds {
	SP_HARD,
	SP_FNT_SPRING,
	SP_FNT_AIR,
	SP_FULL_SPRING,
	SP_FULL_AIR,
}

public List<SuspensionRow> Rows = new List<SuspensionRow>();

		private Suspension() {
			Rows.Add( new SuspensionRow( "SP_HARD", string.Empty, "True", "True", "0", "0", "0", "0", "0.1", "0.1", "0" ) );
			Rows.Add( new SuspensionRow( "SP_FNT_SPRING", string.Empty, "True", "False", "100", "0", "0", "0", "0.3", "0.3", "0.2" ) );
			Rows.Add( new SuspensionRow( "SP_FNT_AIR", string.Empty, "True", "False", "200", "0", "0", "0", "0.4", "0.3", "0.1" ) );
			Rows.Add( new SuspensionRow( "SP_FULL_SPRING", string.Empty, "True", "False", "300", "0", "0", "0", "0.6", "0.6", "0.4" ) );
			Rows.Add( new SuspensionRow( "SP_FULL_AIR", string.Empty, "True", "False", "400", "0", "0", "0", "0.8", "0.7", "0.3" ) );
			}
			
		public static Suspension Instance {
			get { return NestedSuspension.instance; }
		}
		
		private class NestedSuspension {
			static internal readonly Suspension instance = new Suspension();
		}		
		
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow lookedUpRow = null;
			
			try {
				// For example, "SP_FNT_AIR" parses to 2 and returns Rows[2].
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
