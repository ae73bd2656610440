/*
 * Keeps a list of COrderItem values, checked at every insert, set and remove so that other types
 * and null throw ArgumentException. When saved, it writes a version and the inner ArrayList. When
 * loaded, it parks that list until OnDeserialization runs after the full graph is read, and then
 * moves each item back in through Add.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Serialization;
using LanneZo.Algorithms;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Where;
using BindableEditableObject;

namespace LanneZo.Report
{
	[Serializable]
	public class OrderItemCollection
		: CollectionBase, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Filled by the deserializing constructor and emptied in OnDeserialization. Only between
		/// those two calls does it hold anything.
		/// </summary>
		private ArrayList m_DeserializationArrayList = null;

		public OrderItemCollection()
		{
		}

		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			try
			{
				info.AddValue( "OrderItemCollectionVersion", 1 );
				info.AddValue( "CollectionBaseInnerList", InnerList );
			}
			catch ( SerializationException e )
			{
				MessageBox.Show( e.ToString() );
			}
		}

		public OrderItemCollection( SerializationInfo info, StreamingContext context )
		{
			try
			{
				// Reading the version makes a missing entry throw, and the catch shows the error
				// and rethrows it.
				int iVersion = info.GetInt32( "OrderItemCollectionVersion" );
				m_DeserializationArrayList = (ArrayList)info.GetValue( "CollectionBaseInnerList", typeof ( ArrayList ) );
			}
			catch ( Exception e )
			{
				MessageBox.Show( e.ToString() );
				throw;
			}
		}

		public void OnDeserialization( object sender )
		{
			if ( m_DeserializationArrayList != null )
			{
				// The typed loop casts every element, so an element of another type throws
				// InvalidCastException before Add sees it.
				foreach ( COrderItem oi in m_DeserializationArrayList )
					this.Add( oi );
			}

			m_DeserializationArrayList = null;
		}

		public COrderItem this[ int index ]
		{
			get { return ( COrderItem )List[index]; }
			set { List[index] = value; }
		}

		public int Add( COrderItem value )
		{
			return List.Add( value );
		}

		public int IndexOf( COrderItem value )
		{
			return List.IndexOf( value );
		}

		public void Insert( int index, COrderItem value )
		{
			List.Insert( index, value );
		}

		/// <summary>
		/// CollectionBase validates the argument of Remove, so removing null, or an item the list
		/// lacks, throws ArgumentException. IndexOf and Contains only search and return -1 or
		/// false.
		/// </summary>
		public void Remove( COrderItem value )
		{
			List.Remove( value );
		}

		public bool Contains( COrderItem value )
		{
			return List.Contains( value );
		}

		protected override void OnInsert( Int32 index, Object value )
		{
			if ( !( value is COrderItem ) )
				throw new ArgumentException( "Value must be of type COrderItem." );
		}

		protected override void OnRemove( Int32 index, Object value )
		{
			if ( !( value is COrderItem ) )
				throw new ArgumentException( "Value must be of type COrderItem." );
		}

		protected override void OnSet( Int32 index, Object oldValue, Object value )
		{
			if ( !( value is COrderItem ) )
				throw new ArgumentException( "Value must be of type COrderItem." );
		}

		protected override void OnValidate( Object value )
		{
			if ( !( value is COrderItem ) )
				throw new ArgumentException( "Value must be of type COrderItem." );
		}
	}
}
