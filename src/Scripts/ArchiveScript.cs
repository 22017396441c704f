/*
 * Lays out one button for each archive entry the player holds, in the key order of GetArchiveDic.
 * Choosing an entry shows it large in a second panel and hides the list. It also marks the entry
 * read and hides its NEW badge, which the list finds by the key that names the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveScript : MonoBehaviour
{
	[SerializeField] GameObject ArchiveListObj;
	[SerializeField] GameObject ArchiveFileObj;

	void Start ()
	{
		int setNum = 0;

		// 手に入れている資料を表の順に並べます
		foreach(string key in GameData.Instance.GetArchiveDic().Keys)
		{
			if(GameData.Instance.GetArchiveData(key))
			{
				GameObject file = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ArchiveFile"),
				                              Vector3.zero,
				                              Quaternion.identity);
				file.transform.SetParent(ArchiveListObj.transform, false);
				file.name = key;
				SetAtlasSprite.SetSprite(file,"UI/FileAtlas1",key);
				// Three columns 240 apart and rows 200 apart: the fifth entry (setNum 4) lands at
				// column 1, row 1, that is (0, -80).
				file.transform.SetLocalPosition(-240f+240f*(setNum%3),120f-200f*(setNum/3));

				// まだ読んでいない資料にはNEW
				file.transform.FindChild("New").gameObject.SetActive(!GameData.Instance.ReadFile(key));
				file.GetComponent<Button>().onClick.AddListener(() => OnFile(key));
				setNum++;
			}
		}
	}

	// 資料を大きく表示して既読にします
	void OnFile(string key)
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		SetAtlasSprite.SetSprite(ArchiveFileObj.transform.FindChild("Image").gameObject,"UI/FileAtlas1",key,true);
		GameData.Instance.SetReadFile(key);
		ArchiveListObj.transform.FindChild(key+"/New").gameObject.SetActive(false);
		ArchiveListObj.SetActive(false);
		ArchiveFileObj.SetActive(true);
	}

	public void OnClose()
	{
		UnityEngine.GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup();
	}
}
