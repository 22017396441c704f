/*
 * Drives the item popup: it lays out owned item icons ten per page, shows details for the selected
 * one, and lets the player either use it or combine it with another. selectItem, matchItem and
 * isUseMode are the shared state. In use mode, selectItem is the item in the detail panel;
 * MoveMatchDisplay moves it into matchItem and clears selectItem, so the next pick becomes the
 * partner. OnMatch checks the pair against GameData's match keys, updates item flags, rebuilds the
 * icon page and reselects the resulting item.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ItemScript : MonoBehaviour
{
    // Prefabを反映させられるようにしておく
    [SerializeField] GameObject ItemListWindowObj;
    [SerializeField] GameObject ItemDetailObj;
    [SerializeField] GameObject ItemActionBtn;
    [SerializeField] GameObject UseBtn;
    [SerializeField] GameObject MatchBackBtn;
    [SerializeField] GameObject MatchBtn;
    [SerializeField] GameObject MatchDetailObj;
    [SerializeField] GameObject AdsObj;
    [SerializeField] GameObject PageFeedObj;
    [SerializeField] GameObject PagePrevObj;
    [SerializeField] GameObject PageNextObj;

	/// <summary>
	/// Name of the highlighted item, or empty. Icons are named by item key, so this is also the
	/// child name passed to FindChild.
	/// </summary>
	public string selectItem = string.Empty;
	/// <summary>
	/// First item of a pair in match mode. MoveMatchDisplay sets it, and backing out through
	/// OnItemActionBtn clears it.
	/// </summary>
	private string matchItem = string.Empty;
	/// <summary>
	/// True while the panel offers Use; false while the player picks a partner item to combine
	/// with.
	/// </summary>
	private bool isUseMode = true;
		
	void Start () 
	{
		// The popup opens on page 0, and the icon of the item GameData holds as SetItem is then
		// activated through OnItemIconNotSE.
		CreateItemIcon(0);
		if(string.Empty != GameData.Instance.SetItem)
		{
			ItemListWindowObj.transform.FindChild(GameData.Instance.SetItem).GetComponent<ItemIconScript>().OnItemIconNotSE();
		}
	}

	private void CreateItemIcon(int page = 0)
	{
		// Number of icons placed on this page, from 0 to 9; it decides each icon's slot.
		int setNum = 0;

		// ゲーム用データクラスから現在プレイヤーが所持している
		// アイテムを持っているか調べるためのDictionaryを持って来ます
		Dictionary<string,bool> itemDic = GameData.Instance.GetHasItemDic();

		int itemHasCount = 0;
		foreach(string key in itemDic.Keys)
		{
			if(itemDic[key])
			{
				itemHasCount++;
			}
		}

		int itemNo = 0;
		// itemNo only advances for owned items because && short-circuits, so page 1 holds the 11th
		// to 20th owned items in dictionary order.
		foreach(string key in itemDic.Keys)
		{
			// 表示するページ（1ページ10個）のアイテムだけ置く
			if(itemDic[key] && itemNo++ / 10 == page)
			{
				// UseObjectを初期化
				GameObject itemIcon;

				// プレハブを取得
				itemIcon = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ItemIcon"),
		                        Vector3.zero,
		                        Quaternion.identity);
				
				// どのオブジェクトから見た子供に入ったかを設定
				itemIcon.transform.SetParent(ItemListWindowObj.transform, false);

				// The icon sprite is searched in ItemAtlas1, then ItemAtlas2, then ItemAtlas3, and
				// the search stops at the first atlas that has icon_<key>.
				if(!SetAtlasSprite.SetSprite(itemIcon,"UI/ItemAtlas1","icon_"+key)){
					if(!SetAtlasSprite.SetSprite(itemIcon,"UI/ItemAtlas2","icon_"+key)){
						SetAtlasSprite.SetSprite(itemIcon,"UI/ItemAtlas3","icon_"+key);
					}
				}
				
				// 名前もかえます
				itemIcon.name = key;
				
				// 座標を決めて
				if(setNum < 5)
				{
					// Slots 0-4 form the top row at y 46, starting at x -298; slots 5-9 form the
					// bottom row at y -44, shifted 74 to the right. Example: setNum 7 gives x =
					// -224 + 149*2 = 74.
					itemIcon.GetComponent<RectTransform>().SetLocalPosition(-298f+149f*(setNum%5),46f);
				}
				else
				{
					itemIcon.GetComponent<RectTransform>().SetLocalPosition(-224f+149f*(setNum%5),-44f);
				}
				
				// 設置数をあげてループ
				setNum++;
			}
		}

		// On this scene, the remaining slots up to the ninth are filled with item_horror_eye
		// icons, and setting the flag first limits this to once. Example: with 3 owned icons
		// placed, eye icons fill slots 3 to 8; with 9 or more placed, none are added.
		if(GameData.Instance.SceneString.Equals("SCENE_CLASS_ROOM_4DAY_MORNING_SEACH") && !GameData.Instance.GetEventFlg("FLG_HORROR_CLASS_ROOM_ITEM")){

			GameData.Instance.SetEventFlg("FLG_HORROR_CLASS_ROOM_ITEM");
			for(int i=setNum;i<9;i++){
				// UseObjectを初期化
				GameObject itemIcon;
				
				// プレハブを取得
				itemIcon = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ItemIcon"),
				                       Vector3.zero,
				                       Quaternion.identity);
				
				// どのオブジェクトから見た子供に入ったかを設定
				itemIcon.transform.SetParent(ItemListWindowObj.transform, false);
				
				SetAtlasSprite.SetSprite(itemIcon,"UI/ItemAtlas1","icon_item_horror_eye");

				itemIcon.name = "item_horror_eye";
				if(i < 5)
				{
					itemIcon.GetComponent<RectTransform>().SetLocalPosition(-298f+149f*(i%5),46f);
				}
				else
				{
					itemIcon.GetComponent<RectTransform>().SetLocalPosition(-224f+149f*(i%5),-44f);
				}

			}
		}

		// Avoids a second highlight frame when the selected icon already has one.
		if (null != ItemListWindowObj.transform.FindChild(selectItem + "/ItemOnFrame")) {
			return;
		}
		// The frame is only added when the selected item's icon is on the page just built.
		if (string.Empty != selectItem &&
		    null != ItemListWindowObj.transform.FindChild (selectItem)) {
			GameObject itemOnFrame = Instantiate (Resources.Load<GameObject> ("Prefabs/UI/ItemOnFrame"), 
                        Vector3.zero,
                        Quaternion.identity);
			itemOnFrame.transform.SetParent (ItemListWindowObj.transform.FindChild (selectItem).transform, false);
			itemOnFrame.name = "ItemOnFrame";
			itemOnFrame.transform.SetLocalPosition(0f,-2f);
		}

	}
	
	/// <summary>
	/// Handles an icon tap. Tapping the selected item again deselects it. A new item becomes
	/// selectItem and fills the detail panel in use mode or the After side in match mode.
	/// OnItemActionBtn passes isBack when restoring a selection, which skips both the frame removal
	/// and the deselect toggle.
	/// </summary>
	public void SelectItem(string itemName,bool isBack = false)
	{
		// Removes the previous item's highlight frame before the selection changes.
		if(string.Empty != selectItem && !isBack &&
		   null != ItemListWindowObj.transform.FindChild(selectItem))
		{
			Debug.Log ("Destroy");
			Destroy(ItemListWindowObj.transform.FindChild(selectItem+"/ItemOnFrame").gameObject);
		}

		// 今回も同じアイテムを選択したか
		if(itemName.Equals(selectItem) && !isBack)
		{
			if(isUseMode)
			{
				selectItem = string.Empty;
				// アイテムを使用したアイテム情報をセットする
				GameData.Instance.SetItem = string.Empty;
				
				// 選択を解除したので詳細を消します
				ItemDetailObj.SetActive(false);
				ItemActionBtn.SetActive(false);
			}
			else
			{
				// In match mode, a second tap only hides the After side and disables Match until
				// another partner is picked.
				selectItem = string.Empty;
				MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
				MatchDetailObj.transform.FindChild("After/ItemContents/Text").GetComponent<Text>().enabled = false;
				MatchDetailObj.transform.FindChild("After/ItemContents/Base").GetComponent<Image>().enabled = false;
				MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = false;
				ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
			}
		}
		else
		{
			selectItem = itemName;
			// 使用モードなら
			if(isUseMode)
			{
				DisplayItemUseModeBtnAnimation();
				DisplayItemDetailAnimation();
				
				// ItemTextの表示を変える
				ItemDetailObj.transform.FindChild("ItemContents/Contents").GetComponent<Text>().text = 
					GameData.Instance.GetItemDetailContents(itemName);

				ItemDetailObj.transform.FindChild("ItemContents/Name").GetComponent<Text>().text = 
					"[" + GameData.Instance.GetItemDetailName(itemName) + "]";

				// 画像はアドレスを直接入れることにより表示を分けます
				GameObject image = ItemDetailObj.transform.FindChild("Image").gameObject;
				if(!SetAtlasSprite.SetSprite(image,"UI/ItemAtlas1",itemName,true)){
					if(!SetAtlasSprite.SetSprite(image,"UI/ItemAtlas2",itemName,true)){
						SetAtlasSprite.SetSprite(image,"UI/ItemAtlas3",itemName,true);
					}
				}
			}
			else
			{
				// Picking the first item of the pair as its own partner counts as a deselect.
				if(matchItem.Equals(selectItem))
				{
					selectItem = string.Empty;
					MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
					MatchDetailObj.transform.FindChild("After/ItemContents/Text").GetComponent<Text>().enabled = false;
					MatchDetailObj.transform.FindChild("After/ItemContents/Base").GetComponent<Image>().enabled = false;
					MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = false;
					ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
					return;
				}
				// A distinct partner is chosen, so Match can now be pressed to try the
				// combination.
				ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = true;
				GameObject image = MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().gameObject;
				if(!SetAtlasSprite.SetSprite(image,"UI/ItemAtlas1",selectItem,true)){
					if(!SetAtlasSprite.SetSprite(image,"UI/ItemAtlas2",selectItem,true)){
						SetAtlasSprite.SetSprite(image,"UI/ItemAtlas3",selectItem,true);
					}
				}
				MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = true;
				MatchDetailObj.transform.FindChild("After/ItemContents/Text").GetComponent<Text>().text = GameData.Instance.GetItemDetailName(selectItem);


				DisplayMatchItemDetailAnimation();
			}
		}
	}

	/// <summary>
	/// The Use/Back button. In use mode it equips selectItem and starts that item's use event, or
	/// just closes the popup when no event exists; item_horror_eye is cleared instead of equipped.
	/// In match mode it acts as Back and returns to use mode with the pair's first item selected
	/// again.
	/// </summary>
	public void OnItemActionBtn()
	{
		if(isUseMode)
		{
			if(selectItem.Equals("item_horror_eye")){
				GameData.Instance.SetItem = string.Empty;
				OnClose();
				return;
			}
			// アイテムを使用したアイテム情報をセットする
			GameData.Instance.SetItem = selectItem;
			
			// 使用状態のアイテムの影響を与えられるイベントがあるかチェック
			if(string.Empty != GameData.Instance.GetUseItemEvent(selectItem))
			{
				// 該当イベントが存在した場合イベントの開始
				if(UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(GameData.Instance.GetUseItemEvent(selectItem)))
				{
					UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				}
			}else{
				OnClose();
				return;
			}
		}
		else
		{
			// マッチ画面か使用アイテム画面かで左右の表示を切り替える
			SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
			MatchDetailObj.SetActive(false);
			UseBtn.SetActive(true);
			MatchBackBtn.SetActive(false);
			ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = true;
			
			// 選択中のアイテムの枠をDestroyします
			if(string.Empty != selectItem)
			{
				// Must run before selectItem is overwritten, so the frame removed belongs to the
				// partner that was picked in match mode.
				Destroy(ItemListWindowObj.transform.FindChild (selectItem + "/ItemOnFrame").gameObject);
			}
			
			// isUseModeをTrue
			isUseMode = true;
			
			// selectItemにmatchItemを入れます
			selectItem = matchItem;
			
			// カラーの調整（別のページのアイテムは今置かれていない）
			if(string.Empty != selectItem && null != ItemListWindowObj.transform.FindChild(selectItem))
			{
				ItemListWindowObj.transform.FindChild(selectItem).GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,1f);
			}

			// もともとmatchItemの配置になっていたのをselectItemに帰します
			matchItem = string.Empty;
			
			// SelectItem
			SelectItem(selectItem,true);
		}
	}
	
	// アイテムを使用する状態のボタン表示時のアニメーションを表示
	private void DisplayItemUseModeBtnAnimation()
	{
		// すでに表示ならアニメーション表示しない
		if(ItemActionBtn.activeSelf)
		{
			return;
		}
		
		// 座標を退避しておく
		UseBtn.transform.SetLocalPositionX ( -552f);
		MatchBtn.transform.SetLocalPositionX ( 552f);
		
		// 表示
		ItemActionBtn.SetActive(true);
		
		// アニメーション
		UseBtn.transform.DOLocalMoveX(-201f,0.2f,true);
		MatchBtn.transform.DOLocalMoveX(201f,0.2f,true);
	}
	
	// アイテムの詳細の表示時のアニメーションを表示
	private void DisplayItemDetailAnimation()
	{
		Transform itemContentsTransform = ItemDetailObj.transform.FindChild("ItemContents");

		// The scale goes from 0 to 1.1 after a 0.1s delay, then to 0.9, then back to 1, taking
		// 0.3s in all. Appending to the Sequence makes each step wait for the one before.
		itemContentsTransform.SetLocalScale ( 0f, 0f);

		ItemDetailObj.SetActive(true);

		Sequence itemDetailSequence = DOTween.Sequence();
		
		itemDetailSequence.Append(
			itemContentsTransform.DOScale(new Vector3(1.1f,1.1f), 0.1f).SetDelay(0.1f)
			);
		
		// バウンドっぽい動作も入れてみる
		// 縮小
		itemDetailSequence.Append(
			itemContentsTransform.DOScale(new Vector3(0.9f,0.9f), 0.05f)
			);
		
		// 元の大きさへ 
		itemDetailSequence.Append(
			itemContentsTransform.DOScale(new Vector3(1f,1f), 0.05f)
			);
		
	}
	
	// アイテムの詳細の表示時のアニメーションを表示
	private void DisplayMatchItemDetailAnimation()
	{
		Transform itemContentsTransform = MatchDetailObj.transform.FindChild("After/ItemContents");

		itemContentsTransform.SetLocalScale ( 0f, 0f);


		// The After text and base are enabled again here because deselecting a partner hides them.
		MatchDetailObj.transform.FindChild("After/ItemContents/Text").GetComponent<Text>().enabled = true;
		MatchDetailObj.transform.FindChild("After/ItemContents/Base").GetComponent<Image>().enabled = true;	
	


		Sequence itemDetailSequence = DOTween.Sequence();
		
		itemDetailSequence.Append(
			itemContentsTransform.DOScale(new Vector3(1.1f,1.1f), 0.1f).SetDelay(0.1f)
			);
		
		// バウンドっぽい動作も入れてみる
		// 縮小
		itemDetailSequence.Append(
			itemContentsTransform.DOScale(new Vector3(0.9f,0.9f), 0.05f)
			);
		
		// 元の大きさへ 
		itemDetailSequence.Append(
			itemContentsTransform.DOScale(new Vector3(1f,1f), 0.05f)
			);
		
	}

	
	// アイテムを使う⇔別のアイテムをマッチさせるのボタンを押されたらの処理
	public void OnMatch()
	{
		// The Match button. In use mode it enters match mode with the current item; in match mode
		// it tries to combine matchItem with selectItem.
		if(isUseMode)
		{
			// アニメーションを切り替えたりする
			MoveMatchDisplay();
		}
		else
		{
			// matchKeyから本当にマッチさせるべきkeyを見つかり出す
			// json上は複数のマッチが起きるようにしてあるため配列で格納する
			string matchKeyString = GameData.Instance.GetMatchItemKey(matchItem);
			// GameData gives the allowed partners as a comma-separated string. For example, "a,b"
			// becomes [a, b], and the pick matches when it is in that list.
			string[] matchKeyAry = matchKeyString.Split(',');
			List<string> matchList = new List<string>();
			matchList.AddRange(matchKeyAry);
			
			if(0 != matchList.Count)
			{
				// 含まれていたなら一致
				// 含まれていなかったなら不一致
				if(matchList.Contains(selectItem))
				{
					// マッチ成功時の効果音
					SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);

					// マッチされたアイテムの名前を取ります
					string matchedItem = GameData.Instance.GetMatchedItemKey(selectItem);
					
					Debug.Log("matchedItem:"+matchedItem);
					
					// マッチされるアイテムをフラグでONにして、今使用しているアイテムをなしにする
					GameData.Instance.SetItemFlg(matchedItem);
					
					// マッチによって消すアイテムならリストから削除する
					if(GameData.Instance.IsDeleteMatchedItem(selectItem))
					{
						GameData.Instance.DeleteItemFlg(selectItem);
					}
					if(GameData.Instance.IsDeleteMatchedItem(matchItem))
					{
						GameData.Instance.DeleteItemFlg(matchItem);
					}
					
					// 付けられたアイテムを強制的に外す
					if(GameData.Instance.SetItem.Equals(selectItem) || GameData.Instance.SetItem.Equals(matchItem))
					{
						GameData.Instance.SetItem = string.Empty;
						UnityEngine.GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
					}
					
					// マッチしたアイテムでイベントが起きるならイベント開始
					string evKey = GameData.Instance.GetMatchItemEvent(matchedItem);
					if(null != evKey && string.Empty != evKey)
					{
						if(UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(evKey))
						{
							UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
						}
					}

					// The icons are told to remove themselves, and the first page is rebuilt from
					// the updated item flags.
					ItemListWindowObj.BroadcastMessage("DestroyIcon",SendMessageOptions.DontRequireReceiver);
				
					// 今開かれているパネルのアイテムをすべて削除したので再度作り直す
					CreateItemIcon();
					
					// matchDetailObjを不可視化します。
					MatchDetailObj.SetActive(false);
					// じぶんが使用モードに戻し
					isUseMode = true;

					// The result's icon gets a highlight frame unless it already has one.
					if(null == ItemListWindowObj.transform.FindChild(matchedItem+"/ItemOnFrame")){
						// matchした結果のアイテムを選択状態にする
						GameObject itemOnFrame = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ItemOnFrame"),
						                                     Vector3.zero,
						                                     Quaternion.identity);
						
						itemOnFrame.transform.SetParent(ItemListWindowObj.transform.FindChild(matchedItem), false);
						itemOnFrame.name = "ItemOnFrame";
						itemOnFrame.transform.SetLocalPosition(0f,-2f);
					}
					// isUseMode is already true at this point, so this shows the result in the
					// use-mode detail panel as a fresh selection.
					SelectItem(matchedItem,false);

					UseBtn.SetActive(true);
					MatchBackBtn.SetActive(false);

				}
				else
				{
					// Wrong pair: only the mismatch text appears, and both picks stay as they are.
					MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = true;
				}
			}
			else
			{
				MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Enters match mode. The current item becomes matchItem and fills the Before side, and the
	/// After side and mismatch text are hidden. Match stays disabled until SelectItem picks a
	/// different partner, and the Use button is swapped for the Back button.
	/// </summary>
	private void MoveMatchDisplay()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		
		isUseMode = false;
		matchItem = selectItem;
		selectItem = string.Empty;
		
		ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
		ItemDetailObj.SetActive(false);
		MatchDetailObj.SetActive(true);
		
		GameObject image = MatchDetailObj.transform.FindChild("Before/Image").GetComponent<Image>().gameObject;
		if(!SetAtlasSprite.SetSprite(image,"UI/ItemAtlas1",matchItem,true)){
			if(!SetAtlasSprite.SetSprite(image,"UI/ItemAtlas2",matchItem,true)){
				SetAtlasSprite.SetSprite(image,"UI/ItemAtlas3",matchItem,true);
			}
		}
		MatchDetailObj.transform.FindChild("Before/Text").GetComponent<Text>().text = GameData.Instance.GetItemDetailName(matchItem);									  

		MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
		MatchDetailObj.transform.FindChild("After/ItemContents/Text").GetComponent<Text>().enabled = false;
		MatchDetailObj.transform.FindChild("After/ItemContents/Base").GetComponent<Image>().enabled = false;
		MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = false;

		UseBtn.SetActive(false);
		MatchBackBtn.SetActive(true);
	}
	
	// ページを送るボタンを押された場合の処理
	public void OnPageFeed(bool isNext)
	{
		// 子供に入っている子供のDestroyを行う
		foreach(Transform child in ItemListWindowObj.transform)
		{
			Destroy(child.gameObject);
		}
		// Destroyはフレームの最後なので、作り直すアイコンと名前が重ならないように外しておく
		ItemListWindowObj.transform.DetachChildren();

		// 今開かれているパネルのアイテムをすべて削除したので再度作り直す
		if(isNext)
		{
			// The buttons only reach two pages: Next shows page 1 and hides itself, and Previous
			// shows page 0 and hides itself.
			CreateItemIcon(1);
			PageNextObj.SetActive(false);
			PagePrevObj.SetActive(true);
		}
		else
		{
			CreateItemIcon();
			PageNextObj.SetActive(true);
			PagePrevObj.SetActive(false);
		}
	}


	//-- コールバック --//

	public void OnClose()
	{
		// Refreshes the equipped item icon first, then closes the popup, passing false when
		// UIManager reports that an item event was used.
		UnityEngine.GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
		if (!UnityEngine.GameObject.Find ("UICanvas").GetComponent<UIManager> ().IsUsedItemEvent ()) {
			UnityEngine.GameObject.Find ("UICanvas").GetComponent<UIManager> ().ClosePopup (true);
		} else {
			UnityEngine.GameObject.Find ("UICanvas").GetComponent<UIManager> ().ClosePopup (false);
		}
	}
}
