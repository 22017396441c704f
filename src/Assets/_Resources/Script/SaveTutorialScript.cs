/*
 * Tutorial overlay that blocks touch and UI input while it is shown: Start clears both GameData
 * flags, and DestroyPrefab sets them back before removing the overlay.
 */
using UnityEngine;

public class SaveTutorialScript : MonoBehaviour {

    private void Start()
    {
		GameData.Instance.CanTouchFlg = false;
		GameData.Instance.CanPushUIFlg = false;
    }

    public void DestroyPrefab()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		GameData.Instance.CanTouchFlg = true;
		GameData.Instance.CanPushUIFlg = true;
        Destroy(gameObject);
    }

}
