// Test helpers: drive the game as the example host does — load a scene through the engine
// stand-in, send a button's message, step simulated time, read what the player sees or hears.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Shared helpers for every test. They all drive one static engine and one static server, which is
/// why the assembly turns off parallel test runs.
/// </summary>
public static class Play {
	static IDisposable server;

	/// <summary>A fresh engine with its own save folder, at the given scene.</summary>
	public static void Boot (string scene, string saveDir = null) {
		// The server is started once per test process; later Boots reuse it.
		if (server == null) {
			// The port is read from the game's own server setting, so the game's requests reach
			// this server.
			int port = new Uri (Resources.Load<TextAsset> ("Settings/ServerUrl").text.Trim ()).Port;	// the game's setting
			// The stream is only a non-null placeholder, so later Boots do not try to start the
			// server again.
			try { server = Server.Start (port); } catch (Exception) { server = new MemoryStream (); }	// already served here
		}
		// The reset comes before the save path and the scene load, so no state from an earlier
		// test reaches the new scene.
		Engine.Reset ();
		// Without a folder each Boot gets a unique empty one, so no save carries over. Passing the
		// same folder twice lets the second Boot read the first one's save.
		Application.persistentDataPath = saveDir ?? Path.Combine (Path.GetTempPath (), "sakura-tests", Guid.NewGuid ().ToString ("N"));
		SceneManager.LoadScene (scene);
		Engine.Run (1f);
	}

	/// <summary>The game scene at a scene key, entered as Continue and the stage select enter it.</summary>
	public static void Enter (string sceneKey) {
		// Boots only when no game data exists yet; otherwise the current flags and items are kept.
		if (GameData.Instance == null) Boot ("Black");
		GameData.Instance.SceneString = sceneKey;
		GlobalObject.LoadLevelWithString (define.SceneNameGame, define.SceneOptGame);
		Engine.Run (2f);
	}

	/// <summary>A fresh game with these flags set, in the game scene at a scene key.</summary>
	public static void At (string sceneKey, params string[] flags) {
		Boot ("Black");
		foreach (string f in flags) GameData.Instance.SetEventFlg (f);
		// Cleared after the flags are set and before entering, so assertions see only what
		// entering and later steps record.
		Engine.Records.Clear ();
		Enter (sceneKey);
	}

	/// <summary>A tap on a touch object, as the host's tap.</summary>
	public static void Tap (string path, float wait = 1f) {
		Find (path).GetComponent<TouchScript.Gestures.TapGesture> ().Tap ();
		Engine.Run (wait);
	}

	public static GameObject Find (string path) {
		GameObject go = GameObject.Find (path);
		Assert.True (go != null, "no object " + path);
		return go;
	}

	/// <summary>A click on a view's Button or Toggle, as the host's click: runs the calls the view holds.</summary>
	public static void Click (string path, float wait = 0.5f) {
		// Handlers get a blank event with no position or button data.
		Find (path).GetComponent<UnityEngine.EventSystems.IPointerClickHandler> ().OnPointerClick (new UnityEngine.EventSystems.PointerEventData ());
		Engine.Run (wait);
	}

	/// <summary>Pointer down or up on the object's handlers, as the host's press / release.</summary>
	public static void Pointer (string path, bool down) {
		var data = new UnityEngine.EventSystems.PointerEventData ();
		// Every component on the object gets the event. No time is stepped, so the caller decides
		// how long the press lasts.
		foreach (var c in Find (path).GetComponents<Component> ()) {
			if (down && c is UnityEngine.EventSystems.IPointerDownHandler d) d.OnPointerDown (data);
			if (!down && c is UnityEngine.EventSystems.IPointerUpHandler u) u.OnPointerUp (data);
		}
	}

	public static void Send (string path, string method, object arg = null, float wait = 0.5f) {
		// Without an argument the parameterless SendMessage is used, so the target method receives
		// none.
		if (arg == null) Find (path).SendMessage (method); else Find (path).SendMessage (method, arg);
		Engine.Run (wait);
	}

	public static string Text (string path) {
		return Find (path).GetComponent<Text> ().text;
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so "shown" means present and active. Unlike
	/// Find, this does not fail the test.
	/// </summary>
	public static bool Shown (string path) {
		return GameObject.Find (path) != null;
	}

	public static bool Has (string record) {
		return Engine.Records.Contains (record);
	}
}
