using System;
using System.Windows.Forms;

namespace Common
{
	/// <summary>
	/// Swaps Cursor.Current for the object's lifetime; wrap it in a using block so Dispose puts the
	/// saved cursor back.
	/// </summary>
	internal class CCursor : IDisposable
	{
		private Cursor saved = null;
		public CCursor( Cursor newCursor )
		// store old cursor, and set new one
		{
			saved = Cursor.Current;
			Cursor.Current = newCursor;
		}
		public virtual void Dispose()
		// restore the old cursor
		{
			Cursor.Current = saved;
		}
	}

	internal class CWaitCursor : CCursor
	{
		public CWaitCursor() : base( Cursors.WaitCursor )
		{
		}
	}

	internal class StatusBarText : CWaitCursor, IDisposable
	{
		private StatusBar sb;
		public StatusBarText( StatusBar sb, String s )
		{
			this.sb      = sb;
			sb.Text      = s;
		}
		public override void Dispose()
		{
			// Restore the status text
			base.Dispose();
			sb.Text = "Ready";
		}
	}
}
