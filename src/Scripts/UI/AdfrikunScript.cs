/*
 * Shows the ad plug-in's banner, native, interstitial and rewarded-video ads unless GameData
 * records the ad-removal purchase. Update keeps GameData.IsDisplayAds true only while a video is
 * ready and none is playing. A finished video adds one free magatama.
 */
using UnityEngine;

/// <summary>
/// 広告(アドフリくん)の管理。GameDataオブジェクトに付ける
/// 広告削除を購入していたら広告は出さない
/// </summary>
public class AdfrikunScript : MonoBehaviour {

	/// インタースティシャルの種類（0:メニュー 1:マップ移動）
	private const int IntersMap = 1;

	/// 動画再生中
	private bool isPlayingMovie = false;

	void Start () {
		if (!GameData.Instance.IsPurchaseAds) {
			AdfurikunBanner.Show (0);
		}
	}

	void Update () {
		// 動画の準備ができていればヘッダーの広告ボタンを出す
		bool isDisplay = !GameData.Instance.IsPurchaseAds && !isPlayingMovie && AdfurikunMovieReward.IsPrepared;
		if (GameData.Instance.IsDisplayAds != isDisplay) {
			GameData.Instance.IsDisplayAds = isDisplay;
		}
	}

	public void DisplayNative () {
		if (GameData.Instance.IsPurchaseAds) {
			return;
		}
		AdfurikunNative.Show ();
	}

	public void UndisplayNative () {
		AdfurikunNative.Hide ();
	}

	public void HideAdfurikunBannerAd (int no) {
		AdfurikunBanner.Hide (no);
	}

	/// <summary>
	/// インタースティシャル表示。閉じたあとの処理はOnCloseIntersAd
	/// </summary>
	public void ShowAdfurikunIntersAd (int no) {
		if (GameData.Instance.IsPurchaseAds) {
			// With ads removed, the close handler runs at once, so map moves still change scene.
			OnCloseIntersAd (no);
			return;
		}
		AdfurikunInterstitial.Show (no, OnCloseIntersAd);
	}

	private void OnCloseIntersAd (int no) {
		// マップ移動は広告を閉じてからシーン移動
		if (IntersMap == no) {
			GlobalObject.LoadLevelWithString (define.SceneNameGame, define.SceneOptGame);
		}
	}

	/// <summary>
	/// 動画広告ボタン
	/// </summary>
	public void OnMovieBtn () {
		if (GameData.Instance.IsPurchaseAds || isPlayingMovie || !AdfurikunMovieReward.IsPrepared) {
			return;
		}
		isPlayingMovie = true;
		GameData.Instance.IsDisplayAds = false;
		AdfurikunMovieReward.Play (OnMovieState);
	}

	private void OnMovieState (string state) {
		// Any state other than finished or failed leaves isPlayingMovie set, which keeps the
		// button hidden and blocks another play.
		if ("finished" == state) {
			// 最後まで見たらマガタマ1個
			isPlayingMovie = false;
			if (null != GameData.Instance) {
				GameData.Instance.AddFreeMagatama (1);
			}
		} else if ("failed" == state) {
			isPlayingMovie = false;
		}
	}
}
