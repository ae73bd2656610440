/*
 * Declares the EditCalled event for editable objects, its handler delegate, and an enum naming the
 * begin, cancel and end edit calls.
 */
namespace BindableEditableObject
{
	public delegate void EditCalledEventHandler ( object sender , EditCalledEventArgs e );
	public interface IBindableEditableObject
	{
		event EditCalledEventHandler EditCalled;
	}

	public enum EditCalledType
	{
		BeginEdit ,
		CancelEdit ,
		EndEdit
	}
}
