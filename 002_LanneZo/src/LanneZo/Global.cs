/*
 * Holds the help-file path, which sits beside the executable, and the navigator used to open its
 * topics.
 */
using System.Windows.Forms;

namespace LanneZo
{
	internal class Global
	{
		#region Private constructors

		private Global()
		{
		}

		#endregion

		#region State

		public static	string			gHelpNamespace	= Application.StartupPath + "\\LanneZo.chm";
		public static	HelpNavigator	gHelpNavigator	= HelpNavigator.Topic;

		#endregion
	}
}
