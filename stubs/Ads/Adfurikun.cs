// Stand-in for the Adfurikun ad SDK (Android plug-in) behind AdfrikunScript: banner, native, interstitial and reward-movie ads, answered on the engine's frames.
using System;
using UnityEngine;

/// <summary>Banner ad at the bottom of the screen.</summary>
public static class AdfurikunBanner
{
	public static bool IsShown { get; private set; }

	public static void Show(int index)
	{
		AdfurikunFrames.Hook();
		if (IsShown) return;
		IsShown = true;
		Engine.Record("ad", "banner show " + index);
	}

	public static void Hide(int index)
	{
		AdfurikunFrames.Hook();
		if (!IsShown) return;
		IsShown = false;
		Engine.Record("ad", "banner hide " + index);
	}

	internal static void Reset() { IsShown = false; }
}

/// <summary>Native (in-feed) ad.</summary>
public static class AdfurikunNative
{
	public static bool IsShown { get; private set; }

	public static void Show()
	{
		AdfurikunFrames.Hook();
		if (IsShown) return;
		IsShown = true;
		Engine.Record("ad", "native show");
	}

	public static void Hide()
	{
		AdfurikunFrames.Hook();
		if (!IsShown) return;
		IsShown = false;
		Engine.Record("ad", "native hide");
	}

	internal static void Reset() { IsShown = false; }
}

/// <summary>Full-screen interstitial: shows, and the player closes it a few frames later.</summary>
public static class AdfurikunInterstitial
{
	public const int CloseFrames = 3;

	public static void Show(int index, Action<int> onClose)
	{
		AdfurikunFrames.Hook();
		Engine.Record("ad", "interstitial show " + index);
		Engine.Later(CloseFrames, () => {
			Engine.Record("ad", "interstitial close " + index);
			if (onClose != null) onClose(index);
		});
	}
}

/// <summary>Reward movie: always prepared when not playing; Play reports "start", then "finished" when it has played to its end.</summary>
public static class AdfurikunMovieReward
{
	public const int MovieFrames = 5;
	static bool playing;

	public static bool IsPrepared { get { return !playing; } }

	public static void Play(Action<string> onState)
	{
		AdfurikunFrames.Hook();
		if (playing)
		{
			if (onState != null) onState("failed");
			return;
		}
		playing = true;
		Engine.Record("ad", "movie show");
		if (onState != null) onState("start");
		Engine.Later(MovieFrames, () => {
			playing = false;
			Engine.Record("ad", "movie finished");
			if (onState != null) onState("finished");
		});
	}

	internal static void Reset() { playing = false; }
}

/// <summary>The SDK's answers run on later engine frames (Engine.Later); its state is dropped on Engine.Reset.</summary>
static class AdfurikunFrames
{
	internal static void Hook()
	{
		Engine.OnReset -= Reset;
		Engine.OnReset += Reset;
	}

	static void Reset()
	{
		AdfurikunBanner.Reset();
		AdfurikunNative.Reset();
		AdfurikunMovieReward.Reset();
	}
}
