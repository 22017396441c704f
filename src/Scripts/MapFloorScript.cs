/*
 * Forwards a place button press to the MapScript on the parent object.
 */
using UnityEngine;

public class MapFloorScript : MonoBehaviour {

	public void PushFloorButton(string place_name)
    {// ボタンに入れて全部のボタンとはじめからスクリプトを結ぶのではなく、フロア選択ボタンがあるオブジェクトから検索をかけてスクリプトを落として使う
        transform.parent.GetComponent<MapScript>().MovePlace(place_name);
	}

}
