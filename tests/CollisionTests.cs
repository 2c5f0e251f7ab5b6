/*
 * Exercises the object pool and collider layer matching inside the engine harness. Each test
 * resets the engine host, builds objects through SceneKit, steps frames, and checks what the pool
 * hands out and which receivers were told of which colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CollisionTests
{
	/// <summary>
	/// Counts each pool callback, so a test can see how often one pooled object was initialised,
	/// activated and freed.
	/// </summary>
	public class Shot : Poolable
	{
		public int inits, activations, frees;
		public override void Init() { inits++; }
		public override void Activated() { activations++; }
		protected override void OnFree() { frees++; }
	}

	/// <summary>
	/// Keeps every collider reported to it, in order. A touch arrives as a null entry.
	/// </summary>
	class Receiver : IPolyCollider
	{
		public List<PolyCollider> got = new List<PolyCollider>();
		public void CollisionEvent(PolyCollider pc) { got.Add(pc); }
	}

	/// <summary>
	/// Builds a collider of radius 1 on the given layer at (x, 0, z), with a receiver.
	/// </summary>
	static PolySCollider Col(COLLISIONLAYER layer, float x, float z, Receiver r)
	{
		PolySCollider c = SceneKit.Add<PolySCollider>(layer.ToString(), null, x, 0, z);
		c.clayer = layer;
		c.radius = 1f;
		// The receiver is registered twice on purpose. The exact lists asserted below expect one
		// event per contact, so a repeated registration must not double the events.
		c.RegisterReceiver(r);
		c.RegisterReceiver(r);
		return c;
	}

	[Fact]
	public void PoolHandsOutTakesBackAndGrows()
	{
		EngineHost.Reset();
		Shot template = SceneKit.Add<Shot>("shot");
		Pool<Shot> pool = new Pool<Shot>();
		// The pool starts with two objects.
		pool.CreatePool(2, template, null);
		Shot a = pool.Retrieve(), b = pool.Retrieve();
		Assert.NotSame(a, b);
		Assert.True(a.gameObject.activeSelf);
		Assert.Equal(1, a.inits);
		Assert.Equal(1, a.activations);
		// The third Retrieve finds the pool empty. It must grow with a fresh object that was
		// initialised once, never handing back a or b.
		Shot c = pool.Retrieve();
		Assert.NotSame(a, c);
		Assert.NotSame(b, c);
		Assert.Equal(1, c.inits);
		// Freeing twice counts as one free. The freed object is the next one handed out: activated
		// a second time, not initialised again.
		a.Free();
		a.Free();
		Assert.False(a.gameObject.activeSelf);
		Assert.Equal(1, a.frees);
		Assert.Same(a, pool.Retrieve());
		Assert.Equal(2, a.activations);
		pool.Clear();
		Assert.False(pool.PoolCreated());
	}

	[Fact]
	public void LayersMeetAndReceiversGetTheOther()
	{
		// Every collider has radius 1, so two meet when their centres lie under 2 apart. Player at
		// 0 meets the enemy at 1.5 and the enemy shot at (1.5, 0.5). The player shot at 1 meets
		// the enemy but not the player. The enemy shot hears only from the player. The coin at -5
		// reaches nothing.
		EngineHost.Reset();
		SceneKit.Add<PolyColliderManager>("manager");
		Receiver rp = new Receiver(), re = new Receiver(), rs = new Receiver(), rc = new Receiver(), rq = new Receiver();
		PolySCollider player = Col(COLLISIONLAYER.PLAYER, 0, 0, rp);
		PolySCollider enemy = Col(COLLISIONLAYER.ENEMY, 1.5f, 0, re);
		PolySCollider shot = Col(COLLISIONLAYER.PLAYERSHOT, 1f, 0, rs);
		PolySCollider coin = Col(COLLISIONLAYER.PICKUP, -5f, 0, rc);
		PolySCollider enemyShot = Col(COLLISIONLAYER.ENEMYSHOT, 1.5f, 0.5f, rq);
		EngineHost.Step();
		Assert.Equal(new PolyCollider[] { enemy, enemyShot }, rp.got);
		Assert.Equal(new PolyCollider[] { player, shot }, re.got);
		Assert.Equal(new PolyCollider[] { enemy }, rs.got);
		Assert.Equal(new PolyCollider[] { player }, rq.got);
		Assert.Empty(rc.got);
		// every frame while they overlap; nothing from disabled or inactive colliders
		EngineHost.Step();
		// Both overlaps still hold on the second step, so the enemy hears from the player and the
		// shot again: 2 + 2 = 4.
		Assert.Equal(4, re.got.Count);
		enemy.enabled = false;
		enemyShot.gameObject.SetActive(false);
		// The coin moves to x 0.5, within reach of the player and the player shot. With the enemy
		// disabled and the enemy shot inactive, only player and coin report each other. The player
		// shot stays empty because it does not meet pickups.
		coin.transform.position = new Vector3(0.5f, 0, 0);
		rp.got.Clear();
		rs.got.Clear();
		EngineHost.Step();
		Assert.Equal(new PolyCollider[] { coin }, rp.got);
		Assert.Equal(new PolyCollider[] { player }, rc.got);
		Assert.Empty(rs.got);
	}

	[Fact]
	public void TapReachesTouchableAsNull()
	{
		EngineHost.Reset();
		SceneKit.Add<PolyColliderManager>("manager");
		// An orthographic camera 10 above the origin looks straight down on a ship plane at ground
		// level. A press at (640, 360) is expected to land on the colliders near the origin.
		Camera cam = SceneKit.Add<Camera>("ortho", null, 0, 10, 0);
		cam.orthographic = true;
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		StaticData.orthoCamera = cam;
		StaticData.currentShipPlane = new Plane(Vector3.up, Vector3.zero);
		Receiver rt = new Receiver(), rs = new Receiver(), re = new Receiver();
		Col(COLLISIONLAYER.TOUCHENEMY, 0, 0, rt);
		Col(COLLISIONLAYER.TOUCHABLE, 0.5f, 0, rs);
		Col(COLLISIONLAYER.ENEMY, 0, 0, re);
		EngineHost.SetMouse(true, new Vector3(640, 360, 0));
		EngineHost.Step();
		// After two steps, each touch collider holds exactly one null event. The enemy collider at
		// the same spot gets none, as it is not a touch layer.
		EngineHost.Step();
		Assert.Equal(new PolyCollider[] { null }, rt.got);
		Assert.Equal(new PolyCollider[] { null }, rs.got);
		Assert.Empty(re.got);
		// a press elsewhere touches nothing
		EngineHost.SetMouse(false, Vector3.zero);
		EngineHost.Step();
		EngineHost.SetMouse(true, new Vector3(1200, 700, 0));
		EngineHost.Step();
		Assert.Single(rt.got);
	}

	[Fact]
	public void RayCastHitTakesNearestOfLayer()
	{
		EngineHost.Reset();
		Receiver r = new Receiver();
		// All four enemies are registered on the one receiver, but only the ray result matters
		// here.
		Col(COLLISIONLAYER.ENEMY, 0, 6, r);
		PolySCollider near = Col(COLLISIONLAYER.ENEMY, 0.5f, 3, r);
		Col(COLLISIONLAYER.ENEMY, 0, -3, r);
		Col(COLLISIONLAYER.ENEMY, 0, 1.5f, r).enabled = false;
		PolySCollider enemyShot = Col(COLLISIONLAYER.ENEMYSHOT, 0, 1, r);
		// The ray runs from the origin along +z. The enemy at z -3 lies behind it and the one at z
		// 1.5 is disabled. The one at (0.5, 3) is within radius 1 of the ray and nearer than z 6.
		// The enemy shot at z 1 is nearer still, yet it is returned only when its own layer is
		// asked for.
		Assert.Same(near, PolyColliderManager.RayCastHit(Vector3.zero, Vector3.forward, 0));
		Assert.Same(enemyShot, PolyColliderManager.RayCastHit(Vector3.zero, Vector3.forward, (int)COLLISIONLAYER.ENEMYSHOT));
		// A ray from x 5 passes every collider by.
		Assert.Null(PolyColliderManager.RayCastHit(new Vector3(5, 0, 0), Vector3.forward, 0));
	}
}
