/*
 * Rotation puzzle: each tap turns a child of "Piece" by 90 degrees. Once every piece sits at a
 * solved angle, the clear event is queued, a ghost prefab is shown on EventCanvas, and three
 * seconds later the event starts and both objects are destroyed. Start makes the event canvas
 * image opaque white, and OnClose ends the event and resumes the room BGM. OnCandyClear opens
 * either a reduce-magatama popup or a hint popup, depending on the magatama total.
 */
using UnityEngine;
using UniRx;
using System;

public class PCPuzzleScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Color myColor = new Color32(255,255,255,255);
		GameObject.Find("Manager").GetComponent<EventManager>().EventCanvas.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().color = myColor;
	}
	//押されたパーツ
	public void OnPiece(int no){
		SoundManager.Instance.PlaySE("38", 1f);
		// no is matched against a child name under Piece, so button arguments must equal those
		// names.
		var obj = transform.FindChild("Piece/" + no.ToString()).gameObject;
		float angleZ = Mathf.Round(obj.transform.localEulerAngles.z);	// 読み戻した角度は誤差を持つので丸める
		// Example: a read-back of 269.99 rounds to 270, and adding 90 gives 360, which the next
		// line wraps to 0, so stored angles stay in 0..270.
		angleZ += 90;
		angleZ = (angleZ == 360f)? 0f:angleZ;
		obj.transform.SetEulerAnglesZ(angleZ);
		if( CheckPiece() ){
			// The solved branch runs only when SetEvent accepts; if it refuses, nothing happens
			// and a later solved tap tries again.
			if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_PC_PUZZLE_CLEAR")){
				GameData.Instance.SetEventFlg("FLG_HORROR_PC_ROOM_GHOST");	
				SoundManager.Instance.StopBGM();
				var GhostObj = Instantiate(Resources.Load("Prefabs/PCRoom/PREFAB_PC_GHOST" ) as GameObject, Vector3.zero, Quaternion.identity);
				GhostObj.name = "PREFAB_PC_GHOST";
				GhostObj.transform.SetParent(GameObject.Find("EventCanvas").transform, false);
				//イベント呼び出し
				Observable.Timer (TimeSpan.FromSeconds (3.0))
					.Subscribe (_ => {
						// Runs on the UniRx timer three seconds after the solve; destroying
						// gameObject here also removes the puzzle itself.
						GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
						Destroy(GhostObj);
						Destroy(gameObject); //削除
			});	
			}
		}
	}
	//クリア判定
	private bool CheckPiece(){
		// Pieces "3" and "5" count as solved at 0 or 180 degrees, and every other piece only at
		// exactly 0. The first mismatch returns false, and an empty Piece container counts as
		// solved.
		foreach ( Transform child in this.transform.FindChild("Piece") ) {
			// % 360 folds a rounded 360 back to 0 before comparing.
			float angleZ = Mathf.Round(child.transform.localEulerAngles.z) % 360f;
			if(angleZ != 0f){
				if( "5" == child.name ){
					if( angleZ != 180f ){
						return false;
					}
				}else if( "3" == child.name ){
					if( angleZ != 180f ){
						return false;
					}
				}else{
					return false;
				}
			}
		}
		return true;
	}
	//クローズ
	public void OnClose(){
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		SoundManager.Instance.PlayBGM("105", 0.5f);
		GameObject.Find("Manager").GetComponent<EventManager>().EndEvent(string.Empty, string.Empty);
		Destroy(gameObject);
	}
	//飴を減らす
	public void OnCandyClear(){
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
			// A magatama total below 5 routes to the reduce-magatama prefab instead of the hint
			// popup.
			if (GameData.Instance.GetAllMagatama() < 5) {
				if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_REDUCE_MAGATAMA")) {
					GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
				}
			} else {
				if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("PREFAB_PC_PUZZLE_HINT_POP")) {
					GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
				}
			}

	}
}
