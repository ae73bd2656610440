using System;
using System.Media;
using System.Windows.Forms;

namespace Common
{
	/// <summary>
	/// The two user32 calls the programs make, done through WinForms so that they also work where
	/// user32.dll lacks them (Mono).
	/// </summary>
	internal class User32
	{
		/// <summary>
		/// Plays the system sound that matches the MessageBeep type.
		/// </summary>
		public static void MessageBeep(MB uType)
		{
			switch (uType)
			{
				case MB.IconAsterisk:	SystemSounds.Asterisk.Play();		break;
				case MB.IconWarning:	SystemSounds.Exclamation.Play();	break;
				case MB.IconError:		SystemSounds.Hand.Play();			break;
				case MB.IconQuestion:	SystemSounds.Question.Play();		break;
				default:				SystemSounds.Beep.Play();			break;
			}
		}

		/// <summary>
		/// Queues the message for the window's own WndProc and returns at once; false when hWnd is
		/// not a window of this program.
		/// </summary>
		public static bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null) return false;

			control.BeginInvoke(new MethodInvoker(delegate
			{
				Message m = Message.Create(hWnd, Msg, wParam, lParam);
				control.WindowTarget.OnMessage(ref m);
			}));
			return true;
		}
	}
}
