using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace LanneZo
{
	/// <summary>
	/// An instance of this class keep track of grid settings.
	/// </summary>
	[Serializable()]
	internal class CGridSettings : ISerializable
	{
		#region State

		private	bool	m_bShowGrid = true;

		public	bool	bShowGrid	{ get { return m_bShowGrid; } set { m_bShowGrid = value; } }
		/// <summary>
		/// Snapping applies only while the grid is shown and Ctrl is not held, so holding Ctrl
		/// places items freely. The live keyboard state is read on every call.
		/// </summary>
		public	bool	bUseGrid	{ get { return m_bShowGrid && (Control.ModifierKeys & Keys.Control) == 0; } }

		/// <summary>
		/// The horizontal spacing between grid points.
		/// </summary>
		public	int		X			= 8;

		/// <summary>
		/// The vertical spacing between grid points.
		/// </summary>
		public	int		Y			= 8;

		#endregion

		#region Constructors

		internal CGridSettings()
		{
		}

		internal CGridSettings(CGridSettings o)
		{
			m_bShowGrid = o.m_bShowGrid;
			X = o.X;
			Y = o.Y;
		}

		#endregion

		#region ValueEquals

		/// <summary>
		///  Determines whether the values of two <see cref="CGridSettings"/> instances are equal.
		/// </summary>
		/// <param name="o">The other <see cref="CGridSettings"/>.</param>
		/// <returns><b>true</b> if the values are equal, else <b>false</b>.</returns>
		public virtual bool ValueEquals(CGridSettings o)
		{
			if (o == null)
				return false;
			else if (GetType() != o.GetType())
				return false;
			else if (m_bShowGrid != o.m_bShowGrid)
				return false;
			else if (X != o.X)
				return false;
			else if (Y != o.Y)
				return false;
			else
				return true;
		}

		#endregion

		#region ISerializable implementation

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target <see cref="CGridSettings"/>.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// These key names are the stored format. The version is read back on load but not
				// checked.
				info.AddValue("GridSettingsVersion", 1);
				info.AddValue("bShowGrid", m_bShowGrid);
				info.AddValue("X", X);
				info.AddValue("Y", Y);
			}
			catch (SerializationException	e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		/// <summary>
		/// Constructs a <see cref="CGridSettings"/> from serialized data.
		/// </summary>
		/// <param name="info">Represents all the data needed to deserialize the <see cref="CGridSettings"/>.</param>
		/// <param name="context">Represents the source of the serialized stream that is associated with this <see cref="CGridSettings"/>.</param>
		public CGridSettings(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int		version = info.GetInt32("GridSettingsVersion");
				m_bShowGrid = info.GetBoolean("bShowGrid");
				X = info.GetInt32("X");
				Y = info.GetInt32("Y");
			}
			catch (Exception	e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		#endregion


		#region Operators

		/// <summary>
		/// Converts the spacing to a Size; for example, X = 8 and Y = 8 give an 8 by 8 size.
		/// </summary>
		public static implicit operator Size (CGridSettings o)
		{
			return new Size(o.X, o.Y);
		}

		#endregion


		#region Methods

		/// <summary>
		/// Rounds x to the nearest multiple of X, with ties going up. With X = 8: 11 gives 8, 12
		/// gives 16, and 13 gives 16. Integer division truncates toward zero, so a negative x
		/// rounds toward zero: -13 gives -8.
		/// </summary>
		public int	ToGridX(int x)
		{
			return (x + X / 2) / X * X;
		}

		/// <summary>
		/// The same rounding as ToGridX, using Y.
		/// </summary>
		public int	ToGridY(int y)
		{
			return (y + Y / 2) / Y * Y;
		}

		#endregion
	}
}
