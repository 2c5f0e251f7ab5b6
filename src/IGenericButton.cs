/// <summary>
/// Receiver of GenericButtonInterface clicks, given the button clicked.
/// </summary>
public interface IGenericButton
{
	void ButtonClicked(GenericButtonInterface gbi);
}
