/// <summary>
/// Receiver that a click or touch is forwarded to, with no arguments.
/// </summary>
public interface IClickTouchForward
{
	void ClickTouched();
}
