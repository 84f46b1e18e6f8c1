using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh player: no objects, time at zero, prefs in a new temp folder, and the
/// game's static state as it was before the first test (a game process plays one session; the tests
/// play many in one process).
/// </summary>
public abstract class PlayerTest : IDisposable
{
	protected readonly string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	static readonly List<(FieldInfo field, object value)> s_Statics = Snapshot();

	protected PlayerTest()
	{
		PlayerLoop.Reset();
		RestoreStatics();
		Application.persistentDataPath = DataPath;
	}

	/// <summary>The player quit and started again on this device: its files kept, its objects and static state new.</summary>
	protected void RestartPlayer()
	{
		PlayerLoop.Reset();
		RestoreStatics();
		Application.persistentDataPath = DataPath;
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		PlayerLoop.SceneBuilder = null;
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	static List<(FieldInfo, object)> Snapshot()
	{
		var list = new List<(FieldInfo, object)>();
		// The game's own types and the plugins' (a purchase the billing stand-in holds is owned only in the process that made it).
		var types = typeof(GUIController).Assembly.GetTypes().Concat(typeof(GoogleIAB).Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
		// Every static initializer runs first, so one that subscribes to the bus is in the bus's first contents.
		foreach (var type in types) RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		foreach (var type in types)
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral) list.Add((f, Copy(f.GetValue(null))));
		return list;
	}

	static object Copy(object value)
	{
		if (value is Array || value == null || value.GetType().GetConstructor(Type.EmptyTypes) == null) return value;
		if (value is IList list) { var copy = (IList)Activator.CreateInstance(value.GetType()); foreach (var e in list) copy.Add(e); return copy; }
		if (value is IDictionary dict) { var copy = (IDictionary)Activator.CreateInstance(value.GetType()); foreach (DictionaryEntry e in dict) copy.Add(e.Key, e.Value); return copy; }
		return value;
	}

	/// <summary>Puts each static field back; a collection gets its first contents again, a singleton made by a static initializer is made anew.</summary>
	static void RestoreStatics()
	{
		foreach (var (field, value) in s_Statics)
		{
			if (field.IsInitOnly)
			{
				if (field.GetValue(null) is IList list && !list.IsFixedSize && value is IList firstList) { list.Clear(); foreach (var e in firstList) list.Add(e); }
				else if (field.GetValue(null) is IDictionary dict && value is IDictionary firstDict) { dict.Clear(); foreach (DictionaryEntry e in firstDict) dict.Add(e.Key, e.Value); }
				continue;
			}
			object restored = Copy(value);
			// A singleton its class makes when first asked for (through Instance) is made again, from this player's prefs.
			if (field.IsPrivate && value != null && value.GetType() == field.DeclaringType && !(value is UnityEngine.Object) && field.DeclaringType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static) != null) restored = null;
			if (value is Component c && c == null)
				restored = new GameObject(c.GetType().Name).AddComponent(c.GetType());
			field.SetValue(null, restored);
		}
	}
}

/// <summary>A test against the game's server stand-in, started on a free loopback port; the game reads its address from GAME_SERVER_URL.</summary>
public abstract class ServerTest : PlayerTest
{
	protected readonly GameServer server = GameServer.Start(0);

	protected ServerTest()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
	}

	// A drag to the right with the left button held down (released by the caller).
	protected static void DragRight()
	{
		Input.mousePosition = new Vector3(600, 300, 0);
		Input.SetMouseButton(0, false);
		PlayerLoop.RunFrame();
		for (int i = 1; i <= 5; i++)
		{
			Input.mousePosition = new Vector3(600 + 20 * i, 300, 0);
			PlayerLoop.RunFrame();
		}
	}

	/// <summary>Runs frames until done, for 20 seconds at most; answers whether it is done.</summary>
	protected static bool RunUntil(Func<bool> done)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 20)
		{
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	/// <summary>The menu scene started by the host, connected to the server.</summary>
	protected GUIController StartMenu()
	{
		GameHost.Start(DataPath);
		RunUntil(() => GUIController.Instance != null && NetworkController.IsConnected);
		return GUIController.Instance;
	}

	/// <summary>The menu with a player signed up and named, as the sign-up and name screens leave it.</summary>
	protected GUIController SignIn(string name)
	{
		var gui = StartMenu();
		var signup = gui.viewSignup.GetComponent<LoginForm>();
		signup.Mode = LoginForm.Methods.Signup;
		signup.email = "player@example.org";
		signup.password = "secret";
		signup.SM_OnSubmit();
		RunUntil(() => PlayerPrefsExt.GetEncryptedInt("userId") != 0);
		if (name.Length > 0)
		{
			gui.viewName.GetComponent<NameForm>().Username.value = name;
			gui.viewName.GetComponent<NameForm>().SM_OnSubmit();
			// The name's answer sends the profile up again; it is answered before the player goes on, or the
			// server could take it after a later upload and keep its older values.
			RunUntil(() => NetworkController.IsComplete && NicknamesController.GetPlayerNickname() == name && NetworkController.Instance.GetComponent<Request>() == null);
		}
		return gui;
	}

	/// <summary>
	/// A new hot-seat match: a player with the free team (taken on another device), on the menu's hot-seat screen as
	/// its button opens it, its New game confirmed; each player names themself on the setup screen, goes Next and
	/// plays with no extra card. It is played on the shipped map, or on the grid of the JSON given (width, high, items,
	/// blocked), which the map the match picks (the team's environment's) is given first.
	/// </summary>
	protected GUIController NewHotSeatGame(string grid = null)
	{
		var gui = SignIn("Anna");
		if (grid != null)
			GameMapCacheManager.Instance.GetMapConfigByUID(MapEnvironment.DEFAULT_ENVIRONMENT_UID).gridConfig = grid.hashtableFromJson().toObject<GridConfig>();
		new OtherPlayer(server, "player@example.org", "secret").Call("shop/purchase", "sku", "team_1_pirates", "quantity", "1");
		ShopController.Instance.UpdateNow();
		RunUntil(() => gui.isAnyTeamBought());
		gui.SendMessage("SM_MilitaryPatches");
		gui.viewHotSeat.GetComponent<HotSeatForm>().SM_StartNewGame();
		UnityEngine.Object.FindObjectOfType<ConfirmPopup>().SendMessage("DM_OnChoice1");
		for (int player = 1; player <= 2; player++)
		{
			Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == "Setup"));
			var setup = gui.viewSetup.GetComponent<SetupForm>();
			setup.nickName.value = "Player " + player;
			setup.SM_NextGame();
			PlayerLoop.RunFrames(5);
			gui.viewExtraCards.GetComponent<ExtraCardsScreen>().SM_PlayGame();
			PlayerLoop.RunFrames(5);
		}
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		PlayerLoop.RunFrames(10);
		return gui;
	}
}

/// <summary>Another player on an installation of its own, calling the server's methods with plain forms.</summary>
public class OtherPlayer
{
	static readonly HttpClient http = new HttpClient();
	readonly string url;
	readonly string install = Guid.NewGuid().ToString("N");

	public OtherPlayer(GameServer server, string name)
	{
		url = server.BaseUrl;
		Call("user/signup", "email", name + "@example.org", "password", "secret");
		Call("user/name", "userName", name);
	}

	/// <summary>An account's own player on another installation, signed in by e-mail and password.</summary>
	public OtherPlayer(GameServer server, string email, string password)
	{
		url = server.BaseUrl;
		Call("user/login", "email", email, "password", password);
	}

	public JsonElement Call(string method, params string[] fields)
	{
		var form = new Dictionary<string, string> { { StringTable.Get(1168641522), install } };
		for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		var reply = http.PostAsync(url + method, new FormUrlEncodedContent(form)).Result;
		return JsonDocument.Parse(reply.Content.ReadAsStringAsync().Result).RootElement;
	}
}
