namespace IEnum
{
	// Damage codes ShipController.WorkHit reads as pickups: a coin and a weapon boost.
	public enum EnumProjectileBehavior
	{
		UPGRADE_DMG = 251,
		COIN_DMG = 255
	}
}
