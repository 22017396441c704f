using UnityEngine;

public class ReviewMailScript : MonoBehaviour {
	public void OnYes(){
		#if UNITY_EDITOR
		//Androidで行ってほしいのでデバックの時はAndroidで表示
		string spfName = "Android";
		#elif UNITY_ANDROID
		string spfName = "Android";
		#else
		string spfName = "Other";
		#endif
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);
		string Bodystr = "";
		Bodystr += "\n\n\n\n\n\n\n\n\n\n\n\n";
		Bodystr += "※下記はユーザー様の情報を確認する為に利用しております。\n絶対に変更しないで下さい。";
		Bodystr += "\n----";
		Bodystr += "\nID:" + PlayerPrefs.GetString("user_id");
		Bodystr += "\nUA:" + spfName;
		Bodystr += "\n----";

		string url = string.Format(
			"mailto:{0}?subject={1}&body={2}",
			WWW.EscapeURL("support@playroom.example"),
			WWW.EscapeURL("プレイルームお問い合わせ"),
			WWW.EscapeURL(Bodystr)
		);
		Application.OpenURL(url);
		Destroy(gameObject);

	}
	public void OnNo(){
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		Destroy(gameObject);
	}
}
