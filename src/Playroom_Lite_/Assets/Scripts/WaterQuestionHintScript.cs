/*
 * Asks whether to spend 5 magatama to clear one of three puzzles, chosen by kind. Start slides the
 * NO and YES buttons in from ±500 to ±132. YES removes the magatama, sends an analytics event and
 * starts the matching clear event. Both answers destroy the popup.
 */
using UnityEngine;
using DG.Tweening;

public class WaterQuestionHintScript : MonoBehaviour {

	// 0の場合、水のクイズ用
	// 1の場合、カラーボックス用
	// 2の場合、PCパズル用
	[SerializeField] int kind;

	void Start () {

		transform.FindChild ("SelectBtn/NO").SetLocalPositionX (500f);
		transform.FindChild ("SelectBtn/YES").SetLocalPositionX (-500f);
		
		// 位置の設定
		transform.FindChild ("SelectBtn/NO").transform.DOLocalMoveX (132, 0.2f, true);
		transform.FindChild ("SelectBtn/YES").transform.DOLocalMoveX (-132, 0.2f, true);
	}

	/// <summary>
	/// NO
	/// </summary>
	public void OnMagatamaNo() {
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		Destroy (gameObject);
	}

	/// <summary>
	/// YES
	/// </summary>
	public void OnMagatamaYes (){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		// The 5 are removed before kind is checked, so a kind other than 0, 1 or 2 still takes
		// them but starts no event.
		GameData.Instance.ReduceMagatama (5);
		if (kind == 0) {
			GameObject.Find ("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent("41");
			if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_WATER_QUESTION_CLEAR")) {
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		} else if (kind == 1) {
			GameObject.Find ("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent("42");
			if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_COLOR_BOX_CLEAR")) {
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		} else if (kind == 2) {
			GameObject.Find ("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent("43");
			if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("EVENT_PC_PUZZLE_CLEAR")) {
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		}
		Destroy (gameObject);
	}

}
