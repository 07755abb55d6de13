/*
 * Builds in code the scene contents and prefabs that the game scripts expect. Install maps scene
 * index 0 to the menu builder and indexes 1 to Levels to one shared level builder, and registers
 * the PauseUI and EndLevelUI prefabs under their Resources paths. The scene entries are the
 * builder methods themselves, not built objects. Ball and BallCamera build their prefabs once and
 * cache them, so every level's spawn point refers to the same two assets. Make and Box are the
 * helpers everything else places objects with.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// What the Unity editor's scenes and prefabs would hold, built in code: the menu (index 0),
	/// three small levels (1 to 3) and the prefabs the scripts load or instantiate.
	/// </summary>
	public static class Scenes
	{
		public const int Levels = 3;
		/// <summary>
		/// Ball puts this same layer's bit into the ball's floor mask, so the two must change
		/// together.
		/// </summary>
		public const int FloorLayer = 8;

		/// <summary>Registers the scenes and the Resources prefabs with the engine stand-in.</summary>
		public static void Install()
		{
			Engine.Scenes[0] = Menu;
			// Every level uses the same builder, so levels 1 to 3 are identical.
			for (int level = 1; level <= Levels; level++) Engine.Scenes[level] = Level;
			Engine.Resources["Prefabs/PauseUI"] = Engine.Asset(MenuPrefab<PauseMenu>("PauseUI"));
			Engine.Resources["Prefabs/EndLevelUI"] = Engine.Asset(MenuPrefab<EndLevelMenu>("EndLevelUI"));
		}

		public static GameObject Make(string name, Transform parent, Vector3 position)
		{
			GameObject g = new GameObject(name);
			g.transform.parent = parent;
			g.transform.position = position;
			return g;
		}

		public static T Box<T>(string name, Transform parent, Vector3 position, Vector3 size, bool trigger) where T : Component
		{
			GameObject g = Make(name, parent, position);
			BoxCollider box = g.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return box as T ?? g.AddComponent<T>();
		}

		static UIToolkit Toolkit(string name, Transform parent)
		{
			return Make(name, parent, Vector3.zero).AddComponent<UIToolkit>();
		}

		static void Menu()
		{
			// Program looks for an object named "UI" to tell that the menu is back, so this root's
			// name matters.
			GameObject ui = new GameObject("UI");
			ui.AddComponent<UI>();
			MainMenu menu = ui.AddComponent<MainMenu>();
			menu._backgroundToolKit = Toolkit("Background", ui.transform);
			menu._titleToolKit = Toolkit("Title", ui.transform);
			menu._mainMenuToolKit = Toolkit("MainMenu", ui.transform);
			menu._levelMenuToolKit = Toolkit("LevelMenu", ui.transform);
			menu._textToolKit = Toolkit("Text", ui.transform);
			Make("UICamera", null, new Vector3(0, 0, -10)).AddComponent<Camera>();
			GameObject camera = new GameObject("Menu Camera");
			camera.AddComponent<Camera>();
			// The menu music starts here while the scene is built, not from a script.
			camera.AddComponent<AudioSource>().Play();
			camera.AddComponent<AudioListener>();
			menu._menuCam = camera.AddComponent<cameraKiller>();
		}

		/// <summary>A root with UI, and a child holding the menu script with its two toolkits.</summary>
		static GameObject MenuPrefab<T>(string name) where T : MonoBehaviour
		{
			GameObject root = new GameObject(name);
			root.AddComponent<UI>();
			GameObject holder = Make("Menu", root.transform, Vector3.zero);
			T menu = holder.AddComponent<T>();
			// The fields are found by name through reflection, so T must declare public
			// _endLevelToolkit and _textToolkit fields; for any other T, GetField gives null and
			// SetValue then throws.
			typeof(T).GetField("_endLevelToolkit").SetValue(menu, Toolkit("Sprites", holder.transform));
			typeof(T).GetField("_textToolkit").SetValue(menu, Toolkit("Text", holder.transform));
			return root;
		}

		/// <summary>A LevelPieces root with the spawn pad, a floor, a star and a goal; a light beside it.</summary>
		static void Level()
		{
			Transform pieces = new GameObject("LevelPieces").transform;
			SpawnPoint spawn = Make("SpawnPoint", pieces, Vector3.zero).AddComponent<SpawnPoint>();
			spawn._ballPrefab = Ball();
			spawn._cameraPrefab = BallCamera();
			spawn._spawnHeight = 5;
			spawn._spiralRadius = 100;
			// The floor is centred at y -1 with height 2, so its top face lies at y 0, and its
			// layer puts it inside the ball's floor mask.
			Box<BoxCollider>("Floor", pieces, new Vector3(0, -1, 0), new Vector3(1000, 2, 1000), false).gameObject.layer = FloorLayer;
			LevelStar star = Box<LevelStar>("Star", pieces, new Vector3(60, 5, 0), new Vector3(8, 8, 8), true);
			// The model child is placed at the star's own position, (60, 5, 0).
			star._starObject = Make("model", star.transform, star.transform.position).transform;
			star._rotationSpeed = 90;
			star.gameObject.AddComponent<AudioSource>();
			// The goal's trigger box is 20 units wide and sits at x 120, twice as far from the
			// spawn pad as the star.
			LevelGoal goal = Box<LevelGoal>("Goal", pieces, new Vector3(120, 5, 0), new Vector3(20, 20, 20), true);
			goal._fallThreshold = 2;
			goal._cameraTargetHeight = 60;
			new GameObject("Directional light");
		}

		/// <summary>
		/// These hold the cached prefabs; the bool checks in Ball and BallCamera also treat a
		/// destroyed cache as missing and rebuild it.
		/// </summary>
		static GameObject _ball, _camera;

		public static GameObject Ball()
		{
			if (_ball) return _ball;
			GameObject ball = new GameObject("Ball") { tag = "Player" };
			Rigidbody body = ball.AddComponent<Rigidbody>();
			body.drag = .1f;
			ball.AddComponent<SphereCollider>().radius = 5;
			ball.AddComponent<AudioSource>();
			// GetComponent<AudioSource> and the audio property return only the first of these two
			// sources.
			ball.AddComponent<AudioSource>();
			Make("model", ball.transform, Vector3.zero).AddComponent<Renderer>();
			RigidBall rigidBall = ball.AddComponent<RigidBall>();
			rigidBall._accelerometerMultiplier = 40;
			rigidBall._mouseMultiplier = 40;
			rigidBall._wallBreakSpeed = 60;
			rigidBall._floorBreakSpeed = 40;
			rigidBall._floorCheckDist = 10;
			// Shift binds tighter than |, so the mask sets bits 8, 10, 13 and 14: 256 + 1024 +
			// 8192 + 16384 = 25856. Of these, only layer 8 is given to an object built here.
			rigidBall._floorLayers = 1 << FloorLayer | 1 << 10 | 1 << 13 | 1 << 14;
			rigidBall._bouyancy = .3f;
			rigidBall._starCollectColor = new Color(1, 1, .5f, 1);
			rigidBall._explosionPrefab = Effect("Explosion");
			rigidBall._dustCloudPrefab = Effect("DustCloud");
			rigidBall._hitWallHardClip = new AudioClip("hitWallHard");
			rigidBall._hitWallSoftClip = new AudioClip("hitWallSoft");
			rigidBall._breakVinesClip = new AudioClip("breakVines");
			rigidBall._hitVinesClip = new AudioClip("hitVines");
			rigidBall._explosionClip = new AudioClip("explosion");
			rigidBall._rollOnWeb = new AudioClip("rollOnWeb");
			rigidBall._breakWeb = new AudioClip("breakWeb");
			return _ball = Engine.Asset(ball);
		}

		static GameObject Effect(string name)
		{
			GameObject effect = new GameObject(name);
			effect.AddComponent<ParticleSystem>().duration = 1;
			effect.AddComponent<particleKiller>();
			return Engine.Asset(effect);
		}

		public static GameObject BallCamera()
		{
			if (_camera) return _camera;
			// This is the tag that Camera.main searches for.
			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.AddComponent<Skybox>();
			camera.AddComponent<AudioSource>();
			BallCameraController controller = camera.AddComponent<BallCameraController>();
			controller._blackFader = Make("Fader", camera.transform, Vector3.zero).transform;
			controller._blackFader.gameObject.AddComponent<Renderer>();
			controller._cameraHeight = 150;
			controller._chaseSpeed = 5;
			controller._zoomMultiplier = .5f;
			controller._skySkybox = new Material { name = "Sky" };
			controller._underSkybox = new Material { name = "Under" };
			controller._coreSkybox = new Material { name = "Core" };
			controller._track1 = new AudioClip("track1");
			controller._track2 = new AudioClip("track2");
			controller._track3 = new AudioClip("track3");
			controller._track50 = new AudioClip("track50");
			controller._track100 = new AudioClip("track100");
			return _camera = Engine.Asset(camera);
		}
	}
}
