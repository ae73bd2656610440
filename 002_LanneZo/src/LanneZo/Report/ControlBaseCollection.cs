/*
 * Keeps a list that accepts only CControlBase items and rejects any other value, null included, on
 * insert, set, remove and validation. Saving writes a version number and the inner ArrayList.
 * Loading puts that list aside in the constructor and re-adds its items through Add only in
 * OnDeserialization, after the whole object graph has been read.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using LanneZo.Controls;

namespace LanneZo.Report
{
	[Serializable]
	public class ControlBaseCollection 
		: CollectionBase, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Holds the loaded items between the deserializing constructor and OnDeserialization. It
		/// is null at all other times.
		/// </summary>
		private ArrayList m_DeserializationArrayList = null;

		public ControlBaseCollection()
		{
		}

		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			try
			{
				info.AddValue( "ControlBaseCollectionVersion", 1 );
				info.AddValue( "CollectionBaseInnerList", InnerList );
			}
			catch ( SerializationException e )
			{
				MessageBox.Show( e.ToString() );
			}
		}

		public ControlBaseCollection( SerializationInfo info, StreamingContext context )
		{
			try
			{
				// The version is not used further, but GetInt32 throws if the entry is missing,
				// and that error is shown and rethrown.
				int iVersion = info.GetInt32( "ControlBaseCollectionVersion" );
				m_DeserializationArrayList = (ArrayList)info.GetValue( "CollectionBaseInnerList", typeof( ArrayList ) );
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
				// The typed loop variable casts each element, so an item of any other type throws
				// InvalidCastException here. Add then runs the same checks as for a new item.
				foreach ( CControlBase ControlBase in m_DeserializationArrayList )
					this.Add( ControlBase );
			}

			m_DeserializationArrayList = null;
		}


		public CControlBase this[ int index ]
		{
			get { return (CControlBase)List[index]; }
			set { List[index] = value; }
		}

		public int Add( CControlBase value )
		{
			return List.Add( value );
		}

		public int IndexOf( CControlBase value )
		{
			return List.IndexOf( value );
		}

		public void Insert( int index, CControlBase value )
		{
			List.Insert( index, value );
		}

		public void Remove( CControlBase value )
		{
			List.Remove( value );
		}

		public bool Contains( CControlBase value )
		{
			return List.Contains( value );
		}

		protected override void OnInsert( Int32 index, Object value )
		{
			if ( !( value is CControlBase ) )
				throw new ArgumentException( "Value must be of type CControlBase." );
		}

		protected override void OnRemove( Int32 index, Object value )
		{
			if ( !( value is CControlBase ) )
				throw new ArgumentException( "Value must be of type CControlBase." );
		}

		protected override void OnSet( Int32 index, Object oldValue, Object value )
		{
			if ( !( value is CControlBase ) )
				throw new ArgumentException( "Value must be of type CControlBase." );
		}

		protected override void OnValidate( Object value )
		{
			if ( !( value is CControlBase ) )
				throw new ArgumentException( "Value must be of type CControlBase." );
		}
	}
}
