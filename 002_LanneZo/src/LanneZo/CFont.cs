using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace LanneZo
{
	/// <summary>
	/// An encapsulation of the <see cref="Font"/> class.
	/// </summary>
	[Serializable()]
	public class CFont : ISerializable, ICloneable, IDisposable
	{
		#region State

		/// <summary>
		/// The wrapped font. Each CFont owns its own instance and disposes it, so every constructor
		/// and conversion copies a Font rather than sharing one.
		/// </summary>
		Font	m_Font = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance of the <see cref="CFont"/> class, using the system default font.
		/// </summary>
		public CFont()
		{
			// The default is the generic sans-serif family at 8 points in regular style.
			m_Font = new Font(FontFamily.GenericSansSerif, 8);
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="CFont"/> class, using the specified font.
		/// </summary>
		/// <param name="o">The specified font.</param>
		public CFont(CFont o)
		{
			// Cloned so that two CFont instances never dispose the same Font.
			m_Font = (Font)o.m_Font.Clone();
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="CFont"/> class, using the specified font.
		/// </summary>
		/// <param name="o">The specified font.</param>
		public CFont(Font o)
		{
			m_Font = (Font)o.Clone();
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="CFont"/> class, using the specified parameters.
		/// </summary>
		/// <param name="family">The family of the font.</param>
		/// <param name="size">The size, in points, of the face.</param>
		/// <param name="style">The style of the face.</param>
		public CFont(FontFamily family, float size, FontStyle style)
		{
			m_Font = new Font(family, size, style);
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="CFont"/> class, using the specified parameters.
		/// </summary>
		/// <param name="name">The name of the font.</param>
		/// <param name="size">The size, in points, of the face.</param>
		/// <param name="style">The style of the face.</param>
		public CFont(string name, float size, FontStyle style)
		{
			m_Font = new Font(name, size, style);
		}

		#endregion

		#region ValueEquals

		/// <summary>
		///  Determines whether the values of two <see cref="CFont"/> instances are equal.
		/// </summary>
		/// <param name="o">The other <see cref="CFont"/>.</param>
		/// <returns><b>true</b> if the values are equal, else <b>false</b>.</returns>
		public virtual bool ValueEquals(CFont o)
		{
			// Only name, size and style are compared. The GetType check means a base instance and
			// a derived instance are never equal.
			if (o == null)
				return false;
			else if (GetType() != o.GetType())
				return false;
			else if (m_Font.Name != o.m_Font.Name)
				return false;
			else if (m_Font.Size != o.m_Font.Size)
				return false;
			else if (m_Font.Style != o.m_Font.Style)
				return false;
			else
				return true;
		}

		#endregion

		#region ICloneable implementation

		/// <summary>
		/// Creates an exact copy of this <see cref="CFont"/>.
		/// </summary>
		/// <returns>The <see cref="CFont"/> this method creates, cast as an object.</returns>
		public object Clone()
		{
			// This is a deep copy through the copy constructor.
			return new CFont(this);
		}

		#endregion

		#region IDisposable implementation

		/// <summary>
		/// Releases all resources used by this <see cref="CFont"/>.
		/// </summary>
		public void Dispose()
		{
			// After this call the instance must not be used, because every getter and conversion
			// reads the wrapped font.
			m_Font.Dispose();
		}

		#endregion

		#region ISerializable implementation

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target <see cref="CFont"/>.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// These key names are the stored format, so renaming one breaks loading of saved
				// reports. Only name, size and style are kept; the unit and character set are not
				// saved.
				info.AddValue("CFontVersion", 1);
				info.AddValue("Name", m_Font.Name);
				info.AddValue("Size", m_Font.Size);
				info.AddValue("Style", m_Font.Style);
			}
			catch (SerializationException	e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		/// <summary>
		/// Constructs a <see cref="CFont"/> from serialized data.
		/// </summary>
		/// <param name="info">Represents all the data needed to deserialize the <see cref="CFont"/>.</param>
		/// <param name="context">Represents the source of the serialized stream that is associated with this <see cref="CFont"/>.</param>
		public CFont(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// The version is read but nothing branches on it. A missing key throws before any
				// font is built.
				int			version = info.GetInt32("CFontVersion");
				string		name = info.GetString("Name");
				float		size = info.GetSingle("Size");
				FontStyle	style = (FontStyle)info.GetValue("Style", typeof(FontStyle));

				// A name not installed on this machine gives a substitute font rather than an
				// error, so ValueEquals against the saved name can then fail.
				m_Font = new Font(name, size, style);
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
		/// Performs an implicit conversion from <see cref="CFont"/> to <see cref="Font"/>.
		/// </summary>
		/// <param name="o">The <see cref="CFont"/> to be converted.</param>
		/// <returns>A copy of the underlying <see cref="Font"/>.</returns>
		public static implicit operator Font (CFont o)
		{
			// The caller owns the returned copy and must dispose it. Because the conversion is
			// implicit, every use of a CFont where a Font is expected allocates a new one.
			return (Font)o.m_Font.Clone();
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="Font"/> to <see cref="CFont"/>.
		/// </summary>
		/// <param name="o">The <see cref="Font"/> to be converted.</param>
		/// <returns>A new <see cref="CFont"/>.</returns>
		public static implicit operator CFont (Font o)
		{
			// The source is copied, so the caller still owns and disposes it.
			return new CFont(o);
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets the font family of the text.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b>.</exception>
		[Obsolete]
		public FontFamily FontFamily
		{
			get { return m_Font.FontFamily; }
			set
			{
				Font	o = m_Font;
				// Size and Style are read from the old font while the new one is built, so the old
				// font is disposed only after the field is replaced.
				m_Font = new Font(value, Size, Style);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets the font family of the text.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b>.</exception>
		public FontFamily Family
		{
			get { return m_Font.FontFamily; }
			set
			{
				Font	o = m_Font;
				// The same order as above: build the new font from the old one, then dispose the
				// old one.
				m_Font = new Font(value, Size, Style);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets the font name of the text.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b>.</exception>
		public string Name
		{
			get { return m_Font.Name; }
			set
			{
				Font	o = m_Font;
				m_Font = new Font(value, Size, Style);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets the font size of the text.
		/// </summary>
		public float Size
		{
			get { return m_Font.Size; }
			set
			{
				Font	o = m_Font;
				m_Font = new Font(Family, value, Style);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the style of the text.
		/// </summary>
		public FontStyle Style
		{
			get { return m_Font.Style; }
			set
			{
				Font	o = m_Font;
				m_Font = new Font(Family, Size, value);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is bold.
		/// </summary>
		public bool Bold
		{
			get { return m_Font.Bold; }
			set
			{
				// This guard is what makes the XOR below set the flag rather than toggle it. The
				// bit is flipped only when it differs from value.
				if (value == Bold)
					return;	// Avoid gratuitous font recreation
				Font	o = m_Font;
				m_Font = new Font(Family, Size, Style ^ FontStyle.Bold);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is italic.
		/// </summary>
		public bool Italic
		{
			get { return m_Font.Italic; }
			set
			{
				if (value == Italic)
					return;	// Avoid gratuitous font recreation
				Font	o = m_Font;
				m_Font = new Font(Family, Size, Style ^ FontStyle.Italic);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is striked out.
		/// </summary>
		public bool Strikeout
		{
			get { return m_Font.Strikeout; }
			set
			{
				if (value == Strikeout)
					return;	// Avoid gratuitous font recreation
				Font	o = m_Font;
				m_Font = new Font(Family, Size, Style ^ FontStyle.Strikeout);
				o.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is underlined.
		/// </summary>
		public bool Underline
		{
			get { return m_Font.Underline; }
			set
			{
				if (value == Underline)
					return;	// Avoid gratuitous font recreation
				Font	o = m_Font;
				m_Font = new Font(Family, Size, Style ^ FontStyle.Underline);
				o.Dispose();
			}
		}

		#endregion
	}
}
