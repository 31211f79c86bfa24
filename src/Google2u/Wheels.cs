/*
 * Keeps the wheels table as four WheelsRow entries in one shared instance built by its private
 * constructor. GetGenRow maps a name through rowIds to its Rows index; for a name it cannot map,
 * it logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {

	public sealed class Wheels : IGoogle2uDB {
public enum rowIds {
	WH_STREET,
	WH_RACING,
	WH_OFFROAD,
	WH_SPIKES,
}

public List<WheelsRow> Rows = new List<WheelsRow>();

		/// <summary>
		/// Arguments follow WheelsRow's constructor order. Only WH_STREET passes "True" as default,
		/// and the price argument rises from 0 to 300.
		/// </summary>
		private Wheels() {
			Rows.Add( new WheelsRow( "WH_STREET", string.Empty, "True", "True", "0", "0.6", "0", "0.1", "0.3", "0.2", "0.3" ) );
			Rows.Add( new WheelsRow( "WH_RACING", string.Empty, "True", "False", "100", "0.8", "0", "0.1", "0.4", "0.3", "0.2" ) );
			Rows.Add( new WheelsRow( "WH_OFFROAD", string.Empty, "True", "False", "200", "0.4", "0", "0.2", "0.5", "0.6", "0.4" ) );
			Rows.Add( new WheelsRow( "WH_SPIKES", string.Empty, "True", "False", "300", "0.3", "0", "0.3", "0.5", "0.8", "0.5" ) );
			}
			
		public static Wheels Instance {
			get { return NestedWheels.instance; }
		}
		
		private class NestedWheels {
			static internal readonly Wheels instance = new Wheels();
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
		
	}
}
