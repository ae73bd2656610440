using System;
using System.Windows.Forms;

namespace BindableEditableObject
{
	/// <summary>
	/// Holds the edit-type event data.
	/// </summary>
	public class EditCalledEventArgs : EventArgs
	{
		/// <summary>
		/// A member of the EditCalledType enumeration. If the edit is partial, EndEdit has not been called yet.
		/// </summary>
		public EditCalledType EditCalledType;

		/// <summary>
		/// Creates an instance, setting up the required parameters.
		/// </summary>
		/// <param name="EditCalledType">See properties.</param>
		public EditCalledEventArgs(EditCalledType EditCalledType)
		{
			// EditCalledType tells handlers whether EndEdit has been called yet, since a partial
			// edit means it has not.
			this.EditCalledType = EditCalledType;
		}
	}
}
