// Layer of a PolyCollider (stored in scenes as its number). Which layers meet: PolyColliderManager.
public enum COLLISIONLAYER
{
	ENEMY = 0,		// enemy bodies (EnemyBase.colliders); LaserWeapon ray casts ask for layer 0
	ENEMYSHOT,		// enemy projectiles and damage areas (EnemyDOTAoE)
	PLAYER,			// the ship's body and shield (ShipController)
	PLAYERSHOT,		// the ship's projectiles and flames
	PICKUP,			// coins (intData 255), weapon boosts (251), the super canister (252)
	SECRET,			// hover secrets (HoverSecretCon)
	DENIALZONE,		// zones where enemies fire while the ship is inside (WeaponGroupFireControl)
	SUPER,			// the super-weapon blast (SuperWeaponCon)
	TOUCHENEMY,		// TouchDestroyEnemy.touchColliders: tapped, and meet the ship
	TOUCHABLE		// TouchableSecret.myCollider: tapped only
}
