/*
 * Runs the water-pouring puzzle with containers of 10, 7 and 3 units; the 10-unit container starts
 * full. The first tap picks a source, and the second tap either cancels the choice or pours into
 * another container. The amounts change at once, and the display, the pour animation and the clear
 * check follow on timers. Having 5 units in the 10 or 7 container starts the clear event, and
 * OnCandyClear opens either a hint popup or a magatama shortage event.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx; 
using DG.Tweening;

public class WaterQuestionScript : MonoBehaviour {
	/// <summary>
	/// 10の量　
	/// </summary>
	int case10 = 10;
	/// <summary>
	/// 7の量　
	/// </summary>
	int case7 = 0;
	/// <summary>
	/// 3の量　
	/// </summary>
	int case3 = 0;
	/// <summary>
	/// 選択中のケース
	/// </summary>
	int orgCase = 0;

	/// <summary>
	/// Set to true while a pour animation runs and blocks all taps. CheckClear clears it, except
	/// after a solve, when it stays true.
	/// </summary>
	bool playAnim = false;

	[SerializeField] Text guideText;

	void Start () {
		SoundManager.Instance.PlayBGM ("104", 0.5f);
		guideText.text = "水を移動する容器を選択してください。";
	}
		
	/// <summary>
	/// caseName is a container's capacity, 10, 7 or 3, and is also the name of that container's
	/// child object.
	/// </summary>
	public void OnCase (int caseName) {
		// アニメーション中はスルー
		if (playAnim) {
			return;
		}

		// 選択中のケースがない場合
		if (0 == orgCase) {
			int iTemp = 0;
			if (10 == caseName) {
				iTemp = case10;
			} else if (7 == caseName) {
				iTemp = case7;
			} else if (3 == caseName) {
				iTemp = case3;
			}
			// An empty container cannot be chosen as a source.
			if (0 == iTemp) {
				return;
			}
			orgCase = caseName;
			transform.FindChild (orgCase + "/Mask").GetComponent<Image>().enabled = true;
			guideText.text = orgCase +"0Lの容器から水を移します。\n移し先を選択してください。";
		} else {
			// Tapping the chosen source again cancels the choice and hides its mask.
			if (orgCase == caseName) {
				// 選択なしに戻す
				orgCase = 0;
				transform.FindChild (caseName + "/Mask").GetComponent<Image>().enabled = false;
				guideText.text = "水を移動する容器を選択してください。";
			} else {
				int dialChange = 0;
				if (10 == caseName) {
					dialChange = case10;
				} else if (7 == caseName) {
					dialChange = case7;
				} else if (3 == caseName) {
					dialChange = case3;
				}
				// A target is full when its amount equals its capacity.
				if (caseName == dialChange) {
					guideText.text = "これ以上容器に水が入りません。";
				} else {
					// アニメーションの開始
					StartAnimation (orgCase, caseName);

					// The amounts are updated now, before the animation ends, and UpdateImg shows
					// them later.
					int dialOrg = 0;
					if (orgCase == 10) {
						dialOrg = case10;
					} else if (orgCase == 7) {
						dialOrg = case7;
					} else if (orgCase == 3) {
						dialOrg = case3;
					}
					// If everything fits, the target gets it all and the source empties: 3 units
					// poured into a 10 holding 3 gives 6 and 0.
					if (dialOrg + dialChange <= caseName) {
						if (10 == caseName) {
							case10 = case10 + dialOrg;
						} else if (7 == caseName) {
							case7 = case7 + dialOrg;
						} else if (3 == caseName) {
							case3 = case3 + dialOrg;
						}
						if (10 == orgCase) {
							case10 = 0;
						} else if (7 == orgCase) {
							case7 = 0;
						} else if (3 == orgCase) {
							case3 = 0;
						}
					} else {
						// Otherwise the target is filled and the rest stays in the source: a full
						// 10 poured into an empty 7 gives 7, and 10 - (7 - 0) = 3 stays in the 10.
						int iTemp = 0;
						if (10 == caseName) {
							iTemp = dialOrg - (10 - case10);
							case10 = 10;
						} else if (7 == caseName) {
							iTemp = dialOrg - (7 - case7);
							case7 = 7;
						} else if (3 == caseName) {
							iTemp = dialOrg - (3 - case3);
							case3 = 3;
						}
						if (10 == orgCase) {
							case10 = iTemp;
						} else if (7 == orgCase) {
							case7 = iTemp;
						} else if (3 == orgCase) {
							case3 = iTemp;
						}
					}
					orgCase = 0;
					guideText.text = "水を移動する容器を選択してください。";

					// Bound to this object with AddTo, so the timer is disposed if the puzzle is
					// destroyed first.
					Observable.Timer (TimeSpan.FromSeconds (0.4f))
						.Subscribe (_ => {
						// 音出し
						SoundManager.Instance.PlaySE ("21", 1f);
						// 水量の表示を更新
						UpdateImg ();
					}).AddTo(this);
				}
			}
		}
	}

	/// <summary>
	/// 水量の表示を切り替え
	/// </summary>
	void UpdateImg () {
		// Shows one image per unit, from 1 up to the amount. It also hides every selection mask
		// and sets each label sprite from its amount.
		for (int i = 1; i <= 10; i++) {
			if (i <= case10) {
				transform.FindChild ("10/" + i).GetComponent<Image>().enabled = true;
			} else {
				transform.FindChild ("10/" + i).GetComponent<Image>().enabled = false;
			}
		}
		transform.FindChild (10 + "/Mask").GetComponent<Image>().enabled = false;
		SetAtlasSprite.SetSprite(transform.FindChild ("10_Text").gameObject, "Event/ClassRoomAtlas3", "number_" + case10 + "0ml");

		for (int i = 1; i <= 7; i++) {
			if (i <= case7) {
				transform.FindChild ("7/" + i).GetComponent<Image>().enabled = true;
			} else {
				transform.FindChild ("7/" + i).GetComponent<Image>().enabled = false;
			}
		}
		transform.FindChild (7 + "/Mask").GetComponent<Image>().enabled = false;
		SetAtlasSprite.SetSprite(transform.FindChild ("7_Text").gameObject, "Event/ClassRoomAtlas3", "number_" + case7 + "0ml");

		for (int i = 1; i <= 3; i++) {
			if (i <= case3) {
				transform.FindChild ("3/" + i).GetComponent<Image>().enabled = true;
			} else {
				transform.FindChild ("3/" + i).GetComponent<Image>().enabled = false;
			}
		}
		transform.FindChild (3 + "/Mask").GetComponent<Image>().enabled = false;
		SetAtlasSprite.SetSprite(transform.FindChild ("3_Text").gameObject, "Event/ClassRoomAtlas3", "number_" + case3 + "0ml");
	}

	/// <summary>
	/// orgCase here is the parameter, not the field, which OnCase has already reset by the time the
	/// tween runs.
	/// </summary>
	void StartAnimation (int orgCase, int targetCase) {
		GameObject obj = transform.FindChild (orgCase.ToString ()).gameObject;

		int iLocalPosX = 0;
		if (10 == targetCase) {
			iLocalPosX = -263;
		} else if (7 == targetCase) {
			iLocalPosX = -24;
		} else if (3 == targetCase) {
			iLocalPosX = 191;
		}
		// Set before the timer starts, so taps are ignored until CheckClear runs one second later.
		playAnim = true;

		Observable.Timer(TimeSpan.FromSeconds(1f))
			.Subscribe(_ => {
			CheckClear ();
		}).AddTo(this);

		Vector3 defaultPos = transform.FindChild (orgCase.ToString()).transform.localPosition;
		
		// The source moves above the target's x position, tilts 130 degrees, waits, straightens
		// and returns. The steps take about 1.0 second, close to the CheckClear delay.
		var tween = DOTween.Sequence ()
			.Append(transform.FindChild (orgCase.ToString()).transform.DOLocalMove (new Vector3(iLocalPosX,275,0), 0.2f, true))
			.Append(transform.FindChild (orgCase.ToString()).transform.DOLocalRotateQuaternion (Quaternion.Euler(0,0,-130), 0.2f))
			.Append(transform.FindChild (orgCase.ToString()).transform.DOLocalRotateQuaternion (Quaternion.Euler(0,0,0), 0.1f).SetDelay(0.3f))
			.Append(transform.FindChild (orgCase.ToString()).transform.DOLocalMove (defaultPos, 0.2f, true));
	}

	void CheckClear (){
		// Only the 10 and 7 containers can hold 5 units. On a solve, playAnim stays true, so no
		// more taps are taken before the clear event starts two seconds later.
		if (case10 == 5 || case7 == 5) {
			Observable.Timer(TimeSpan.FromSeconds(2f))
				.Subscribe(_ => {
				if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_WATER_QUESTION_CLEAR")) {
					GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
				}
			});
		} else {
			playAnim = false;
		}
	}

	public void OnClose (){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		SoundManager.Instance.PlayBGM ("100", 0.5f);
		GameObject.Find ("Manager").GetComponent<EventManager> ().EndEvent (string.Empty, string.Empty);
		Destroy (gameObject);
	}

	/// <summary>
	/// クリアボタン
	/// </summary>
	public void OnCandyClear() {
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		// With fewer than 5 magatama, the shortage event runs instead of the hint popup, which
		// costs 5.
		if (GameData.Instance.GetAllMagatama () < 5) {
			if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_REDUCE_MAGATAMA")) {
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		} else {
			if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_WATER_QUESTION_HINT_POP")) {
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		}
	}
}
