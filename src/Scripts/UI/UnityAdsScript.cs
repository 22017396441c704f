/*
 * Holds per-platform app ID fields; its ad methods do nothing and report ads unavailable.
 */
using UnityEngine;

public class UnityAdsScript : MonoBehaviour {

	[SerializeField] private string AndroidAppId;
	[SerializeField] private string IOSAppId;

	void Start()
	{
	}

	public void ShowRewardVideo()
	{
	}

	public bool CanShowingAds()
	{
		return false;
	}
}
