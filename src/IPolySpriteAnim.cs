namespace IEnum
{
	// Receiver of a PolySpriteAnim's end.
	public interface IPolySpriteAnim
	{
		void AnimationCompleted(PolySpriteAnim psa);
	}
}
