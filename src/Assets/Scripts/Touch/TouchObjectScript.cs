/*
 * Makes a scene object touchable or not and runs story events when it is touched. OnEnable and
 * ChangeFlg set whether the object can be touched, first by the scenes listed for its name and
 * then by its event flags. Handlers wired from the scene pass the object's name or a key to the
 * "Manager" EventManager, and some then destroy the object or its parent. Objects with a nonzero
 * specialEventNo skip the scene and flag rules and are switched only by the room-specific setters.
 * Every on/off switch goes through ChangeTouchEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TouchScript.Gestures;

public class TouchObjectScript : MonoBehaviour {
	/// <summary>
	/// 特殊イベントNo
	/// </summary>
	[SerializeField] int specialEventNo;
	/// <summary>
	/// 行動後かどうか
	/// </summary>
	[SerializeField] bool isAfterNo = true;
	/// <summary>
	/// 一度きりかどうか
	/// </summary>
	[SerializeField] bool isOnce;
	/// <summary>
	/// 強制イベント実行かどうか
	/// </summary>
	[SerializeField] bool isForced;

	/// <summary>
	/// Runs on each activation, so the scene and flag rules are applied again whenever the object
	/// comes back.
	/// </summary>
	void OnEnable (){
		if (null != GetComponent<TapGesture> ()) {
			GetComponent<TapGesture>().Tapped -= TouchEvent;	// 再度有効になった時に二重登録しない
			GetComponent<TapGesture>().Tapped += TouchEvent;
		}
		//当たり判定のOn/Off切り替え
		if (ChangeTouchInScene ()) {
			ChangeTouchInFlg ();
		}
	}

	/// <summary>
	/// 当たり判定切り替え処理
	/// </summary>
	public void ChangeFlg () {
		//当たり判定のOn/Off切り替え
		if (ChangeTouchInScene ()) {
			ChangeTouchInFlg ();
		}
	}

	/// <summary>
		/// 当たり判定があるオブジェクトのタッチイベント
		/// </summary>
	public void TouchEvent(object sender, EventArgs e){
		// タッチ可能な場合のみ
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}
		// Only objects with a BoxCollider are blocked while the event image is shown; Button and
		// GraphicCast objects skip this check.
		if (null != GetComponent<BoxCollider> ()) {
			if (GameObject.Find ("EventCanvas/Image").GetComponent<Image>().isActiveAndEnabled) {
				return;
			}
		}
		// Touching is turned off before the event is handled, so a one-time object cannot start
		// its event twice.
		if (isOnce) {
			ChangeTouchEvent (false);
		}
		// A MAGATAMA_ pickup shows a GET_CANDY effect at its own position and sets a flag under
		// its name; ChangeTouchInFlg reads that flag and keeps the pickup off on later visits.
		if (transform.name.StartsWith ("MAGATAMA_")) {
			ChangeTouchEvent (false);
			GameObject obj = (GameObject)Instantiate (Resources.Load("Prefabs/Common/GET_CANDY"),Vector3.zero,Quaternion.identity);
			obj.transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			GameData.Instance.SetEventFlg (transform.name);
			GameObject.Find ("Manager").GetComponent<EventManager> ().GetMagatama();
		}else if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent (transform.name)) {
			// StartEvent is called only when SetEvent accepts the name; otherwise the touch does
			// nothing more.
			GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
		}
	}
	/// <summary>
	/// 指定されたシーンで当たり判定有無を判定を行う
	/// </summary>
	public bool ChangeTouchInScene (){
		// 特殊イベントの物は何もしない
		if (0 != specialEventNo) {
			return false;
		}
		// 指定シーンのみタップ可能にする
		string[] sceneList = GameData.Instance.GetEventScene(transform.name);
		// A null list, an empty list or an empty first entry means no scene limit: the method
		// returns true and leaves the hit state as it is. Otherwise the object is on only in a
		// listed scene, and the result tells the caller whether to apply the flag rules next.
		if (sceneList != null && sceneList.Length != 0 && string.Empty != sceneList [0]) {
			bool flg = false;
			for (int i = 0; i < sceneList.Length; i++) {
				if (GameData.Instance.SceneString.Equals(sceneList [i])) {
					flg = true;
					break;
				}
			}
			if (flg) {
				ChangeTouchEvent (true);
			} else {
				ChangeTouchEvent (false);
			}
			return flg;
		}
		// Reached with no scene limit, so callers go on to ChangeTouchInFlg.
		return true;
	}

	/// <summary>
	/// 指定されたタグのフラグにより当たり判定のOn/Off切り替えを行う
	/// </summary>
	public void ChangeTouchInFlg (){
		// 特殊イベントの物は何もしない
		if (0 != specialEventNo) {
			return;
		}
		// A pickup stays touchable only until its own flag has been set by TouchEvent.
		if (transform.name.StartsWith ("MAGATAMA_")) {
			if (GameData.Instance.GetEventFlg (transform.name)) {
				ChangeTouchEvent (false);
			} else {
				ChangeTouchEvent (true);
			}
		}else {
			string falseEventFlg = GameData.Instance.GetActiveEventNotFlg (transform.name);
			string trueEventFlg = GameData.Instance.GetActiveEventFlg (transform.name);
			// With both flags named, the object is on only while the "true" flag is set and the
			// "not" flag is unset. For example, true set and not set gives off, and true set and
			// not unset gives on.
			if (trueEventFlg != null && string.Empty != trueEventFlg 
				&& falseEventFlg != null && string.Empty != falseEventFlg ) {
				Debug.Log ("name:" + transform.name);
				if (GameData.Instance.GetEventFlg (trueEventFlg) && !GameData.Instance.GetEventFlg (falseEventFlg)) {
					ChangeTouchEvent (true);
				} else {
					ChangeTouchEvent (false);
				}
			} else {
				// This branch means at least one name is empty, so at most one of the two checks
				// below runs. If both names are empty, the hit state is left unchanged.
				if (falseEventFlg != null && string.Empty != falseEventFlg) {
					if (GameData.Instance.GetEventFlg (falseEventFlg)) {
						ChangeTouchEvent (false);
					} else {
						ChangeTouchEvent (true);
					}
				}
				if (trueEventFlg != null && string.Empty != trueEventFlg) {
					if (GameData.Instance.GetEventFlg (trueEventFlg)) {
						ChangeTouchEvent (true);
					} else {
						ChangeTouchEvent (false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Switches only the first hit target found: a BoxCollider, then a child named GraphicCast,
	/// then a Button. If none is present, nothing changes.
	/// </summary>
	private void ChangeTouchEvent (bool flg){
		if (null != GetComponent<BoxCollider> ()) {
			GetComponent<BoxCollider>().enabled = flg;
		}else if (null != transform.FindChild ("GraphicCast")) {
			transform.FindChild ("GraphicCast").GetComponent<GraphicCast> ().enabled = flg;
		}else if (null != GetComponent<Button> ()) {
			GetComponent<Button> ().interactable = flg;
			GetComponent<Button> ().enabled = flg;
		}
	}

	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(オブジェクトを破棄しない)
	/// </summary>
	public void OnTouchEventCanMulti (){
		// タッチ可能な場合のみ
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}
		if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent (transform.name)) {
			GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
		}
	}
	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(Prefabを破棄)
	/// </summary>
	public void OnTouchEventAndDestoryPrefab (bool isParent){
		// タッチ可能な場合のみ
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}
		if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent (transform.name)) {
			GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
		}
		// Destroy takes effect at the end of the frame, so the event started above begins first.
		// With isParent the object must have a parent.
		if (isParent) {
			Destroy (gameObject.transform.parent.gameObject);
		} else {
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(Prefabを破棄)
	/// </summary>
	public void OnTouchEventDestoryPrefab (bool isParent){
		if (isParent) {
			Destroy (gameObject.transform.parent.gameObject);
		} else {
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(Prefabを破棄及びイベント終了)
	/// </summary>
	public void OnTouchEventDestoryPrefabAndEndEvetn (bool isParent){
		// The delayed callback finds the manager by name and uses no member of this object, so it
		// still works after the object below is destroyed.
		Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(_ =>{
			GameObject.Find ("Manager").GetComponent<EventManager> ().EndEvent (string.Empty, string.Empty);
		});
		if (isParent) {
			Destroy (gameObject.transform.parent.gameObject);
		} else {
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(Prefabを破棄しイベントジャンプ)
	/// </summary>
	public void OnTouchEventJumpEventAndDestoryPrefab (string eventKey){
		// A forced jump first calls CancelMsgDispose on the manager, before the new event is set.
		if (isForced) {
			GameObject.Find ("Manager").GetComponent<EventManager> ().CancelMsgDispose ();
		}
		if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent (eventKey)) {
			GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
		}
		Destroy (gameObject.transform.parent.gameObject);
	}
	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(Prefabを破棄及びイベントNext)
	/// </summary>
	public void OnTouchEventNextEventAndDestoryPrefab (bool isParent){
		Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(_ =>{
			GameObject.Find ("Manager").GetComponent<EventManager> ().AdvanceEvent();
		});
		if (isParent) {
			Destroy (gameObject.transform.parent.gameObject);
		} else {
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// 当たり判定があるオブジェクトのタッチイベント(BackBtn)
	/// </summary>
	public void OnSelectNoOnBackBtn (){
		Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>{
			GameObject.Find ("Manager").GetComponent<EventManager> ().EndEvent (string.Empty, string.Empty);
		});
		Destroy (transform.parent.gameObject);
	}

	/// <summary>
	/// 当たり判定があるオブジェクトの効果音再生
	/// </summary>
	public void PlaySE (string seName){
		SoundManager.Instance.PlaySE (seName);
	}

	/// <summary>
	/// 指定のイベント実行後のプレイルームの当たりの設定
	/// </summary>
	public void SetPlayRoomTouch (){
		// 特殊イベントの物以外は何もしない
		if (0 == specialEventNo) {
			return;
		}
		// Applies only to objects with a nonzero specialEventNo. With isAfterNo, an object is on
		// once PlayroomEnterCount has reached its number; for example, number 3 with count 5 is
		// on.
		if (GameData.Instance.GetEventFlg ("FLG_ESCAPE_PLAYROOM")) {
			// トリックをすべて解いた場合
			if (isAfterNo) {
				if (specialEventNo <= GameData.Instance.PlayroomEnterCount) {
					ChangeTouchEvent (true);
				} else {
					ChangeTouchEvent (false);
				}
			} else {
				// After the escape flag is set, non-isAfterNo objects are on only if their number
				// is 6. Before it is set, they are on only when the number equals the count
				// exactly, so 3 with count 5 stays off.
				if (6 == specialEventNo) {
					ChangeTouchEvent (true);
				} else {
					ChangeTouchEvent (false);
				}
			}
		}else{
			if (isAfterNo) {
				if (specialEventNo <= GameData.Instance.PlayroomEnterCount) {
					ChangeTouchEvent (true);
				} else {
					ChangeTouchEvent (false);
				}
			} else {
				if (specialEventNo == GameData.Instance.PlayroomEnterCount) {
					ChangeTouchEvent (true);
				} else {
					ChangeTouchEvent (false);
				}
			}
		}
	}
	/// <summary>
	/// プレイルームのランダムNG用-オンのみ
	/// </summary>
	public void SetPlayRoomRandomEventTouch (){
		if (7 == specialEventNo) {
			Debug.Log ("TOUCH!!!");
			ChangeTouchEvent (true);
		}
	}
	/// <summary>
	/// プレイルームのランダムNG用-オフのみ
	/// </summary>
	public void SetPlayRoomRandomEventTouchOff (){
		if (7 == specialEventNo) {
			ChangeTouchEvent (false);
		}
	}
	/// <summary>
	/// ドッグルームのランダムNG用-オンのみ
	/// </summary>
	public void SetDogroomRandomEventTouch (){
		if (1 == specialEventNo) {
			ChangeTouchEvent (true);
		}
	}
	/// <summary>
	/// ドッグルームのランダムNG用-オフのみ
	/// </summary>
	public void SetDogroomRandomEventTouchOff (){
		if (1 == specialEventNo) {
			ChangeTouchEvent (false);
		}
	}
	/// <summary>
	/// 十字架の雷のSELECT_ITEM画面の場合、Change
	/// </summary>
	public void SetCrucifixThunderEventTouchChange (){
		// The object numbered 1 is turned on and the three named text objects are turned off;
		// every other object keeps its state.
		if (1 == specialEventNo) {
			// 十字架に戻る
			ChangeTouchEvent (true);
		} else if (transform.name.Equals ("TEXT_CROSS_PERSON")
		          || transform.name.Equals ("TEXT_ROBE_PERSON")
			|| transform.name.Equals ("TEXT_CRUCIFIXION_HOUSE")) {
			// 人物選択＊３
			ChangeTouchEvent (false);
		}
	}
	/// <summary>
	/// 絵画の女性の画面の場合、Change
	/// </summary>
	public void PortraitMirrorLadyEventTouchChange (){
		ChangeTouchEvent (false);
	}
	/// <summary>
	/// 絵画の女性の終了後の画面の場合、Change
	/// </summary>
	public void PortraitMirrorLadyEndEventTouchChange (){
		// 特殊イベントの物は何もしない
		if (0 != specialEventNo) {
			return;
		}
		// Touching is turned on first, then the scene and flag rules run and may turn it off
		// again.
		ChangeTouchEvent (true);
		// 指定シーンのみタップ可能にする
		if (ChangeTouchInScene ()) {
			ChangeTouchInFlg ();
		}
	}

	/// <summary>
	/// 倉庫のランダムNG時の骨顔
	/// </summary>
	public void WarehouseRandumEventTouchChange (){
		if (1 == specialEventNo) {
			ChangeTouchEvent (true);
		}
	}
	/// <summary>
	/// 倉庫のランダムNG時の骨顔OFF
	/// </summary>
	public void WarehouseRandumEventTouchChangeOff (){
		if (1 == specialEventNo) {
			ChangeTouchEvent (false);
		}
	}
	/// <summary>
	/// 展示室のランダムNG時の骨顔
	/// </summary>
	public void ExhibitionIRandumEventTouchChange (){
		if (1 == specialEventNo) {
			ChangeTouchEvent (true);
		}
	}
	/// <summary>
	/// 展示室のランダムNG時の骨顔OFF
	/// </summary>
	public void ExhibitionIRandumEventTouchChangeOff (){
		if (1 == specialEventNo) {
			ChangeTouchEvent (false);
		}
	}

	/// <summary>
	/// ストアへの誘導
	/// </summary>
	public void LinkMueitou (){
		GameObject.Find ("Manager").GetComponent<EventManager> ().AdvanceEvent();
		// Advances the current event, opens a store page, then removes the parent popup.
		Application.OpenURL ("market://details?id=app.example.mueitou");
		Destroy (gameObject.transform.parent.gameObject);
	}
		
	/// <summary>
	/// クイズの解答ボタン
	/// </summary>
	public void QuestionAnswer (string eventKey){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		// The question is removed at once. The answer's event starts one second later, and only if
		// SetEvent accepts the key.
		transform.parent.GetComponent<EventPrefabScript> ().DestroyQuestion ();
		Observable.Timer(TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>{
			if (GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent (eventKey)) {
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		});
	}
}
