using System;
using System.Collections;

namespace LanneZo
{
	/// <summary>
	/// Typed CSectionControl list, one item for each section of the report in design order.
	/// </summary>
	internal class SectionControlCollection : CollectionBase
	{
		public CSectionControl this[ int index ]
		{
			get { return (CSectionControl)List[index]; }
			set { List[index] = value; }
		}

		public int Add( CSectionControl value )
		{
			return List.Add( value );
		}

		public void Insert( int index, CSectionControl value )
		{
			List.Insert( index, value );
		}

		/// <summary>
		/// Rejects null and any other type, so the typed indexer's cast never fails.
		/// </summary>
		protected override void OnValidate( Object value )
		{
			if ( !( value is CSectionControl ) )
				throw new ArgumentException( "Value must be of type CSectionControl." );
		}
	}
}
