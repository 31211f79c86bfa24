/*
 * Keeps the two bounds rows, CUSTOM_MAX and CUSTOM_MIN, as StatisticsRow values in one shared
 * instance. GetRow and GetGenRow find the same row by name. GetRow returns it typed as
 * StatisticsRow, so its fields can be read without a cast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	public sealed class Statistics : IGoogle2uDB {
public enum rowIds {
	CUSTOM_MAX,
	CUSTOM_MIN,
}

public List<StatisticsRow> Rows = new List<StatisticsRow>();

		private Statistics() {
			// Each of the six values in the MAX row is larger than the same value in the MIN row;
			// for example, speed is 2.4 against 0.6.
			Rows.Add( new StatisticsRow( "CUSTOM_MAX", "2.4", "1.3", "1.1", "2.1", "1.5", "2.3" ) );
			Rows.Add( new StatisticsRow( "CUSTOM_MIN", "0.6", "0.3", "0.3", "0.6", "0.3", "0.6" ) );
			}
			
		public static Statistics Instance {
			get { return NestedStatistics.instance; }
		}
		
		private class NestedStatistics {
			static internal readonly Statistics instance = new Statistics();
		}		
		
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
		
		public StatisticsRow GetRow(string in_RowString)
		{
			StatisticsRow lookedUpRow = null;
			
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
