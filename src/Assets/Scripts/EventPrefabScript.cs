using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.UI;

public class EventPrefabScript : MonoBehaviour
{
    [SerializeField] private int qCount;

    void Start()
    {
        if (0 < qCount)
        {
            for (int i = 1; i <= qCount; i++)
            {
                transform.FindChild(i.ToString()).transform.SetLocalPositionX(-640);

                var seq = DOTween.Sequence();
                seq.Append(transform.FindChild(i.ToString()).transform.DOLocalMoveX(-118, 0.2f).SetDelay(i * 0.1f));
            }
        }

        if (null != transform.FindChild("Right"))
        {
            var go = transform.FindChild("Right").gameObject;
            go.transform.SetLocalPositionX(216);
            go.transform.DOLocalMoveX(132, 0.2f);
        }

        if (null != transform.FindChild("Left"))
        {
            var go = transform.FindChild("Left").gameObject;
            go.transform.SetLocalPositionX(-216);
            go.transform.DOLocalMoveX(-132, 0.2f);
        }
    }

    public void DestoryPrefab()
    {
        Destroy(this.gameObject);
    }

    public void DestoryPrefabAndNextEvent()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
        Destroy(this.gameObject);
    }

    public void NextEvent()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
    }

    public void PlaySE(string seName)
    {
        SoundManager.Instance.PlaySE(seName, 1);
    }

    public void VibrateEvent(float time)
    {
        if (GameData.Instance.IsVIBRATE == false)
        {
            return;
        }
#if (UNITY_IOS || UNITY_ANDROID)
          Handheld.Vibrate();
          VibrateScript.vibrate(5);
#endif
    }

    public void ShakeCamera()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().ShakeCamera("2");
    }

    public void EndRandomEvent()
    {
        GameData.Instance.CanTouchFlg = true;
        GameData.Instance.CanPushUIFlg = true;
        Destroy(this.gameObject);
    }

    //ランダムマガタマ取得 - ガチャ表示
    public void OnShop()
    {
        //UICanvacのキーマガタマガチャ表示開始
        GameObject.Find("UICanvas").GetComponent<UIManager>().DisplayShop();

        if (null != GameObject.Find("PREFAB_PUZZLE"))
        {
            //パズルが残っている場合・・・ガチャ終了後に戻ってきてパズルの続きをする
            GameObject.Find("Manager").GetComponent<EventManager>().SetMainCamera(true);

            //ガチャ終了後にパズル復帰イベントを実行する
            if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_BACK_BLOCK_PUZZLE"))
            {
                GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
            }
        }

        Destroy(this.gameObject);
    }

    public void OnMovieAd()
    {
    }

    public void DestroyQuestion()
    {
        if (0 < qCount)
        {
            for (int i = qCount; 0 < i; i--)
            {
                var seq = DOTween.Sequence();
                seq.Append(transform.FindChild(i.ToString()).transform.DOLocalMoveX(-640, 0.2f).SetDelay((qCount - i) * 0.1f));
            }

        }

        GameObject.Find("Manager").GetComponent<EventManager>().EndStoryText(false);

        Observable.Timer(System.TimeSpan.FromSeconds(1.5f)).Subscribe(_ =>
        {
            Destroy(this.gameObject);
        });
    }
}
