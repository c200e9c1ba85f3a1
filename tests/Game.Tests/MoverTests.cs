/*
 * Builds bare objects carrying one battle component each, under a camera made for every test, then
 * runs frames and checks aiming, movement, spawning and pushing. Make sets the position and active
 * state before adding the component, so a component on an inactive object gets its fields set
 * first and starts only when the object is activated. Enemy tags an object as Enemy and gives it
 * an empty bulletSpawners array, either on a new object or on a prefab passed in. Faces compares a
 * transform's local up with the direction to a point.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The battle's small movers and helpers, each on a bare object under a portrait camera.
public class MoverTests : GameTest
{
	/// <summary>
	/// Each test gets its own MainCamera at z -10, facing the z = 0 plane where every mover is
	/// placed.
	/// </summary>
	public MoverTests()
	{
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
	}

	static T Make<T>(float x = 0, float y = 0, bool active = true) where T : Component
	{
		var g = new GameObject(typeof(T).Name);
		g.SetActive(active);
		g.transform.position = new Vector3(x, y, 0);
		return g.AddComponent<T>();
	}

	static EnemyAirplane Enemy(float x, float y, GameObject g = null)
	{
		// When g is given, x and y are ignored and the component goes on that object.
		var e = g ? g.AddComponent<EnemyAirplane>() : Make<EnemyAirplane>(x, y);
		e.tag = "Enemy";
		e.bulletSpawners = new BulletSpawner[0];
		return e;
	}

	/// <summary>
	/// A dot product above 0.99 means the up axis is within about 8 degrees of the target.
	/// </summary>
	static bool Faces(Transform t, Vector3 to) => Vector3.Dot(t.up, (to - t.position).normalized) > 0.99f;

	[Fact]
	public void HomingMissileAndGunsTurnToTheirTarget()
	{
		var mark = Enemy(2, 2);
		// Retagged as Player, mark is the only object the missile and the gun can target.
		mark.tag = "Player";
		var near = Enemy(1, -1);
		Enemy(-2.5f, 4.5f);
		var missile = Make<FindTarget>();
		missile.targetTag = "Player";
		var gun = Make<LookAtTarget>(0, -2);
		gun.targetTag = "Player";
		var turret = Make<LookAtTarget>(0, -2);
		// With findNeareast the turret at (0, -2) should pick near at (1, -1), about 1.41 away,
		// over the others at about 4.47 and 6.96.
		turret.findNeareast = true;
		var copy = Make<CopyRotation>();
		copy.target = gun.transform;
		var spine = Make<SkeletonAnimator>();
		// The root bone is turned 10 degrees, so the copied gun bone must read the gun's z angle
		// minus 10, its rotation relative to that parent.
		var root = new Bone { name = "root", rotation = 10 };
		spine.skeleton.bones.AddRange(new[] { root, new Bone { name = "gun", parent = root } });
		var boneCopy = spine.gameObject.AddComponent<CopyRotation>();
		boneCopy.target = gun.transform;
		boneCopy.boneName = "gun";
		Engine.Frame();
		Assert.True(Faces(gun.transform, mark.transform.position));
		Assert.True(Faces(turret.transform, near.transform.position));
		Assert.Equal(gun.transform.rotation, copy.transform.rotation);
		Assert.Equal(gun.transform.rotation.eulerAngles.z - 10, spine.skeleton.FindBone("gun").rotation, 3);
		// Only the bone turns; the spine object's own transform stays unrotated.
		Assert.Equal(Quaternion.identity, spine.transform.rotation);
		// A plain mover would fly straight up past (2, 2).
		Assert.True(Engine.RunUntil(() => (missile.transform.position - mark.transform.position).magnitude < 0.3f, 3));
		// Once its target is inactive, the gun goes back to identity rotation.
		mark.gameObject.SetActive(false);
		Engine.Frame();
		Assert.Equal(Quaternion.identity, gun.transform.rotation);
	}

	[Fact]
	public void FloatersCirclersAndBoostersKeepTheirCourse()
	{
		// The floater starts at x = 5, outside its -1..1 bounds.
		var floater = Make<FloatAround>(5);
		floater.minPosition = new Vector3(-1, -1, 0);
		floater.maxPosition = new Vector3(1, 1, 0);
		var hub = new GameObject("Hub").transform;
		hub.position = new Vector3(1, 1, 0);
		// Parented with world position kept, the orbiter sits 1 unit east of the hub; at speed 90
		// for one second it is expected a quarter turn on, at (1, 2).
		var orbiter = Make<MoveCircle>(2, 1);
		orbiter.transform.SetParent(hub, true);
		orbiter.speed = 90;
		var booster = Make<MoveFastForward>();
		booster.speed = 1;
		var wobble = Make<PPFXRandomPosition>(0, 3);
		wobble.amplitude = wobble.turbulence = new Vector2(0.1f, 0.1f);
		wobble.xAxis = true;
		Engine.Run(0.5f);
		float early = booster.transform.position.y;
		Engine.Run(0.5f);
		// The booster accelerates: it gains more than twice as much height in the second half
		// second as in the first.
		Assert.True(booster.transform.position.y - early > 2 * early);
		Assert.Equal(1, orbiter.transform.position.x, 1);
		Assert.Equal(2, orbiter.transform.position.y, 1);
		Assert.NotEqual(0, wobble.transform.position.x);
		// With only xAxis set, the wobble leaves y at 3.
		Assert.Equal(3, wobble.transform.position.y);
		// Set outside its bounds, the floater is drawn back in while it drifts.
		Engine.Run(10);
		Assert.InRange(floater.transform.position.x, -3, 2.5f);
		Assert.NotEqual(0, floater.transform.position.y);
	}

	[Fact]
	public void EffectsSpawnFireAndPush()
	{
		var near = Make<Rigidbody>(3);
		var far = Make<Rigidbody>(10);
		// near at x = 3 lies inside the radius of 5 and is pushed along +x only; far at x = 10
		// lies outside and does not move.
		near.AddExplosionForce(10, Vector3.zero, 5);
		far.AddExplosionForce(10, Vector3.zero, 5);
		Assert.True(near.velocity.x > 0 && near.velocity.y == 0);
		Assert.Equal(Vector3.zero, far.velocity);

		var pipe = Engine.Prefab("Pipe");
		var fire = Make<FirePipeline>(active: false);
		fire.firePipelinePrefab = pipe;
		// The FirePipeline deactivates its own object after spawning, so each of these two
		// activations spawns a pipe.
		fire.gameObject.SetActive(true);
		fire.gameObject.SetActive(true);
		var pipes = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Pipe(Clone)").ToArray();
		Assert.Equal(2, pipes.Length);
		Assert.Equal(new Vector3(0, -6, 0), pipes[0].position);
		Assert.False(fire.gameObject.activeSelf);

		var gun = Make<BulletSpawner>(0, -2, false);
		gun.bulletPrefab = Engine.Prefab("Shot").AddComponent<Bullet>();
		// Equal minimum and maximum fix the firing rate, and one second of firing is expected to
		// leave 3 to 5 bullets.
		gun.fireMinSpeed = gun.fireMaxSpeed = 0.25f;
		// SelfStart is added while the object is still inactive, so it starts with the spawner on
		// activation.
		gun.gameObject.AddComponent<SelfStart>();
		gun.gameObject.SetActive(true);
		Engine.Run(1);
		Assert.InRange(Object.FindObjectsOfType<Bullet>().Length, 3, 5);
		// Lightning with no plane in sight strikes nothing.
		var bolt = Make<LightningBulletSpawner>(0, -2);
		bolt.bulletPrefab = Engine.Prefab("Bolt").AddComponent<Bullet>();
		bolt.Fire();
		Engine.Run(1);
		Assert.DoesNotContain(Object.FindObjectsOfType<Bullet>(), b => b.name == "Bolt(Clone)");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MeteoritesFallFromAboveScaledToTheStage()
	{
		// Expected health is 10 × 1.1^(2 + 5), about 19.49, with 1.1 being 1 plus
		// healthPointDelta.
		PlayerPrefsManager.selectedLevel = 2;
		PlayerPrefsManager.selectedLevelDifficulty = 1;
		var rock = Enemy(0, 0, Engine.Prefab("Rock"));
		rock.maxHealthPoint = 10;
		rock.healthPointDelta = 0.1f;
		var path = Make<DOTweenPath>();
		path.wps = new List<Vector3> { Vector3.zero, new Vector3(0, -12, 0) };
		path.duration = 2;
		var spawner = path.gameObject.AddComponent<MeteoriteSpawner>();
		spawner.tweenPath = path;
		spawner.meteorites = new Airplane[] { rock };
		// The two offsets put the first meteorite at x = -1 or x = 1.
		spawner.positionOffsets = new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) };
		spawner.Spawner();
		var first = Object.FindObjectsOfType<EnemyAirplane>().Single();
		Assert.Equal("Enemy", first.tag);
		Assert.Equal(10 * Mathf.Pow(1.1f, 2 + 5), first.maxHealthPoint, 3);
		Assert.Contains(first.transform.localScale.x, new[] { 1f, 2f });
		Assert.Equal(1, Mathf.Abs(first.transform.position.x));
		Assert.InRange(first.transform.position.y, 3, 4);
		Engine.Run(1);
		// The path drops 12 units over 2 seconds, so halfway it is below 0 and shortly after the
		// end the meteorite is inactive.
		Assert.True(first.transform.position.y < 0);
		Engine.Run(1.1f);
		Assert.False(first.gameObject.activeSelf);
		// By then the spawner has launched more meteorites, 2 to 4 in all.
		Assert.InRange(Object.FindObjectsOfType<EnemyAirplane>().Length, 2, 4);
	}
}
