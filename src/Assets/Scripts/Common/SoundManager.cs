/*
 * Plays sound effects and one looping BGM track on two AudioSources owned by the first instance to
 * wake. That instance survives scene loads, and later copies destroy themselves. Clips load from
 * Resources by name, and the SE and BGM switches in GameData apply only while GameData exists.
 * BGMFadeOut only sets a flag, which Update turns into a linear volume ramp that ends in StopBGM.
 */
using UnityEngine;

/// <summary>
/// サウンド管理（シングルトン、シーンをまたいで残す）
/// </summary>
public class SoundManager : MonoBehaviour {

	private static SoundManager instance = null;
	public static SoundManager Instance {
		get { return instance; }
	}

	private AudioSource bgmSource;
	private AudioSource seSource;

	/// 最後に指定されたBGM
	private string bgmName = string.Empty;
	private float bgmVol = 1f;

	/// フェードアウト中
	private bool isFadeOut = false;
	private const float FadeOutSec = 1.5f;

	void Awake () {
		if (instance == null) {
			instance = this;
			bgmSource = gameObject.AddComponent<AudioSource> ();
			bgmSource.loop = true;
			seSource = gameObject.AddComponent<AudioSource> ();
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void Update () {
		if (!isFadeOut) {
			return;
		}
		// Each frame removes a share of the starting level, so the fade always lasts FadeOutSec.
		// At bgmVol 0.6, each 1/60 s frame takes off 0.6/60/1.5 ≈ 0.0067, which reaches zero after
		// about 90 frames.
		bgmSource.volume -= bgmVol * Time.deltaTime / FadeOutSec;
		if (bgmSource.volume <= 0f) {
			StopBGM ();
		}
	}

	/// <summary>
	/// SE再生（SE設定がONのとき）
	/// </summary>
	public void PlaySE (string seName, float vol = 1f) {
		if (null != GameData.Instance && !GameData.Instance.IsSE) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip> ("Sound/SE/" + seName);
		if (null == clip) {
			Debug.LogError ("SEない:" + seName);
			return;
		}
		seSource.PlayOneShot (clip, vol);
	}

	/// <summary>
	/// BGM再生（ループ）。"stop"のときは止めていたBGMを再開
	/// </summary>
	public void PlayBGM (string name, float vol = 1f) {
		// "stop" keeps the last bgmName and bgmVol. If that track is fading out, it restarts from
		// the beginning at full bgmVol instead of returning.
		if ("stop" != name) {
			// 同じBGMが流れていれば続ける
			if (name == bgmName && bgmSource.isPlaying && !isFadeOut) {
				bgmVol = vol;
				bgmSource.volume = vol;
				return;
			}
			bgmName = name;
			bgmVol = vol;
		} else if (bgmSource.isPlaying && !isFadeOut) {
			return;
		}
		if (string.Empty == bgmName || (null != GameData.Instance && !GameData.Instance.IsBGM)) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip> ("Sound/BGM/" + bgmName);
		if (null == clip) {
			Debug.LogError ("BGMない:" + bgmName);
			return;
		}
		isFadeOut = false;
		bgmSource.clip = clip;
		bgmSource.volume = bgmVol;
		bgmSource.Play ();
	}

	public void StopBGM () {
		isFadeOut = false;
		bgmSource.Stop ();
	}

	/// <summary>
	/// BGMフェードアウトして停止
	/// </summary>
	public void BGMFadeOut () {
		if (bgmSource.isPlaying) {
			isFadeOut = true;
		}
	}
}
