// The host's part: builds the game's scenes in code as the Unity scenes hold them, runs the frames, reads the
// player's commands from standard input and prints, as text in place of a picture, what the game shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Builds the first scene, then answers one command per input line until input ends or the game
	/// sets Engine.quit. Quit is checked before the next read, so lines after the frame that quits
	/// are never read.
	/// </summary>
	public static void Main()
	{
		Start();
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
			Console.WriteLine(Command(line));
	}

	public static void Start()
	{
		Screen.width = 400;
		Screen.height = 640;
		Engine.quit = false;
		// Load keeps objects marked by DontDestroyOnLoad, so they are cleared here to let a second
		// Start, as the tests do, begin from an empty world.
		Engine.objects.Clear();
		// The list order gives the scene indices that Application.LoadLevel(int) and loadedLevel
		// use, so Load(0) builds splash.
		Engine.scenes = new() { ("splash", Splash), ("menuNick", Nick), ("MenuPrincipal", Principal), ("MenuRanking", Ranking), ("EscenaJuego", Juego) };
		Engine.Load(0);
	}

	public static string Command(string line)
	{
		// The first word picks the command and the rest stays whole for type. Numbers that fail to
		// parse count as 0, so "tap 10 x" becomes a tap at (10, 0).
		var words = line.Trim().Split(' ', 2);
		float[] n = words.Length < 2 ? new float[0] : words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries)
			.Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
		switch (words[0])
		{
			case "wait" when n.Length == 1:
				// Frames are a fixed 0.02 s, so "wait 2.1" runs 105 frames and "wait 0.4" runs 20.
				for (var i = 0; i < Math.Round(n[0] / Time.deltaTime); i++) Engine.Frame();
				break;
			case "tap" when n.Length == 2:
				Engine.click = new Vector2(n[0], n[1]);
				Engine.Frame();
				// Input lasts one frame. The first frame delivers it and may load a new scene at
				// its end; the second redraws the GUI, so the printed list shows the result.
				Engine.Frame();
				break;
			case "type" when words.Length == 2:
				Engine.typed = words[1];
				Engine.Frame();
				Engine.Frame();
				break;
			case "key" when words.Length == 2 && words[1] == "Escape":
				Engine.key = KeyCode.Escape;
				Engine.Frame();
				Engine.Frame();
				break;
			case "swipe" when n.Length == 4:
				for (var i = 0; i <= 6; i++)
				{
					// Seven frames: f is 0, 0.2, and so on up to 1, and stays 1 for the last, so
					// the Ended touch sits on the end point. The y is flipped because commands
					// count from the top like the GUI while touches count from the bottom, so
					// "swipe 200 600 200 200" moves from (200, 40) to (200, 440).
					var f = Math.Min(i, 5) / 5f;
					var phase = i == 0 ? TouchPhase.Began : i == 6 ? TouchPhase.Ended : TouchPhase.Moved;
					Input.touches = new[] { new Touch { phase = phase, position = new Vector2(n[0] + (n[2] - n[0]) * f, Screen.height - n[1] - (n[3] - n[1]) * f) } };
					Engine.Frame();
				}
				break;
			default:
				// A bad or unknown command runs no frame and returns only the usage text.
				return "commands: wait S | tap X Y | type TEXT | swipe X0 Y0 X1 Y1 | key Escape";
		}
		// Prints the current scene, the GUI texts of the last frame and each object's position,
		// with the clip its Animation is playing.
		return $"[{Engine.scenes[Engine.scene].name}] GUI: {string.Join(" | ", Engine.drawn)}\n" + string.Join("\n", Engine.objects.Select(o =>
			$"  {o.name} {o.transform.position}" + (o.animation is Animation a && a.isPlaying ? " playing " + a.playing : "")));
	}

	// As the inspector holds them: public strings empty, styles made, textures blank and named after their field.
	static T Add<T>(GameObject go) where T : Component, new()
	{
		// AddComponent has already sent Awake, so Awake sees these fields still null. Only
		// reference fields left null are filled; all others keep the values the class gives them.
		var c = go.AddComponent<T>();
		foreach (var f in typeof(T).GetFields().Where(f => f.GetValue(c) == null))
			if (f.FieldType == typeof(string)) f.SetValue(c, "");
			else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle());
			else if (f.FieldType == typeof(Texture2D)) f.SetValue(c, new Texture2D { name = f.Name });
		return c;
	}

	static void Splash()
	{
		Add<ScriptLogo>(new GameObject("Logo"));
		Add<Communicator>(new GameObject("Communicator"));
	}

	static void Nick() => Add<MenuNick>(new GameObject("MenuNick"));

	static void Principal()
	{
		Add<MenuPrincipal>(new GameObject("MenuPrincipal"));
		Add<AdvertisementManager>(new GameObject("AdvertisementManager"));
	}

	static void Ranking() => Add<MenuRanking>(new GameObject("MenuRanking"));

	static GameObject Place(GameObject go, float x, float y, float z)
	{
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// A trigger box in the goal's height, where shots cross it.
	static GameObject Zone(string name, float x, float z, float width)
	{
		// Centred at y 2 with height 4, each zone spans y 0 to 4 and 3 units in z.
		var collider = Place(new GameObject(name), x, 2, z).AddComponent<Collider>();
		collider.isTrigger = true;
		collider.size = new Vector3(width, 4, 3);
		return collider.gameObject;
	}

	static AnimationClip Clip(float length) => new AnimationClip { length = length };

	// The shooter stands between z 0 and 12.5; the goal, 4.2 wide and 4 high, at z 40.
	static void Juego()
	{
		var camera = new GameObject("Main Camera");
		Place(new GameObject("PuntoReferencia"), 0, 2, 40);

		var keeper = Place(new GameObject("Portero") { tag = "GoalKeeper" }, 0, 1, 38.5f);
		// Turned 180 degrees about y, the keeper faces -z toward the shooter, so his own left is
		// +x.
		keeper.transform.rotation = Quaternion.Euler(0, 180, 0);
		var clips = keeper.AddComponent<Animation>();
		clips.AddClip(Clip(0.8f), "portero_despeje_lateral_izquierdo_alto");
		clips.AddClip(Clip(0.8f), "portero_despeje_lateral_derecho_alto");
		Add<Portero>(keeper).animaciones = new[] { Clip(1), Clip(0.8f), Clip(0.8f), Clip(0.8f), Clip(0.8f), Clip(0.6f) };
		var goalKeeper = Add<GoalKeeper_Script>(keeper);
		keeper.AddComponent<Collider>();

		Add<Area_Script>(Zone("AreaPortero", 0, 38.5f, 5));
		foreach (var (side, x) in new[] { ("Left", 3f), ("Right", -3f) })
		{
			// Width 6 at x 3 or -3 puts SaltoLeft over x 0 to 6 and SaltoRight over -6 to 0,
			// matching +x as the keeper's left.
			var jump = Zone("Salto" + side, x, 35.5f, 6);
			jump.tag = "GoalKeeper_Jump_" + side;
			Add<GoalKeeperJump>(jump).goalKeeper = goalKeeper;
		}
		// The goal mouth: 10 in the centre, 30 beside it, 50 by the posts.
		foreach (var (points, x) in new[] { (50, -1.75f), (30, -1.05f), (10, 0f), (30, 1.05f), (50, 1.75f) })
			Zone("PorteriaGol" + points, x, 41.5f, points == 10 ? 1.4f : 0.7f);
		// These two zones are 60 wide, one across the pitch at z 21.5 and one behind the goal at
		// 47.5. The goal-mouth zones before them, 1.4 wide in the centre and 0.7 each beside it,
		// tile x from -2.1 to 2.1.
		Zone("PlanoIA2_2", 0, 21.5f, 60);
		Zone("PlanoIAFinalColision", 0, 47.5f, 60);

		// Prefab takes the ball out of the scene, so this template itself never updates or
		// triggers; an Instantiate copy of it is named Balon(Clone).
		var ball = Engine.Prefab(new GameObject("Balon") { tag = "Ball" });
		ball.AddComponent<Rigidbody>().mass = 2;
		ball.AddComponent<Collider>();
		Add<ControladorTouch>(ball).cartelMiss = Engine.Prefab(new GameObject("Miss"));
		var bounces = Add<ControladorRebotes>(ball);
		bounces.puntuacion10 = Engine.Prefab(new GameObject("+10"));
		bounces.puntuacion30 = Engine.Prefab(new GameObject("+30"));
		bounces.puntuacion50 = Engine.Prefab(new GameObject("+50"));

		var referee = Add<ArbitroControl>(new GameObject("ArbitroControl"));
		referee.balon = ball;
		referee.camaraPricipal = camera;
	}
}
