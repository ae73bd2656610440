/*
 * Holds the report's CSectionPair items. When the collection is linked to a CReport, it tells that
 * report to shift aggregate levels from a position outwards each time a pair is inserted or
 * removed there. From version 2 on, the report link is saved along with the items. Loading re-adds
 * the saved pairs in OnDeserialization with level updates switched off, so the re-adding itself
 * shifts no levels.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using LanneZo.Controls;

namespace LanneZo.Report
{
	[Serializable]
	public class SectionPairCollection
		: CollectionBase, ISerializable, IDeserializationCallback
	{
		public CReport Report
		{
			get { return m_Report; }
			set { m_Report = value; }
		}

		public bool bUpdateAggregateLevels
		{
			get { return m_bUpdateAggregateLevels; }
			set { m_bUpdateAggregateLevels = value; }
		}

		/// <summary>
		/// Null until it is set or read from a version 2 file. While it is null, inserts and
		/// removes leave aggregate levels unchanged.
		/// </summary>
		private CReport m_Report = null;
		/// <summary>
		/// True by default. It is false only while OnDeserialization re-adds the saved pairs.
		/// </summary>
		private bool m_bUpdateAggregateLevels = true;

		public SectionPairCollection()
		{
		}

		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			try
			{
				info.AddValue( "SectionPairCollectionVersion", 2 );
				info.AddValue( "CollectionBaseInnerList", InnerList );
				info.AddValue( "Report", Report );
			}
			catch ( SerializationException e )
			{
				MessageBox.Show( e.ToString() );
			}
		}

		public SectionPairCollection( SerializationInfo info, StreamingContext context )
		{
			try
			{
				int iVersion = info.GetInt32( "SectionPairCollectionVersion" );
				m_DeserializationArrayList = (ArrayList)info.GetValue( "CollectionBaseInnerList", typeof ( ArrayList ) );

				// Version 1 data carries no report, so m_Report stays null after loading it until
				// a caller sets Report.
				if ( iVersion >= 2 )
					m_Report = (CReport)info.GetValue( "Report", typeof( CReport ) );
			}
			catch ( Exception e )
			{
				MessageBox.Show( e.ToString() );
				throw;
			}
		}

		private ArrayList m_DeserializationArrayList = null;

		public void OnDeserialization( object sender )
		{
			if ( m_DeserializationArrayList != null )
			{
				// With updates off, each Add below only checks the type, so loading does not shift
				// levels once per saved pair.
				m_bUpdateAggregateLevels = false;

				foreach ( CSectionPair sp in m_DeserializationArrayList )
					this.Add( sp );

				m_bUpdateAggregateLevels = true;
			}

			m_DeserializationArrayList = null;
		}

		public CSectionPair this[ int index ]
		{
			get { return ( CSectionPair )List[index]; }
			set { List[index] = value; }
		}

		public int Add( CSectionPair value )
		{
			return List.Add( value );
		}

		public int IndexOf( CSectionPair value )
		{
			return List.IndexOf( value );
		}

		public void Insert( int index, CSectionPair value )
		{
			List.Insert( index, value );
		}

		public void Remove( CSectionPair value )
		{
			List.Remove( value );
		}

		public bool Contains( CSectionPair value )
		{
			return List.Contains( value );
		}

		protected override void OnInsert( Int32 index, Object value )
		{
			if ( !( value is CSectionPair ) )
				throw new ArgumentException( "Value must be of type CSectionPair." );

			// OnInsert runs before the item is placed, so index is the position the new pair is
			// about to take.
			if ( m_bUpdateAggregateLevels && Report != null )
				// item's index hasn't been set; find manually.
				Report.IncrementAggregateLevelsFromIndexOutwards( index );
		}

		protected override void OnRemove( Int32 index, Object value )
		{
			if ( !( value is CSectionPair ) )
				throw new ArgumentException( "Value must be of type CSectionPair." );

			// OnRemove runs before the item leaves the list, with index being its current
			// position.
			if ( m_bUpdateAggregateLevels && Report != null )
				// item's index has already been reset; have to find manually.
				Report.DecrementAggregateLevelsFromIndexOutwards( index );
		}

		/// <summary>
		/// A replacement keeps the count and every position, and this method makes no level update.
		/// </summary>
		protected override void OnSet( Int32 index, Object oldValue, Object value )
		{
			if ( !( value is CSectionPair ) )
				throw new ArgumentException( "Value must be of type CSectionPair." );
		}

		protected override void OnValidate( Object value )
		{
			if ( !( value is CSectionPair ) )
				throw new ArgumentException( "Value must be of type CSectionPair." );
		}
	}
}
