/*
 * Runs the title screen. Start picks a quick fade-in when the passed scene parameter equals
 * define.SceneOptGame, and otherwise a slower path that shows an attention panel before a fade.
 * Both paths end in InitSetting, which resets the input flags and music, parks the menu buttons
 * off screen and slides them in after a delay. Button handlers spawn popups under UICanvas from
 * Resources prefabs. OnGhostDic and BackGostDic move the same buttons out and back with mirrored
 * staggered tweens. The scene must contain UICanvas and the named button paths, because lookups go
 * by GameObject.Find on fixed paths.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.UI;
using System;

public class TitleManager : MonoBehaviour
{
    #region variable

    /// <summary>
    /// InitSetting shows this object only when ClearCount is above zero, and hides it otherwise.
    /// </summary>
    [SerializeField]
    private GameObject GhostBookObj;

    #endregion

    #region 初期化処理

    void Start()
    {
        // Any other value takes the slower path: 3 s of attention panel plus 1.5 s of fade before
        // InitSetting runs, 4.5 s in all.
        string oScene = GlobalObject.getInstance ().StringParam;
        if(oScene.Equals(define.SceneOptGame))
        {
            FadeIn ();
            InitSetting();
        }else
        {
            // The panel is passed into DisplayFade through the timer, so it can be destroyed after
            // the fade prefab has been up for 1.5 s.
            GameObject eFade = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Title/AttensionPrefab"), Vector3.zero, Quaternion.identity);
            eFade.name = "AttensionPrefab";
            eFade.transform.SetParent(GameObject.Find("UICanvas").transform, false);
            Observable.Timer(TimeSpan.FromSeconds(3.0f)).Subscribe(_ => {
                this.DisplayFade(eFade);
            });
        }
    }

    /// <summary>
    /// Spawns the fade-in-out prefab, then after 1.5 s removes the optional attention panel and
    /// runs InitSetting; a null eFade just skips the destroy.
    /// </summary>
    void DisplayFade(GameObject eFade = null)
    {
        GameObject newObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_OUT"), Vector3.zero, Quaternion.identity);
        newObj.name = "PREFAB_FADE_IN_OUT";
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        Observable.Timer(TimeSpan.FromSeconds(1.5f)).Subscribe(_ => {
            if(null != eFade)
            {
                GameObject.Destroy(eFade);
            }
            this.InitSetting();
        });
    }

    void InitSetting()
    {
        // Both flags are set false here and are not set back anywhere in this class.
        GameData.Instance.CanTouchFlg = false;
        GameData.Instance.CanPushUIFlg = false;

        SoundManager.Instance.StopBGM();
        SoundManager.Instance.PlayBGM("103",0.8f);

        if (0 < GameData.Instance.ClearCount)
        {
            this.GhostBookObj.SetActive(true);
        }
        else
        {
            this.GhostBookObj.SetActive(false);
        }

        // The buttons start 650 units off to either side and the two images start fully
        // transparent, which gives the timed block below a hidden state to animate from.
        GameObject.Find("UICanvas/TitileBtn/Continue").transform.SetLocalPositionX(-650.0f);
        GameObject.Find("UICanvas/TitileBtn/Select").transform.SetLocalPositionX(650.0f);
        GameObject.Find("UICanvas/TitileBtn/GhostBook").transform.SetLocalPositionX(650.0f);
        GameObject.Find("UICanvas/TitileBtn/Share").transform.SetLocalPositionX(650.0f);
        GameObject.Find("UICanvas/TitileBtn/Config/Image").transform.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        GameObject.Find("UICanvas/TitileBtn/Link/Image").transform.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        // After 3 s the buttons slide to x = ±132 in 0.2 s with integer snapping, staggered 0,
        // 0.1, 0.2 (Share) and 0.3 s (GhostBook), so the last one settles at 3.5 s. The images
        // start fading 1 s after that and are opaque at 5 s.
        Observable.Timer(TimeSpan.FromSeconds(3.0f)).Subscribe(_ => {

            GameObject.Find("UICanvas/TitileBtn/Continue").transform.DOLocalMoveX(-132.0f, 0.2f, true);
            GameObject.Find("UICanvas/TitileBtn/Select").transform.DOLocalMoveX(132.0f, 0.2f, true).SetDelay(0.1f);
            GameObject.Find("UICanvas/TitileBtn/GhostBook").transform.DOLocalMoveX(132.0f, 0.2f, true).SetDelay(0.3f);
            GameObject.Find("UICanvas/TitileBtn/Share").transform.DOLocalMoveX(132.0f, 0.2f, true).SetDelay(0.2f);
            GameObject.Find("UICanvas/TitileBtn/Config/Image").transform.GetComponent<Image>().DOFade(1.0f, 1.0f).SetDelay(1.0f);
            GameObject.Find("UICanvas/TitileBtn/Link/Image").transform.GetComponent<Image>().DOFade(1.0f, 1.0f).SetDelay(1.0f);
        });
    }

    void FadeIn()
    {
        var FadeObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN"), Vector3.zero, Quaternion.identity);
        FadeObj.name = "PREFAB_FADE_IN";
        FadeObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
    }

    void FadeOut()
    {
        var FadeObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity);
        FadeObj.name = "PREFAB_FADE_OUT";
        FadeObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
    }

    #endregion

    #region OnButton

    /// <summary>
    /// Spawns DUMMY and fades the screen and music out. After 2.5 s it loads the game scene with
    /// define.SceneOptGame, the same value Start tests for its fast path.
    /// </summary>
    public void OnStartContinue()
    {
        //操作不可
        GameObject newObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/DUMMY"), Vector3.zero, Quaternion.identity);
        newObj.name = "DUMMY";
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        this.FadeOut();
        SoundManager.Instance.BGMFadeOut();
        SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1.0f);
        //ゲーム開始
        Observable.Timer(TimeSpan.FromSeconds(2.5f)).Subscribe(_ => {
            GlobalObject.LoadLevelWithString(define.SceneNameGame, define.SceneOptGame);
        });
    }

    //ショップ表示
    public void DisplayShop()
    {
        // Reuses the HintPop prefab and calls OnShop on its HintScript, so the prefab root must
        // carry that component or GetComponent returns null.
        var newObj = GameObject.Instantiate(Resources.Load<GameObject> ("Prefabs/UI/HintPop"), Vector3.zero, Quaternion.identity);
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        newObj.name = "HintPop";
        newObj.GetComponent<HintScript>().OnShop();
    }

    //ステージセレクト作成
    public void OnSelectStage()
    {
        SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1.0f);
        var newObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Title/SelectStageprefab"), Vector3.zero, Quaternion.identity);
        newObj.name = "SelectStageprefab";
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);

    }

    //SNS
    public void OnSNS()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
        var newObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Title/SNSPop"), Vector3.zero, Quaternion.identity);
        newObj.transform.SetParent(this.transform, false);
        newObj.name = "SNSPop";
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
    }

    //ポータル
    public void OnPotalSite()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
        // Plays the menu sound and hands a fixed address to Application.OpenURL, which opens it
        // outside the app.
        Application.OpenURL("https://portal.example/portal/public/index/?ctg=4&from=detective");
    }

    // 基本設定
    public void OnConfig()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
        var newObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/ConfigPop"), Vector3.zero, Quaternion.identity);
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        newObj.name = "ConfigPop";
    }

    //図鑑
    public void OnGhostDic()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
        // Opens the dictionary panel and clears the title around it. The buttons slide back to
        // ±650 in the reverse of InitSetting's order, GhostBook first and Continue last at 0.3 s,
        // while the images, logo and logo background fade to transparent over 1 s.
        var newObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Title/GhostDicPrefab"), Vector3.zero, Quaternion.identity);
        newObj.name = "GhostDicPrefab";
        newObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);

        GameObject.Find("UICanvas/TitileBtn/Continue").transform.DOLocalMoveX(-650.0f, 0.2f, true).SetDelay(0.3f);
        GameObject.Find("UICanvas/TitileBtn/Select").transform.DOLocalMoveX(650.0f, 0.2f, true).SetDelay(0.2f);
        GameObject.Find("UICanvas/TitileBtn/GhostBook").transform.DOLocalMoveX(650.0f, 0.2f, true);
        GameObject.Find("UICanvas/TitileBtn/Share").transform.DOLocalMoveX(650.0f, 0.2f, true).SetDelay(0.1f);
        GameObject.Find("UICanvas/TitileBtn/Config/Image").transform.GetComponent<Image>().DOFade(0.0f,1.0f).SetDelay(0.1f);
        GameObject.Find("UICanvas/TitileBtn/Link/Image").transform.GetComponent<Image>().DOFade(0.0f,1.0f).SetDelay(0.1f);
        GameObject.Find("UICanvas/LogoBg").transform.GetComponent<Image>().DOFade(0.0f, 1.0f).SetDelay(0.1f);
        GameObject.Find("UICanvas/Logo").transform.GetComponent<Image>().DOFade(0.0f, 1.0f).SetDelay(0.1f);
    }

    /// <summary>
    /// Undoes OnGhostDic by returning the buttons to ±132 with InitSetting's stagger. Unlike
    /// InitSetting, the images fade in after only 0.1 s, and the logo and its background are
    /// restored too.
    /// </summary>
    public void BackGostDic()
    {
        GameObject.Find("UICanvas/TitileBtn/Continue").transform.DOLocalMoveX(-132.0f, 0.2f, true);
        GameObject.Find("UICanvas/TitileBtn/Select").transform.DOLocalMoveX(132.0f, 0.2f, true).SetDelay(0.1f);
        GameObject.Find("UICanvas/TitileBtn/GhostBook").transform.DOLocalMoveX(132.0f, 0.2f, true).SetDelay(0.3f);
        GameObject.Find("UICanvas/TitileBtn/Share").transform.DOLocalMoveX(132.0f, 0.2f, true).SetDelay(0.2f);
        GameObject.Find("UICanvas/TitileBtn/Config/Image").transform.GetComponent<Image>().DOFade(1.0f, 1.0f).SetDelay(0.1f);
        GameObject.Find("UICanvas/TitileBtn/Link/Image").transform.GetComponent<Image>().DOFade(1.0f, 1.0f).SetDelay(0.1f);
        GameObject.Find("UICanvas/LogoBg").transform.GetComponent<Image>().DOFade(1.0f, 1.0f).SetDelay(0.1f);
        GameObject.Find("UICanvas/Logo").transform.GetComponent<Image>().DOFade(1.0f, 1.0f).SetDelay(0.1f);
    }

    #endregion
}
