/*
 * Exercises the game's pieces in a simulated engine, one scenario per test. Each test builds a
 * level or bare objects with the Scenes helpers, moves or hits the ball, advances time with
 * Host.Run or Engine.Frame, then asserts on fields, sounds, colors and positions. The static
 * helpers hold the wiring each piece needs. Objects must exist before time runs, and the timings
 * in the assertions are running sums of the Run durations before them.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class PiecesTests : GameTest
{
	/// <summary>
	/// Records how often a switch turned it on and off, so tests can compare the pair, e.g. (1, 1)
	/// after one full cycle.
	/// </summary>
	class Counter : Switchable
	{
		public int on, off;
		public override void onSwitchOn() { on++; }
		public override void onSwitchOff() { off++; }
	}

	/// <summary>
	/// Builds a size-10 Box at the given point with an AudioSource, a rendered "base" child and a
	/// "model" child set as _powerUpModel. It then adds the power-up T to the same object with the
	/// given duration and a green color.
	/// </summary>
	static T Pad<T>(Vector3 at, float duration) where T : PowerUp
	{
		PowerUpSpawner pad = Scenes.Box<PowerUpSpawner>("Pad", null, at, Vector3.one * 10, true);
		pad.gameObject.AddComponent<AudioSource>();
		Scenes.Make("base", pad.transform, at).AddComponent<Renderer>();
		pad._powerUpModel = Scenes.Make("model", pad.transform, at);
		T powerUp = pad.gameObject.AddComponent<T>();
		powerUp._duration = duration;
		powerUp._powerUpColor = Color.green;
		return powerUp;
	}

	/// <summary>
	/// A 4-unit box whose layer decides how pieces react: these tests use 8 for the floor, 9 for
	/// walls, 11 for exploder targets and 12 to 14 for vine and web pieces.
	/// </summary>
	static GameObject Block(string name, Vector3 at, int layer)
	{
		GameObject block = Scenes.Box<BoxCollider>(name, null, at, Vector3.one * 4, false).gameObject;
		block.layer = layer;
		return block;
	}

	/// <summary>A vine, floor vine or web piece: the collider on a child of the object it breaks.</summary>
	static GameObject Vine(int layer)
	{
		// Each call makes its own "Vine" parent, so breaking one piece leaves the other pieces in
		// place.
		GameObject piece = Block("piece", new Vector3(20, 5, 0), layer);
		piece.transform.parent = new GameObject("Vine").transform;
		return piece;
	}

	static Pylon MakePylon(Vector3 at)
	{
		// Fills every field the pylon reads. playOnAwake is off on both particle systems, so later
		// isPlaying checks only show what the pylon started.
		Pylon pylon = Scenes.Make("Pylon", null, at).AddComponent<Pylon>();
		GameObject model = Scenes.Make("model", pylon.transform, at);
		model.AddComponent<Renderer>();
		model.AddComponent<Animation>();
		pylon._pylonParticle = Scenes.Make("glow", pylon.transform, at).AddComponent<ParticleSystem>();
		pylon._TempleParticle = Scenes.Make("temple", null, Vector3.zero).AddComponent<ParticleSystem>();
		pylon._pylonParticle.playOnAwake = pylon._TempleParticle.playOnAwake = false;
		pylon._TempleTip = pylon._TempleParticle.transform;
		pylon._ballPrefab = Scenes.Ball();
		pylon._onColor = Color.red;
		return pylon;
	}

	/// <summary>
	/// Delivers the message to the ball as though the engine had reported a collision with what's
	/// collider at that relative velocity. It then steps one frame so sounds, spawned effects and
	/// deferred destroys are visible before the caller asserts.
	/// </summary>
	static void Hit(GameObject ball, GameObject what, Vector3 relativeVelocity, string message = "OnCollisionEnter")
	{
		ball.SendMessage(message, new Collision(what.GetComponent<Collider>(), relativeVelocity));
		Engine.Frame(Host.Step);
	}

	/// <summary>
	/// Teleports the ball to (0, 5, z) for each z in turn and runs 0.05 s at each. For example,
	/// Pass(ball, 0, -50) enters a pad at -50 from outside it.
	/// </summary>
	static void Pass(GameObject ball, params float[] zs)
	{
		foreach (float z in zs)
		{
			ball.transform.position = new Vector3(0, 5, z);
			Host.Run(.05f);
		}
	}

	[Fact]
	public void PowerUps_GiveRenewReplaceAndEnd()
	{
		GameObject ball = Host.PlayLevel(1);
		RigidBall rigidBall = ball.GetComponent<RigidBall>();
		Floater floater = Pad<Floater>(new Vector3(0, 5, -50), 6);
		Pad<Ultralight>(new Vector3(0, 5, 50), 3);
		// Entering the Floater pad gives buoyancy 2 and hides the pad model; moving back to 0
		// shows it again.
		Pass(ball, 0, -50);
		Assert.Equal(2, rigidBall._bouyancy);
		Assert.False(floater.GetComponent<PowerUpSpawner>()._powerUpModel.activeSelf);
		Pass(ball, 0);
		Assert.True(floater.GetComponent<PowerUpSpawner>()._powerUpModel.activeSelf);
		// At about 5 s into the 6 s Floater, the ball model's green is still above .1.
		Host.Run(5);
		Assert.True(ball.transform.FindChild("model").renderer.material.GetColor("_AlphaColor").g > .1f);
		// Re-entering the pad near 5.2 s renews the Floater. At about 7.3 s buoyancy is still 2,
		// past the first pickup's end; after 4.5 s more it has reverted to .3.
		Pass(ball, -50, 0);
		Host.Run(2);
		Assert.Equal(2, rigidBall._bouyancy);
		Host.Run(4.5f);
		Assert.Equal(.3f, rigidBall._bouyancy);
		// Picking up Ultralight replaces the Floater: buoyancy stays .3, drag is 5, and after 3.1
		// s, just past its 3 s duration, drag returns to .1.
		Pass(ball, -50, 0, 50);
		Assert.Equal(.3f, rigidBall._bouyancy);
		Assert.Equal(5, ball.rigidbody.drag);
		Host.Run(3.1f);
		Assert.Equal(.1f, ball.rigidbody.drag);
	}

	[Fact]
	public void Exploder_LastsUntilAWallThenRemovesNearbyBlocks()
	{
		GameObject ball = Host.PlayLevel(1);
		// Only layer 11 is in _hitLayers, so near and far are candidates while the wall (9) and
		// floor (8) are not. A duration of 0 still holds for the 10 s run below.
		Pad<Exploder>(new Vector3(0, 5, -50), 0)._hitLayers = 1 << 11;
		GameObject near = Block("near", new Vector3(30, 5, -50), 11), far = Block("far", new Vector3(90, 5, -50), 11);
		GameObject wall = Block("wall", new Vector3(-20, 5, -50), 9), floorBlock = Block("floor", new Vector3(0, -30, -50), 8);
		Pass(ball, -50);
		Host.Run(10);
		// A floor hit at upward speed 100 leaves near standing. A wall hit even at zero speed
		// removes near, 30 units away, but not far at 90 units, nor the wall itself.
		Hit(ball, floorBlock, new Vector3(0, 100, 0));
		Assert.True(near);
		Hit(ball, wall, Vector3.zero);
		Assert.False(near);
		Assert.True(far);
		Assert.True(wall);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		// The ball's second AudioSource collects the one-shot clips; played below reads the same
		// list.
		Assert.Equal("explosion", ball.GetComponents<AudioSource>()[1].oneShots.Last().name);
	}

	[Fact]
	public void BallHits_SoundOrBreakWallsVinesAndWebs()
	{
		GameObject ball = Host.PlayLevel(1);
		List<AudioClip> played = ball.GetComponents<AudioSource>()[1].oneShots;
		GameObject wall = Block("wall", new Vector3(10, 5, 0), 9);
		// Three wall hits at speeds 100, 180 and 30 give only two sounds, soft then hard, so 30
		// makes none.
		Hit(ball, wall, new Vector3(100, 0, 0));
		Hit(ball, wall, new Vector3(180, 0, 0));
		Hit(ball, wall, new Vector3(30, 0, 0));
		Assert.Equal(new[] { "hitWallSoft", "hitWallHard" }, played.Select(c => c.name));

		// Pieces on layers 12, 12, 13, 13 and 14.
		GameObject[] vines = new[] { 12, 12, 13, 13, 14 }.Select(Vine).ToArray();
		// Layer 12 sideways at 50 only sounds and at 80 breaks. Layer 13 vertically at 30 only
		// sounds and at 40 breaks. Layer 14 breaks on exit even at speed 30. The test expects
		// exactly two particleKiller objects afterwards.
		Hit(ball, vines[0], new Vector3(50, 0, 0));
		Hit(ball, vines[1], new Vector3(80, 0, 0));
		Hit(ball, vines[2], new Vector3(0, 30, 0));
		Hit(ball, vines[3], new Vector3(0, 40, 0));
		Hit(ball, vines[4], new Vector3(30, 0, 0), "OnCollisionExit");
		Assert.Equal(new[] { true, false, true, false, false }, vines.Select(v => (bool)v));
		Assert.Equal(new[] { "hitVines", "breakVines", "hitVines", "breakVines", "breakWeb" }, played.Skip(2).Select(c => c.name));
		Assert.Equal(2, Engine.FindObjectsOfType<particleKiller>().Count);
	}

	[Fact]
	public void Ultralight_StopsBreakingVinesAndWebs()
	{
		GameObject ball = Host.PlayLevel(1);
		// While the 10 s Ultralight runs, a vine hit at 200 and a web exit both leave the pieces
		// standing.
		Pad<Ultralight>(new Vector3(0, 5, 50), 10);
		Pass(ball, 50);
		GameObject vine = Vine(12), web = Vine(14);
		Hit(ball, vine, new Vector3(200, 0, 0));
		Hit(ball, web, Vector3.zero, "OnCollisionExit");
		Assert.True(vine && web);
	}

	[Fact]
	public void Switches_PlateHoldsWhileOccupied_OneWayByDirection()
	{
		GameObject ball = Host.PlayLevel(1);
		Counter plateCount = new GameObject("Plated").AddComponent<Counter>(), switchCount = new GameObject("Switched").AddComponent<Counter>();
		PressurePlate plate = Scenes.Box<PressurePlate>("Plate", null, new Vector3(0, 5, 50), new Vector3(20, 4, 20), true);
		Scenes.Make("model", plate.transform, Vector3.zero).AddComponent<Renderer>();
		plate._objectsToSwitch = new List<Switchable> { plateCount };
		OneWaySwitch oneWay = Scenes.Box<OneWaySwitch>("Switch", null, new Vector3(0, 5, 100), new Vector3(10, 10, 2), true);
		oneWay.gameObject.AddComponent<AudioSource>();
		GameObject model = Scenes.Make("model", oneWay.transform, Vector3.zero);
		model.AddComponent<Renderer>();
		model.AddComponent<Animation>();
		oneWay._objectsToSwitch = new List<Switchable> { switchCount };
		// A layer-0 rigidbody block on the plate keeps it occupied. The ball leaving does not
		// switch off, but moving the block away gives (1, 1).
		GameObject block = Block("block", new Vector3(0, 5, 50), 0);
		block.AddComponent<Rigidbody>();
		Pass(ball, 50);
		Assert.Equal((1, 0), (plateCount.on, plateCount.off));
		Pass(ball, 0);
		Assert.Equal((1, 0), (plateCount.on, plateCount.off));
		block.transform.position = Vector3.zero;
		Pass(ball, 0);
		Assert.Equal((1, 1), (plateCount.on, plateCount.off));

		// Crossing the switch at z 100 with z falling does nothing when off. Crossing with z
		// rising turns it on with audio and animation; falling again then turns it off.
		Pass(ball, 103, 90);
		Assert.Equal((0, 0), (switchCount.on, switchCount.off));
		Pass(ball, 97, 110);
		Assert.True(oneWay._on && oneWay.audio.isPlaying && model.GetComponent<Animation>().isPlaying);
		Pass(ball, 103, 90);
		Assert.Equal((1, 1), (switchCount.on, switchCount.off));
		Assert.False(oneWay._on);
	}

	[Fact]
	public void Gate_EasesDownAndBack_ReversingSmoothly()
	{
		// Needs no level. After .1 s the gate is switched down by 20 units: halfway (-10) at .5 s,
		// and at -20 with audio stopped by 1.1 s.
		Gate gate = new GameObject("Gate").AddComponent<Gate>();
		gate.gameObject.AddComponent<AudioSource>();
		gate._amountToMoveDown = 20;
		gate._up = true;
		Host.Run(.1f);
		gate.onSwitchOn();
		Host.Run(.5f);
		Assert.Equal(-10, gate.transform.position.y, 0);
		Host.Run(.6f);
		Assert.Equal(-20, gate.transform.position.y, 0);
		Assert.False(gate.audio.isPlaying);
		// Switching off mid-travel reverses without a jump. Within .3 s y is between -19 and -14,
		// and the next switch-on moves it at most 1 unit in one frame.
		gate.onSwitchOff();
		Host.Run(.3f);
		float y = gate.transform.position.y;
		Assert.InRange(y, -19, -14);
		gate.onSwitchOn();
		Engine.Frame(Host.Step);
		Assert.InRange(gate.transform.position.y, y - 1, y);
		Host.Run(1);
		Assert.Equal(-20, gate.transform.position.y, 0);
		// With _onIsUp set, switching off keeps it at -20; two switch-ons then leave it back at 0.
		gate._onIsUp = true;
		gate.onSwitchOff();
		Host.Run(1.1f);
		Assert.Equal(-20, gate.transform.position.y, 0);
		gate.onSwitchOn();
		Host.Run(1.1f);
		gate.onSwitchOn();
		Host.Run(1.1f);
		Assert.Equal(0, gate.transform.position.y, 0);
	}

	[Fact]
	public void Fan_PushesThePlayerWhileOn_FollowingItsSense()
	{
		GameObject ball = Host.PlayLevel(1);
		FanVolume fan = Scenes.Box<FanVolume>("Fan", null, new Vector3(0, 5, -60), Vector3.one * 20, true);
		fan._fanBlades = Scenes.Make("blades", fan.transform, Vector3.zero).transform;
		fan._windSpeed = 50;
		fan._onIsOn = true;
		// With _onIsOn set, switching on pushes the ball along +x above 10 within .5 s and turns
		// the blades.
		fan.onSwitchOn();
		Pass(ball, -60);
		Host.Run(.5f);
		Assert.True(ball.rigidbody.velocity.x > 10);
		Assert.NotEqual(Vector3.forward, fan._fanBlades.forward);
		// With _onIsOn cleared, the same switch-on stops the push, and a later switch-off leaves
		// _on true.
		fan._onIsOn = false;
		fan.onSwitchOn();
		Engine.Frame(Host.Step);
		ball.rigidbody.velocity = Vector3.zero;
		Host.Run(.5f);
		Assert.Equal(0, ball.rigidbody.velocity.x, 3);
		fan.onSwitchOff();
		Assert.True(fan._on);
	}

	[Fact]
	public void Pylon_FirstSwitchRunsCutscene_LaterLightsAtOnce_OffPutsOut()
	{
		GameObject ball = Host.PlayLevel(1);
		Pylon pylon = MakePylon(new Vector3(0, 5, 200));
		Host.Run(.1f);
		// Times below count from this call. At 2.2 s the camera is under outside control at 100
		// above and 50 behind the pylon, and the ball cannot move. At 6.4 s the glow plays but _on
		// is still false. At 7.5 s the pylon is on with the temple particle playing. By 10.7 s
		// control returns to the player.
		pylon.onSwitchOn();
		Host.Run(2.1f);
		BallCameraController camera = Camera.main.GetComponent<BallCameraController>();
		Assert.True(camera._outsideControl && !ball.GetComponent<RigidBall>()._canMove);
		Assert.Equal(0, Vector3.Distance(camera.transform.position, new Vector3(0, 105, 150)), 0);
		Host.Run(4.2f);
		Assert.True(pylon._pylonParticle.isPlaying && !pylon._on);
		Host.Run(1.1f);
		Assert.True(pylon._on && pylon._TempleParticle.isPlaying);
		Host.Run(3.2f);
		Assert.False(camera._outsideControl);
		Assert.True(ball.GetComponent<RigidBall>()._canMove);
		// Switching off stops everything at once, and a second switch-on lights immediately
		// without taking the camera.
		pylon.onSwitchOff();
		Assert.False(pylon._on || pylon._pylonParticle.isPlaying || pylon._TempleParticle.isPlaying);
		pylon.onSwitchOn();
		Assert.True(pylon._on && !camera._outsideControl);
	}

	[Fact]
	public void BigGate_LightsQuartersAndOpensOnceAllPylonsAreOn()
	{
		Host.PlayLevel(1);
		BigGate gate = new GameObject("BigGate").AddComponent<BigGate>();
		foreach (string side in new[] { "leftSide", "rightSide" })
		{
			Transform half = Scenes.Make(side, gate.transform, Vector3.zero).transform;
			Scenes.Make("upper", half, Vector3.zero).AddComponent<Renderer>();
			Scenes.Make("lower", half, Vector3.zero).AddComponent<Renderer>();
		}
		gate._leftSide = gate.transform.FindChild("leftSide");
		gate._rightSide = gate.transform.FindChild("rightSide");
		gate._amountToMoveApart = 30;
		gate._onColor = Color.red;
		// Four pylons at the corners (±50, 0, ±50); with three on, the left lower quarter is lit,
		// the right upper is not, and the sides stay closed.
		gate._pylons = new[] { -50, 50 }.SelectMany(x => new[] { -50, 50 }.Select(z => MakePylon(new Vector3(x, 0, z)))).ToList();
		gate._pylons.Take(3).ToList().ForEach(p => p._on = true);
		Host.Run(1);
		Assert.True(gate._leftSide.FindChild("lower").renderer.material.GetColor("_AlphaColor").r > .3f);
		Assert.Equal(0, gate._rightSide.FindChild("upper").renderer.material.GetColor("_AlphaColor").r);
		Assert.Equal(Vector3.zero, gate._leftSide.position);
		// The fourth pylon opens the sides 30 units apart within 1.2 s; turning it off again
		// leaves them open.
		gate._pylons[3]._on = true;
		Host.Run(1.2f);
		Assert.Equal(-30, gate._leftSide.position.x, 0);
		Assert.Equal(30, gate._rightSide.position.x, 0);
		gate._pylons[3]._on = false;
		Host.Run(1.2f);
		Assert.Equal(30, gate._rightSide.position.x, 0);
	}

	[Fact]
	public void Water_FloatsABodyAtRestUnderTheSurface_CarriesAndSplashes_TexturesSwayAndTile()
	{
		WaterVolume water = Scenes.Box<WaterVolume>("Water", null, new Vector3(0, -30, 0), new Vector3(25, 1, 50), true);
		water.transform.localScale = new Vector3(4, 20, 2);
		water.GetComponent<BoxCollider>().center = new Vector3(0, .5f, 0);
		water.gameObject.AddComponent<AudioSource>();
		water._volumeHeight = 20;
		water._flowVector = new Vector3(0, 0, 1);
		water._bounceDampening = .08f;
		Renderer surface = Scenes.Make("surface", water.transform, new Vector3(0, -10, 0)).AddComponent<Renderer>();
		surface.gameObject.AddComponent<WaterAnimator>()._direction = 1;
		GameObject roof = Scenes.Make("Roof", null, new Vector3(0, 50, 0));
		roof.transform.localScale = new Vector3(3, 1, 5);
		Scenes.Make("tiles", roof.transform, Vector3.zero).AddComponent<Renderer>();
		roof.AddComponent<roofScaler>();
		SlidingBlock block = Block("block", Vector3.zero, 0).AddComponent<SlidingBlock>();
		block.gameObject.AddComponent<Rigidbody>();
		block._bouyancy = 3;
		Host.Run(1.5f);
		Assert.True(water.audio.isPlaying);
		// The expected volume is the speed of an 8-unit fall, sqrt(2·9.81·8) ≈ 12.5, divided by
		// 80, about .16.
		Assert.Equal(System.Math.Sqrt(2 * 9.81 * 8) / 80, water.audio.volume, 2);
		Host.Run(4.5f);
		// By 6 s the block rests between -17 and -16.4 with vertical speed within .3, and the flow
		// carries it along +z above 3.
		Assert.InRange(block.transform.position.y, -17, -16.4);
		Assert.InRange(block.rigidbody.velocity.y, -.3f, .3f);
		Assert.True(block.rigidbody.velocity.z > 3);
		// The surface texture scale follows the water's x and z scale (4, 2), and its x offset
		// sways as .1·sin(time). The roof tiles take the roof's x and z scale (3, 5).
		Assert.Equal(new Vector2(4, 2), surface.material.mainTextureScale);
		Assert.Equal(.1f * Mathf.Sin(Time.time), surface.material.mainTextureOffset.x, 4);
		Assert.Equal(new Vector2(3, 5), roof.transform.FindChild("tiles").renderer.material.mainTextureScale);
	}

	[Fact]
	public void SlidingBlock_PushedByTiltOrMouse()
	{
		Rigidbody block = Block("block", Vector3.zero, 0).AddComponent<Rigidbody>();
		block.gameObject.AddComponent<SlidingBlock>();
		// A tilt of .1 on y pushes the block along +z. In the editor, a mouse position of (480,
		// 160) pushes it along +x.
		Input.acceleration = new Vector3(0, .1f, 0);
		Host.Run(.5f);
		Assert.True(block.velocity.z > 5);
		Application.isEditor = true;
		Input.mousePosition = new Vector3(480, 160, 0);
		Host.Run(.5f);
		Assert.True(block.velocity.x > 5);
	}

	[Fact]
	public void Effects_RemoveThemselvesWhenDone()
	{
		// A dust cloud still exists at .5 s and is gone by 1.1 s.
		Object.Instantiate(Scenes.Ball().GetComponent<RigidBall>()._dustCloudPrefab);
		Host.Run(.5f);
		Assert.NotNull(GameObject.Find("DustCloud(Clone)"));
		Host.Run(.6f);
		Assert.Null(GameObject.Find("DustCloud(Clone)"));
	}
}
