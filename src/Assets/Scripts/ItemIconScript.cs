/*
 * Marks an item icon as selected by adding a frame child to it and asks the ItemScript on the item
 * popup to show that item, with or without the menu sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIconScript : MonoBehaviour {

	public void OnItemIcon() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		//枠表示
		if (null == GameObject.Find("UICanvas/ItemPop/ItemListWindow/" + transform.name + "/ItemOnFrame")) {
			GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/ItemOnFrame"), Vector3.zero, Quaternion.identity) as GameObject;
			prefab.transform.SetParent(transform, false);
			prefab.name = "ItemOnFrame";
			prefab.transform.SetLocalPosition(0.0f, -2f);

		}
		//説明文表示
		GameObject.Find("UICanvas/ItemPop").GetComponent<ItemScript>().SelectItem(transform.name);

	}

	public void OnItemIconNotSE() {
		//枠表示
		if (null == GameObject.Find("UICanvas/ItemPop/ItemListWindow/" + transform.name + "/ItemOnFrame")) {
			GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/ItemOnFrame"), Vector3.zero, Quaternion.identity) as GameObject;
			prefab.transform.SetParent(transform, false);
			prefab.name = "ItemOnFrame";
			prefab.transform.SetLocalPosition(0.0f, -2f);

		}
		//説明文表示
		GameObject.Find("UICanvas/ItemPop").GetComponent<ItemScript>().SelectItem(transform.name);
	}

	void DestroyIcon() {
		Destroy(this.gameObject);
	}
}
