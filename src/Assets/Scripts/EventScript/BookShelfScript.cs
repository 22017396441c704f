/*
 * Lets the player put the item in use, if it is a book, on one of six shelves stored in GameData,
 * moving it off any shelf it was on, and shows each book's display name on its shelf. When exactly
 * four shelves are filled, it advances the current event through the Manager object's
 * EventManager. Unless FLG_3DAY_END_BOOK_SORT is set after that call, it then empties all six
 * shelves again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookShelfScript : MonoBehaviour {

	void Start () {
		DisplayBooks ();
	}

	/// <summary>
	/// 棚タップ：使用中の本をしまい、4冊並んだら判定へ
	/// </summary>
	public void OnShelf (int shelfNo) {
		string book = GameData.Instance.SetItem;
		if (!book.StartsWith ("item_book_")) {
			return;
		}
		for (int i = 0; i < 6; i++) {
			if (GameData.Instance.GetBookShelfBook (i).Equals (book)) {
				GameData.Instance.SetBookShelfBook (i, string.Empty);
			}
		}
		GameData.Instance.SetBookShelfBook (shelfNo, book);

		if (4 == DisplayBooks ()) {
			// EVENT_3DAY_BOOKSHELF の CheckBook
			GameObject.Find ("Manager").GetComponent<EventManager> ().AdvanceEvent ();
			if (!GameData.Instance.GetEventFlg ("FLG_3DAY_END_BOOK_SORT")) {
				// 本が一斉に棚から落ちる
				for (int i = 0; i < 6; i++) {
					GameData.Instance.SetBookShelfBook (i, string.Empty);
				}
				DisplayBooks ();
			}
		}
	}

	/// <summary>
	/// 各棚の本を表示し、冊数を返す
	/// </summary>
	int DisplayBooks () {
		int num = 0;
		for (int i = 0; i < 6; i++) {
			string book = GameData.Instance.GetBookShelfBook (i);
			transform.FindChild (i + "/Text").GetComponent<Text> ().text = string.Empty == book ? string.Empty : GameData.Instance.GetItemDetailName (book);
			if (string.Empty != book) {
				num++;
			}
		}
		return num;
	}
}
