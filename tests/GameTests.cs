/*
 * Drives the whole game through Host.Command and Engine.Frame, then checks its scenes, GUI texts,
 * prefs and score-server replies, alongside rule tests that build only a keeper or a jump trigger.
 * The static constructor points http_proxy at a free local port, so every WWW request, whatever
 * host its URL names, goes to the server that RestartServer launches there. StopServer ends that
 * server, also at process exit. Tests run one at a time because they share the engine's static
 * state, the prefs file and the console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game from its splash, as the README's start does, with PlayerPrefs cleared.
public class GameTests
{
	/// <summary>
	/// FreePort binds port 0 so the system picks a free port, then releases it for the server to
	/// take.
	/// </summary>
	static readonly int port = FreePort();
	static Process server;
	readonly StringWriter output = new StringWriter();

	static GameTests()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => StopServer();
	}

	public GameTests()
	{
		// Prefs are cleared and the console captured before Host.Start, so the splash sees no nick
		// and startup logs land in output.
		PlayerPrefs.DeleteAll();
		Console.SetOut(output);
		Host.Start();
	}

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var free = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return free;
	}

	// A new, empty score server, run as the start runs it.
	static void RestartServer()
	{
		StopServer();
		server = Process.Start("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll")} --urls http://127.0.0.1:{port} --Logging:LogLevel:Default=Warning");
		// Tries up to 100 connections 100 ms apart, about 10 s, and returns on the first that is
		// accepted; if none is, the test goes on without a server.
		for (var i = 0; i < 100; i++)
			try { new TcpClient("127.0.0.1", port).Dispose(); return; }
			catch (SocketException) { Thread.Sleep(100); }
	}

	static void StopServer()
	{
		server?.Kill();
		server?.WaitForExit();
	}

	string Run(params string[] commands)
	{
		// The writer keeps every earlier line, so the returned text holds all output since the
		// test began, and Contains can match an earlier frame.
		foreach (var c in commands) output.WriteLine(Host.Command(c));
		return output.ToString();
	}

	// Runs the commands from the main menu, reached from the splash under a saved nick.
	string MainMenu(params string[] commands)
	{
		PlayerPrefs.SetString("NickJugador", "ana");
		// 105 frames, past the splash, which the first test shows still up after 1.9 s and gone by
		// 2.1 s.
		Run("wait 2.1");
		return Run(commands);
	}

	static string Drawn => string.Join(" | ", Engine.drawn);
	static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	static Transform Ball => GameObject.Find("Balon(Clone)")?.transform;
	static ArbitroControl Referee => Find<ArbitroControl>("ArbitroControl");
	static Animation Keeper => Find<Animation>("Portero");

	static void Frames(float seconds)
	{
		// The 0.001 margin stops rounding in the float sum from adding a frame, so Frames(0.96f)
		// runs 48 frames.
		for (var t = 0f; t < seconds - 0.001f; t += Time.deltaTime) Engine.Frame();
	}

	static void Until(Func<bool> done)
	{
		// At most 500 frames, 10 s of game time; it returns without failing if the condition never
		// holds.
		for (var i = 0; i < 500 && !done(); i++) Engine.Frame();
	}

	// The next ball, put where a straight shot goes through the goal's centre before it starts.
	static void NextBall(Transform previous = null)
	{
		Until(() => Ball != null && Ball != previous);
		// From (0, 1.089657, 0), LookAt turns the ball toward PuntoReferencia at (0, 2, 40).
		Ball.position = new Vector3(0, 1.089657f, 0);
		Ball.LookAt(GameObject.Find("PuntoReferencia").transform);
	}

	static void Match()
	{
		PlayerPrefs.SetString("NickJugador", "ana");
		Application.LoadLevel("EscenaJuego");
		NextBall();
	}

	/// <summary>
	/// Straight goes 400 px straight up from the bottom centre; Sideways ends 370 px right and only
	/// 300 px up.
	/// </summary>
	const string Straight = "swipe 200 600 200 200", Sideways = "swipe 20 600 390 300";

	[Fact]
	public void SplashOpensNickWithoutOneElseMainMenu()
	{
		Assert.Contains("[splash]", Run("wait 1.9"));
		Assert.Contains("[menuNick]", Run("wait 0.2"));
		PlayerPrefs.SetString("NickJugador", "ana");
		Host.Start();
		Assert.Contains("[MenuPrincipal]", Run("wait 2.1"));
	}

	[Fact]
	public void NickIsSavedCutTo25AndOpensMainMenuButNotWhenEmpty()
	{
		Assert.Contains("[menuNick]", Run("wait 2.1", "tap 200 455"));
		// 30 characters are typed and 25 are kept. The earlier tap with the field empty left
		// menuNick open.
		Run("type abcdefghijklmnopqrstuvwxyz0123", "tap 200 455");
		Assert.Equal("abcdefghijklmnopqrstuvwxy", PlayerPrefs.GetString("NickJugador"));
		Assert.Equal("MenuPrincipal", Engine.scenes[Engine.scene].name);
	}

	[Fact]
	public void FlagsSwitchTheLanguageAndARestartRemembersIt()
	{
		MainMenu("tap 345 575");
		Assert.StartsWith("fondoEnEn", Drawn);
		Assert.Contains("IdiomaEscogido=1", File.ReadAllText("PlayerPrefs.txt"));
		Host.Start();
		Run("wait 2.1");
		Assert.StartsWith("fondoEnEn", Drawn);
		Run("tap 265 575");
		Assert.StartsWith("fondoEnEs", Drawn);
	}

	[Fact]
	public void PlayShowsTheLoadingScreenThenTheMatch()
	{
		MainMenu("tap 200 222");
		Assert.EndsWith("fondoCargando", Drawn);
		Assert.Contains("[EscenaJuego]", Run("wait 0.2"));
	}

	[Fact]
	public void BestScoreIsShownOnMainMenuAndRanking()
	{
		PlayerPrefs.SetInt("PuntuacionMasAlta", 340);
		MainMenu();
		Assert.Contains("| 340", Drawn);
		Run("tap 200 307");
		Assert.EndsWith("| 340", Drawn);
	}

	[Fact]
	public void MoreGamesOpensTheStore()
	{
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Sample+Developer", MainMenu("tap 200 392"));
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		PlayerPrefs.SetString("NickJugador", "ana");
		Console.SetIn(new StringReader("wait 2.1\ntap 200 477\nwait 1\n"));
		Host.Main();
		Assert.True(Engine.quit);
		// One scene line after "wait 2.1" and one after the tap; the tap sets quit, so "wait 1" is
		// never read.
		Assert.Equal(2, output.ToString().Split("[MenuPrincipal]").Length - 1);
	}

	[Fact]
	public void MainMenuSetsUpTheBannerAndEnablesAds()
	{
		Assert.Contains("Ads enabled: BANNER HORIZONTAL banner of YOUR_AD_UNIT_ID at BOTTOM CENTER_HORIZONTAL", MainMenu());
	}

	[Fact]
	public void CommunicatorLivesOnThroughSceneLoads()
	{
		Assert.Contains("  Communicator", Run("wait 2.1"));
		Assert.Contains("[menuNick]", output.ToString());
	}

	[Fact]
	public void RankingShowsTheBestFromTheServerAndBlanksWithoutIt()
	{
		RestartServer();
		foreach (var (nick, score) in new[] { ("bo", 50), ("ana", 120) })
			Assert.NotEqual("", new WWW($"http://scores.example/admin/Aplicaciones/balonmano.php?nombreJugador={nick}&puntuacionJugador={score}&idUnico=1").text);
		MainMenu("tap 200 307");
		// The server ranks 120 over 50, and the third row stays blank.
		Assert.Contains("| 1 | ana | 120 | 2 | bo | 50 | 3 |  |  | 4 |", Drawn);
		StopServer();
		// With the server stopped, reopening the ranking shows blank rows.
		Run("tap 350 590", "tap 200 307");
		Assert.Contains("| 1 |  |  | 2 |", Drawn);
		Assert.Contains("[MenuPrincipal]", Run("key Escape"));
	}

	[Fact]
	public void ABallIsAimedAndOnlyALongUpwardSwipeShootsIt()
	{
		PlayerPrefs.SetString("NickJugador", "ana");
		Application.LoadLevel("EscenaJuego");
		Until(() => Ball != null);
		var aim = GameObject.Find("PuntoReferencia").transform.position - Ball.position;
		aim.Normalize();
		Assert.True(Vector3.Dot(Ball.forward, aim) > 0.999f);
		Assert.Equal(Ball.position.z - 8, Find<Transform>("Main Camera").position.z, 3);
		Run("swipe 200 300 200 600", "swipe 200 600 200 560");
		Assert.True(Find<Rigidbody>("Balon(Clone)").velocity.z < 1);
		Assert.True(Vector3.Dot(Ball.forward, aim) > 0.9999f);
		Run("swipe 20 600 390 590");
		Assert.Equal(14.9, Mathf.Acos(Vector3.Dot(Ball.forward, aim)) * 180 / Math.PI, 0.1);
		Run(Straight);
		Assert.True(Find<Rigidbody>("Balon(Clone)").velocity.z > 50);
	}

	[Fact]
	public void GoalsScoreTimesTheStreakAndTheFifthInARowWinsABall()
	{
		Match();
		Run(Straight, "wait 0.4");
		Assert.Equal(10, Referee.puntuacionTotal);
		Assert.NotNull(GameObject.Find("+10(Clone)"));
		Run("wait 1");
		Assert.Null(GameObject.Find("+10(Clone)"));
		// With this counter at 4, the next goal is asserted to add 20 points and raise the balls
		// from 5 to 6.
		Referee.golesSeguidosPuntuacion = 4;
		NextBall(Ball);
		Run(Straight, "wait 0.4");
		Assert.Equal(30, Referee.puntuacionTotal);
		Assert.Equal(6, Referee.balonesDisponibles);
	}

	[Fact]
	public void AMissShowsItsSignCostsABallAndEndsTheStreak()
	{
		Match();
		Referee.golesSeguidos = 2;
		Run(Sideways, "wait 0.76");
		Assert.NotNull(GameObject.Find("objetoInvocado"));
		Run("wait 0.8");
		Assert.Equal((4, 0, 0), (Referee.balonesDisponibles, Referee.golesSeguidos, Referee.puntuacionTotal));
		Assert.NotNull(Ball);
	}

	[Fact]
	public void GameOverSavesAndSendsTheScoreThenRestartsOrExits()
	{
		RestartServer();
		Match();
		Referee.balonesDisponibles = 1;
		Referee.puntuacionTotal = 70;
		Run(Sideways, "wait 1.6");
		Assert.Equal(70, PlayerPrefs.GetInt("PuntuacionMasAlta"));
		Assert.Contains("fondoGameOver | 70 | 70", Drawn);
		Assert.Equal("1", Referee.textoRank);
		Assert.Equal("ana-70", new WWW("http://ranking.example/admin/Aplicaciones/balonmano.php?consulta=mejores").text);
		Run("tap 200 437");
		Assert.Equal((5, false), (Referee.balonesDisponibles, Referee.gameOver));
		Referee.GameOver();
		Assert.Contains("[MenuPrincipal]", Run("tap 200 497"));
	}

	[Fact]
	public void HudShowsPointsAndBalls()
	{
		Match();
		Run("wait 0.02");
		Assert.Equal("texturaPuntuacion | texturaGoles | P: 0 | B: 5", Drawn);
	}

	[Fact]
	public void AShotThroughPlanoIA2_2SendsTheKeeperRightWithTheLowDiveThenIdle()
	{
		Match();
		Run(Straight);
		Until(() => Keeper.IsPlaying("animacionLanzarseDerechaBajo"));
		Assert.True(Keeper.transform.position.x < -0.9f);
		Run("wait 2");
		Assert.True(Keeper.IsPlaying("animacionQuieto"));
	}

	[Fact]
	public void AFastBallThroughAJumpTriggerMakesTheKeeperDiveThatSide()
	{
		Match();
		Run("swipe 200 600 230 200");
		var keeper = Find<GoalKeeper_Script>("Portero");
		Until(() => Ball.position.z > 37);
		Assert.Equal(GoalKeeper_Script.GoalKeeper_State.JUMP_LEFT, keeper.state);
		Assert.True(Keeper.IsPlaying("portero_despeje_lateral_izquierdo_alto"));
	}

	[Fact]
	public void AKeeperLeavingHisAreaWalksBackToHisStartingSpot()
	{
		Match();
		Run("swipe 200 600 230 200");
		var keeper = Find<GoalKeeper_Script>("Portero");
		Until(() => keeper.state == GoalKeeper_Script.GoalKeeper_State.GO_ORIGIN && keeper.transform.position.x > 2.5f);
		Run("wait 1");
		Assert.Equal("(0.00, 1.00, 38.50)", keeper.transform.position.ToString());
	}

	// Rule tests: only the objects the scripts look up, built through the stand-in.
	[Fact]
	public void PorteroSavesFrontallyOrDivesFarLeftHighThenIdlesHalfASecondAfter()
	{
		var keeper = new GameObject("Portero");
		var animation = keeper.AddComponent<Animation>();
		var portero = keeper.AddComponent<Portero>();
		for (var i = 0; i < 6; i++) portero.animaciones[i] = new AnimationClip { length = 0.5f };
		Engine.Frame();
		portero.LanzarPortero(0, 2, 1);
		Engine.Frame();
		Assert.Equal(2.240015f, keeper.transform.position.x);
		Assert.True(animation.IsPlaying("animacionLanzarseIzquierdaAlto"));
		portero.LanzarPortero(1, 0, 0);
		Engine.Frame();
		Assert.Equal(0, keeper.transform.position.x);
		Assert.True(animation.IsPlaying("animacionParadaFrontal"));
		Frames(0.96f);
		Assert.False(animation.isPlaying);
		Frames(0.04f);
		Assert.True(animation.IsPlaying("animacionQuieto"));
	}

	[Fact]
	public void GoalKeeperJumpIgnoresASlowBallOrOneMovingAway()
	{
		var keeper = new GameObject("Portero").AddComponent<GoalKeeper_Script>();
		keeper.transform.rotation = Quaternion.Euler(0, 180, 0);
		var jump = new GameObject("SaltoLeft") { tag = "GoalKeeper_Jump_Left" };
		jump.AddComponent<Collider>().isTrigger = true;
		jump.AddComponent<GoalKeeperJump>().goalKeeper = keeper;
		foreach (var velocity in new[] { new Vector3(0, 0, 4), new Vector3(0, 0, -50) })
		{
			var ball = new GameObject("Balon") { tag = "Ball" };
			ball.AddComponent<Collider>();
			ball.AddComponent<Rigidbody>().velocity = velocity;
			// Starting one frame's travel short of the trigger at the origin, each ball lands at z
			// 0 after the frame moves it: z -0.08 at speed 4, or z 1 at speed -50.
			ball.transform.position = new Vector3(0, 0, -velocity.z * Time.deltaTime);
			Engine.Frame();
			// The jump trigger is expected to log the ball's speed, 4 or 50, whether or not the
			// keeper jumps.
			Assert.Contains("speed " + velocity.magnitude, output.ToString());
			Assert.Equal(GoalKeeper_Script.GoalKeeper_State.GO_ORIGIN, keeper.state);
			UnityEngine.Object.Destroy(ball);
		}
	}
}
