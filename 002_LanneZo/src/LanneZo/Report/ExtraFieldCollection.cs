/*
 * Keeps a list of CExtraField items that turns away any other value, null included, with
 * ArgumentException. Saving stores a version number and the inner ArrayList. On load the
 * constructor only keeps that list, and OnDeserialization, which runs once the whole graph is
 * read, adds each item back through Add and then drops the temporary list.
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
	public class ExtraFieldCollection
		: CollectionBase, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Set only by the deserializing constructor and cleared by OnDeserialization. It is null
		/// whenever the collection is in normal use.
		/// </summary>
		private ArrayList m_DeserializationArrayList = null;

		public ExtraFieldCollection()
		{
		}

		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			try
			{
				info.AddValue( "ExtraFieldCollectionVersion", 1 );
				info.AddValue( "CollectionBaseInnerList", InnerList );
			}
			catch ( SerializationException e )
			{
				MessageBox.Show( e.ToString() );
			}
		}

		public ExtraFieldCollection( SerializationInfo info, StreamingContext context )
		{
			try
			{
				// A missing version entry makes GetInt32 throw. The catch shows the error and
				// rethrows it, so loading stops.
				int iVersion = info.GetInt32( "ExtraFieldCollectionVersion" );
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
				// Each element is cast to CExtraField by the loop, and a different type throws
				// InvalidCastException. Add runs the usual checks again.
				foreach ( CExtraField ef in m_DeserializationArrayList )
					this.Add( ef );
			}

			m_DeserializationArrayList = null;
		}

		public CExtraField this[ int index ]
		{
			// The cast succeeds for any item that went in through List, because OnValidate lets
			// only CExtraField through.
			get { return ( CExtraField )List[index] ; }
			set { List[index] = value; }
		}

		public int Add( CExtraField value )
		{
			return List.Add( value );
		}

		public int IndexOf( CExtraField value )
		{
			return List.IndexOf( value );
		}

		public void Insert( int index, CExtraField value )
		{
			List.Insert( index, value );
		}

		public void Remove( CExtraField value )
		{
			List.Remove( value );
		}

		public bool Contains( CExtraField value )
		{
			return List.Contains( value );
		}

		protected override void OnInsert( Int32 index, Object value )
		{
			if ( !( value is CExtraField ) )
				throw new ArgumentException( "Value must be of type CExtraField." );
		}

		protected override void OnRemove( Int32 index, Object value )
		{
			if ( !( value is CExtraField ) )
				throw new ArgumentException( "Value must be of type CExtraField." );
		}

		protected override void OnSet( Int32 index, Object oldValue, Object value )
		{
			if ( !( value is CExtraField ) )
				throw new ArgumentException( "Value must be of type CExtraField." );
		}

		protected override void OnValidate( Object value )
		{
			if ( ! ( value is CExtraField ) )
				throw new ArgumentException( "Value must be of type CExtraField." );
		}
	}
}
