/*
 * Keeps the brake table as four rows in one shared instance, built once by the private constructor
 * and reached through Instance. GetGenRow turns a row name into its rowIds value and uses that
 * number as the index into Rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	public sealed class Brakes : IGoogle2uDB {
/// <summary>
/// The order here must match the Rows.Add order below, because GetGenRow indexes Rows by each
/// member's numeric value.
/// </summary>
public enum rowIds {
	BR_CANTILEVER,
	BR_VBRAKE,
	BR_DISC,
	BR_DISC_HYDRAULIC,
}

public List<BrakesRow> Rows = new List<BrakesRow>();

		private Brakes() {
			Rows.Add( new BrakesRow( "BR_CANTILEVER", string.Empty, "True", "True", "0", "0", "0", "0.2", "0", "0", "0.1" ) );
			Rows.Add( new BrakesRow( "BR_VBRAKE", string.Empty, "True", "False", "100", "0", "0", "0.4", "0", "0", "0.1" ) );
			Rows.Add( new BrakesRow( "BR_DISC", string.Empty, "True", "False", "200", "0", "0", "0.6", "0", "0", "0.2" ) );
			Rows.Add( new BrakesRow( "BR_DISC_HYDRAULIC", string.Empty, "True", "False", "300", "0", "0", "0.8", "0", "0", "0.2" ) );
			}
			
		public static Brakes Instance {
			get { return NestedBrakes.instance; }
		}
		
		private class NestedBrakes {
			static internal readonly Brakes instance = new Brakes();
		}		
		
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow lookedUpRow = null;
			
			try {
				// For example, "BR_DISC" parses to 2 and returns Rows[2], the third row added.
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
