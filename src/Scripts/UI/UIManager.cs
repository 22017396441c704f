/*
 * Runs the in-game header. Each menu button creates a popup prefab under this object, and
 * OpenPopup holds the single popup opened through these buttons. Pressing a button whose popup is
 * already open closes it. Pressing a different button goes through CheckCreateHeaderPopup, which
 * destroys the open popup, plays the open sound and requests an interstitial ad before the new
 * popup is created. The button handlers return early while GameData.Instance.CanPushUIFlg is
 * false, and Start keeps the magatama counter and ad banner in step with GameData.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;

public class UIManager : MonoBehaviour {
	/// <summary>
	/// These names are given to created popups. CheckCreateHeaderPopup compares OpenPopup.name
	/// against them to detect a second press, so a popup with a different name would not close on
	/// the second press.
	/// </summary>
	private string BtnItem 		= "ItemPop";
	private string BtnArchive 	= "ArchivePop";
	private string BtnConfig 	= "ConfigPop";
	private string BtnHint    	= "HintPop";
	private string BtnMap    	= "MapPop";
	[SerializeField]	private GameObject SetItemIcon;
	[SerializeField]	private GameObject MagatamaCountObj;
	[SerializeField]	private GameObject HeaderObj;
	[SerializeField]	private GameObject SaveBtn;
	[SerializeField]	private GameObject Ads;

	private GameObject OpenPopup;

	private int displayIndex;

	void Start()
	{
		// Popups are inserted at this index, which places them just before Header in sibling
		// order, so the header draws above them.
		displayIndex = transform.FindChild("Header").GetSiblingIndex();
		SetSaveBtn();
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().DisplayNative();

		//まがたま数更新通知受け取り
		GameData.Instance.ObserveEveryValueChanged(x => x.GetAllMagatama()).Subscribe(_ =>
			{
				MagatamaCountObj.GetComponent<Text>().text = GameData.Instance.GetAllMagatama().ToString();
			}).AddTo(this);

		//広告表示更新通知受け取り
		GameData.Instance.ObserveEveryValueChanged(x => x.IsDisplayAds).Subscribe(_ =>
			{
				if( GameData.Instance.IsDisplayAds )
				{
					Ads.SetActive(true);
				}
				else
				{
					Ads.SetActive(false);
				}
			}).AddTo(this);
	}

	public void DisplayHeader()
	{
		HeaderObj.SetActive(true);
	}

	private bool CheckCreateHeaderPopup(string btnName)
	{
		// Touch is disabled before any check, including when the popup is already open. ClosePopup
		// re-enables it 0.1 s after closing.
		GameData.Instance.CanTouchFlg = false;
		// Each branch only tests whether the open popup already has the requested name. A name
		// outside these five always goes on to creation.
		if( BtnItem == btnName)
		{
			if( null != OpenPopup && OpenPopup.name.Equals(BtnItem) )
			{
				return false;
			}
		}
		else if( BtnArchive == btnName)
		{
			if( null != OpenPopup && OpenPopup.name.Equals(BtnArchive) )
			{
				return false;
			}
		}
		else if( BtnHint == btnName)
		{
			if( null != OpenPopup && OpenPopup.name.Equals(BtnHint) )
			{
				return false;
			}
		}
		else if( BtnConfig == btnName)
		{
			if( null != OpenPopup && OpenPopup.name.Equals(BtnConfig) )
			{
				return false;
			}
		}
		else if( BtnMap == btnName)
		{
			if( null != OpenPopup && OpenPopup.name.Equals(BtnMap) )
			{
				return false;
			}
		}

		// The previous popup is destroyed before the caller instantiates the new one, so the
		// buttons keep at most one popup open.
		if( null != OpenPopup)
		{
			Destroy(OpenPopup);
		}
		OpenPopup = null;

		SoundManager.Instance.PlaySE(define.SoundOpenMenu,1.0f);	//開いた音

		//広告表示
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().ShowAdfurikunIntersAd(0);

		return true;
	}
	public void OnMenuItem()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}

		// A false result means this button's popup is already open, so the press closes it instead
		// of creating a duplicate.
		if(!CheckCreateHeaderPopup(BtnItem))
		{
			if( !IsUsedItemEvent() )
			{
				ClosePopup();
			}
			else
			{
				ClosePopup();
			}
			return;
		}

		//Popup生成
		GameObject obj = Instantiate( Resources.Load("Prefabs/UI/ItemPop") as GameObject , Vector3.zero,Quaternion.identity );
		obj.transform.SetParent(transform,false);
		obj.name = BtnItem;
		// Every popup uses this insertion point, below the header.
		obj.transform.SetSiblingIndex(displayIndex);
		OpenPopup = obj;
	}

	public void OnArchive()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}

		if(!CheckCreateHeaderPopup(BtnArchive))
		{
			ClosePopup();
			return;
		}
		//Popup生成
		GameObject obj = Instantiate( Resources.Load("Prefabs/UI/ArchivePop") as GameObject , Vector3.zero,Quaternion.identity );
		obj.transform.SetParent(transform,false);
		obj.name = BtnArchive;
		obj.transform.SetSiblingIndex(displayIndex);
		OpenPopup = obj;
	}

	public void OnConfig()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}

		if(!CheckCreateHeaderPopup(BtnConfig))
		{
			ClosePopup();
			return;
		}
		//Popup生成
		GameObject obj = Instantiate( Resources.Load("Prefabs/UI/ConfigPop") as GameObject , Vector3.zero,Quaternion.identity );
		obj.transform.SetParent(transform,false);
		obj.name = BtnConfig;
		obj.transform.SetSiblingIndex(displayIndex);
		OpenPopup = obj;
	}

	public void OnHint()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}

		if(!CheckCreateHeaderPopup(BtnHint))
		{
			ClosePopup();
			return;
		}
		//Popup生成
		GameObject obj = Instantiate( Resources.Load("Prefabs/UI/HintPop") as GameObject , Vector3.zero,Quaternion.identity );
		obj.transform.SetParent(transform,false);
		obj.name = BtnHint;
		obj.transform.SetSiblingIndex(displayIndex);
		OpenPopup = obj;
	}
	/// <summary>
	/// Opens the hint popup straight into its shop view. It skips the CanPushUIFlg check, the
	/// already-open test, the sound and the ad of the button path. It still becomes OpenPopup, so
	/// header buttons and ClosePopup can close it.
	/// </summary>
	public void DisplayShop()
	{
		//Popup生成
		GameObject obj = Instantiate( Resources.Load("Prefabs/UI/HintPop") as GameObject , Vector3.zero,Quaternion.identity );
		obj.transform.SetParent(transform,false);
		obj.name = BtnHint;
		obj.transform.SetSiblingIndex(displayIndex);
		OpenPopup = obj;
		obj.GetComponent<HintScript>().OnShop();
	}

	public void OnMap()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}

		if(!CheckCreateHeaderPopup(BtnMap))
		{
			ClosePopup();
			return;
		}
		//Popup生成
		GameObject obj = Instantiate( Resources.Load("Prefabs/UI/MapPop") as GameObject , Vector3.zero,Quaternion.identity );
		obj.transform.SetParent(transform,false);
		obj.name = BtnMap;
		obj.transform.SetSiblingIndex(displayIndex);
		OpenPopup = obj;
	}

	/// <summary>
	/// Logs the ad-play event with source Header before starting the movie flow.
	/// </summary>
	public void OnMovie()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAdsPlay("Header");
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().OnMovieBtn();
	}

	public void SetUseItemIcon()
	{
		// An empty SetItem hides the icon image. Otherwise the icon_ sprite is looked up in
		// ItemAtlas1, then ItemAtlas2, then ItemAtlas3, stopping at the first SetSprite call that
		// returns true, and the image is enabled whichever atlas matched.
		if( string.Empty == GameData.Instance.SetItem )
		{
			SetItemIcon.transform.FindChild("Image").GetComponent<Image>().enabled = false;
		}
		else
		{
			GameObject iconObj = SetItemIcon.transform.FindChild("Image").gameObject;
			if( !SetAtlasSprite.SetSprite(iconObj,"UI/ItemAtlas1","icon_"+GameData.Instance.SetItem) )
			{
				if(!SetAtlasSprite.SetSprite(iconObj,"UI/ItemAtlas2","icon_"+GameData.Instance.SetItem) )
				{
					SetAtlasSprite.SetSprite(iconObj,"UI/ItemAtlas3","icon_"+GameData.Instance.SetItem);
				}
			}
			SetItemIcon.transform.FindChild("Image").GetComponent<Image>().enabled = true;
		}
	}

	public void UnDisplayItemIcon()
	{
		SetItemIcon.SetActive(false);
	}

	public bool IsUsedItemEvent()
	{
		return false;
	}

	/// <summary>
	/// With isTouch false the popup is destroyed silently: no sound plays and CanTouchFlg is left
	/// unchanged. With true, touch comes back after 0.1 s.
	/// </summary>
	public void ClosePopup(bool isTouch = true)
	{
		if( null != OpenPopup)
		{
			Destroy(OpenPopup);
		}
		OpenPopup = null;

		if( isTouch )
		{
			SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);	//セレクトーン

			Observable.Timer(System.TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
				{
					GameData.Instance.CanTouchFlg = true;
				});
		}
	}
	
	public void SetSaveBtn()
	{
		// This only ever shows the save button; nothing here hides it again.
		if( GameData.Instance.IsPurchaseAds )
		{
			SaveBtn.SetActive(true);
		}
	}

	public void OnAds()
	{
		if( !GameData.Instance.CanPushUIFlg )
		{
			return;
		}
		// Opens an external page, but only while UI input is allowed.
		Application.OpenURL("https://portal.example/portal/public/index/?ctg=4&from=detective");
	}
}
