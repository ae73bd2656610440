using System.ComponentModel;

namespace BindableEditableObject
{
	/// <summary>
	/// BindableEditableObject is an object that is data-bindable to WinForms controls and supports the IEditableObject interface.
	/// 
	/// It publishes events when edits are called, so that the developer can use the object's values to manage whatever they need.
	/// 
	/// It does not support transactional model, as detailed in the reference below.
	/// 
	/// http://msdn.microsoft.com/en-us/library/system.componentmodel.ieditableobject.aspx
	/// </summary>
	public class NamespaceDoc
	{
	}
}
