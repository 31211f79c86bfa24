/*
 * Keeps the frame table as five rows, built once in the private constructor of the single instance
 * that Instance returns. GetGenRow maps a row name through rowIds to its index in Rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	public sealed class Frame : IGoogle2uDB {
public enum rowIds {
	FR_OLDSCHOOL,
	FR_TOURING,
	FR_RACE,
	FR_CROSS,
	FR_MTB,
}

public List<FrameRow> Rows = new List<FrameRow>();

		/// <summary>
		/// Arguments follow the order that SuspensionRow's constructor names: id, prefab,
		/// available, default, price, then six stat values. Only FR_OLDSCHOOL passes "True" as
		/// default, with a price of 0.
		/// </summary>
		private Frame() {
			Rows.Add( new FrameRow( "FR_OLDSCHOOL", string.Empty, "True", "True", "0", "0.2", "0.2", "0", "0.2", "0", "0.8" ) );
			Rows.Add( new FrameRow( "FR_TOURING", string.Empty, "True", "False", "100", "0.4", "0.3", "0", "0.3", "0", "0.6" ) );
			Rows.Add( new FrameRow( "FR_RACE", string.Empty, "True", "False", "200", "0.8", "0.6", "0", "0.4", "0", "0.2" ) );
			Rows.Add( new FrameRow( "FR_CROSS", string.Empty, "True", "False", "300", "0.6", "0.5", "0", "0.6", "0", "0.4" ) );
			Rows.Add( new FrameRow( "FR_MTB", string.Empty, "True", "False", "400", "0.5", "0.5", "0", "0.8", "0", "0.5" ) );
			}
			
		public static Frame Instance {
			get { return NestedFrame.instance; }
		}
		
		private class NestedFrame {
			static internal readonly Frame instance = new Frame();
		}		
		
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow lookedUpRow = null;
			
			try {
				// For example, "FR_CROSS" parses to 3, the index of its row.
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
