/*
 * Sorts the player into one of eight result types from two touch counters held in GameData and
 * shows the result. Start works out the type once, hands its number and title to the SNSScript on
 * the same object, and then fills the Title and Contents labels. The title and the body text come
 * from two parallel switches keyed by the same number. OnClose plays a sound and removes the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI; 

public class DiagnosisScript : MonoBehaviour {

	#region Unity Method

	void Start () {
		// Computed once and reused for the SNSScript call and both labels, so all three agree on
		// the same type.
		int type = this.CalculateType();
		// send type
		this.GetComponent<SNSScript>().SetDignosisType(type.ToString(),this.GetTypeTitle(type));
		this.transform.FindChild("Title").GetComponent<Text>().text = this.GetTypeTitle(type);
		this.transform.FindChild("Contents").GetComponent<Text>().text = this.GetTypeContents(type);
	}

	#endregion

	#region Function

	/// <summary>
	/// calculate type
	/// </summary>
	/// <returns>judge type</returns> 
	private int CalculateType() {
		// Pictures win only when strictly higher, so a tie (including 0 and 0) falls to the
		// sculpture branch. Each branch grades by the winning count: over 34, over 19, over 9,
		// else lowest. Example: pictures 12 and sculptures 8 gives 12 > 9, so type 2. Pictures 5
		// and sculptures 5 gives type 5.
		if (GameData.Instance.SculptureTouchCount < GameData.Instance.PictureTouchCount) {
			if (34 < GameData.Instance.PictureTouchCount) return 4;
			else if (19 < GameData.Instance.PictureTouchCount) return 3;
			else if (9 < GameData.Instance.PictureTouchCount) return 2;
			else return 1;
		} else {
			if (34 < GameData.Instance.SculptureTouchCount) return 8;
			else if (19 < GameData.Instance.SculptureTouchCount) return 7;
			else if (9 < GameData.Instance.SculptureTouchCount) return 6;
			else return 5;
		} 
	}

	/// <summary>
	/// get type title
	/// </summary>
	/// <param name="type">type</param>
	private string GetTypeTitle(int type) {
		// Returns an empty string for numbers outside 1 to 8. CalculateType only produces 1 to 8,
		// so Start never reaches the default.
		string title = string.Empty;
		switch (type) {
		case 1:
			title = "絵画好きタイプ";
			break;
		case 2:
			title = "絵画美術館のオーナータイプ";
			break;
		case 3:
			title = "絵画の研究者タイプ";
			break;
		case 4:
			title = "絵画の鑑定人タイプ";
			break;
		case 5:
			title = "彫刻好きタイプ";
			break;
		case 6:
			title = "彫刻美術館のオーナータイプ";
			break;
		case 7:
			title = "ベテラン彫刻家タイプ";
			break;
		case 8:
			title = "彫刻の鑑定人タイプ";
			break;
		default:
			break;
		}
		return title;
	}

	/// <summary>
	/// get type contents
	/// </summary>
	/// <param name="type">type</param>
	private string GetTypeContents(int type) {
		// Uses the same numbering as GetTypeTitle, so keep both switches in step when adding or
		// renumbering a type.
		string contents = string.Empty;
		switch (type) {
		case 1:
			contents = "絵画作品を1〜9回鑑賞したあなたは\n彫刻より絵画に興味がある\n絵画好きタイプです！\n脱出ゲームでは注目されない\n部分にも目を向けると\n新しい発見ができるかも。";
			break;
		case 2:
			contents = "絵画作品を10回以上鑑賞したあなたは\n絵画好きが高じて\nついにはコレクションしてしまう\n美術館のオーナータイプです。\n気に入った作品は手元においておきたくなり、手に入れたら日がな一日眺めていることもしばしば。\n脱出ゲームでは取得したアイテムやファイルを何度も見返し、新しい発見がないか\n常に探しています。";
			break;
		case 3:
			contents = "絵画作品を20回以上鑑賞したあなたは\n絵についてのマニアックな知識を\nもちあわせている\n絵画の研究者タイプです。\n興味がある事柄については誰よりも\n調査を重ね、実践・研究する努力家。\n脱出ゲームでは詰まってしまっても\nズルはせずに、時間がかかっても自分で\n解決できる力を持っています。";
			break;
		case 4:
			contents = "絵画作品を35回以上鑑賞したあなたは\n鑑定ができるレベル！\n絵画の鑑定人タイプです。\n絵画作品の隅から隅まで調査し異常がないかチェックするその姿はまさしく鑑定人。\n絵の具の盛り上がり方を見るだけで画家がどのようにして絵を描いたのかを\n頭の中で再現できるほど。\n脱出ゲームではこれ以上ないほどに周囲を調べ、隠れた要素がないか探し出すことに注力しています。\n";
			break;
		case 5:
			contents = "彫刻作品を1〜9回鑑賞したあなたは\n絵画より彫刻に興味がある\n彫刻家見習いタイプです。\n脱出ゲームでは注目されない部分にも\n目を向けると新しい発見ができるかも。";
			break;
		case 6:
			contents = "彫刻作品を10回以上鑑賞したあなたは\n彫刻好きが高じて\nついにはコレクションしてしまう\n美術館のオーナータイプです。\n気に入った作品は\n手元においておきたくなり、\n手に入れたら日がな一日眺めていることもしばしば。\n脱出ゲームでは取得したアイテムやファイルを何度も見返し、新しい発見がないか常に探しています。";
			break;
		case 7:
			contents = "彫刻作品を20回以上鑑賞したあなたは\nマニアックな知識をもちあわせている\nベテラン彫刻家タイプです。\n興味がある事柄については誰よりも\n調査を重ね、実践・研究する努力家。\n手先が器用で\n立体的にものごとが見れます。\n脱出ゲームでは詰まってしまっても\nズルはせずに、時間がかかっても自分で\n解決できる力を持っています。";
			break;
		case 8:
			contents = "彫刻作品を35回以上鑑賞したあなたは\rもう彫刻作品の鑑定ができるレベル！\n彫刻の鑑定人タイプです。\n彫刻作品の隅から隅まで調査し異常がないかチェックするその姿はまさしく鑑定人。\n作品表面の細かな傷を見るだけで彫刻家がどのようにして作ったのかを\n頭の中で再現できるほど。\n脱出ゲームではこれ以上ないほどに周囲を調べ、隠れた要素がないか探し出すことに注力しています。\n";
			break;
		default:
			break;
		}	
		return contents;
	}

	#endregion

	#region Event Response

	/// <summary>
	/// close popup response
	/// </summary>
	public void OnClose() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon);
		Destroy(this.gameObject);
	}

	#endregion
}
