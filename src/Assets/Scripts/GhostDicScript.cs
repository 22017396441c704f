/*
 * Builds the ghost dictionary screen. It slides the rate, scroll and back panels in from
 * off-screen and fades in a dark background. For each of entries 1–14 that GameData marks as
 * found, it fills in an icon, a name and event text. OnBack plays the slide in reverse, then after
 * the fade notifies TitleManager and destroys the screen. Lookups use fixed child paths, so the
 * prefab needs children named Rate, Scroll, Back and Background, and one child per entry number
 * under Scroll/Viewport/Content, each with Img, Name and Content.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.UI;

public class GhostDicScript : MonoBehaviour
{
    void Start()
    {
        DisplayAnim();

        SetGhostDic();
    }

    private void DisplayAnim()
    {
        // Panels are placed at their off-screen positions here so the tweens in the timer below
        // slide them in; the background starts fully transparent.
        transform.FindChild("Rate").SetLocalPositionX(-605);
        transform.FindChild("Scroll").SetLocalPositionX(-750);
        transform.FindChild("Back").SetLocalPositionX(506);
        transform.FindChild("Background").GetComponent<Image>().color = new Color(0, 0, 0, 0);


        // Entries 1–13 add 7% each and entry 14 adds 9%, so all fourteen found gives 13 × 7 + 9 =
        // 100%, and only entries 1, 2 and 14 found gives 23%.
        int rate = 0;
        for (int i = 1; i < 15; i++)
        {
            if (GameData.Instance.GetGhostDic(i.ToString()))
            {
                if (14 == i)
                {
                    rate += 9;
                }
                else
                {
                    rate += 7;
                }
            }
        }
        transform.FindChild("Rate/RateText").GetComponent<Text>().text = rate + "%";

        // The 0.2 s wait delays the slide-in; after it, the background alpha tweens from 0 to 0.65
        // over 0.5 s.
        Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>
        {
            transform.FindChild("Rate").DOLocalMoveX(-154, 0.2f);
            transform.FindChild("Scroll").DOLocalMoveX(0, 0.2f);
            transform.FindChild("Back").DOLocalMoveX(239, 0.2f);


            DOTween.ToAlpha(() => transform.FindChild("Background").GetComponent<Image>().color, color => transform.FindChild("Background").transform.GetComponent<Image>().color = color, 0.65f, 0.5f);
        });
    }

    private void SetGhostDic()
    {
        // Entries not yet found are left as the prefab shows them.
        for (int i = 1; i < 15; i++)
        {
            if (GameData.Instance.GetGhostDic(i.ToString()))
            {
                GameObject ghost_icon = transform.FindChild("Scroll/Viewport/Content/" + i.ToString() + "/Img").gameObject;
                // The sprite name uses the entry number padded to two digits, so entry 7 loads
                // icon_achieve_07.
                SetAtlasSprite.SetSprite(ghost_icon, "UI/TitileAtlas", "icon_achieve_" + i.ToString("00"), false);
                
                GameObject ghost_name = transform.FindChild("Scroll/Viewport/Content/" + i.ToString() + "/Name").gameObject;
                GameObject ghost_event = transform.FindChild("Scroll/Viewport/Content/" + i.ToString() + "/Content").gameObject;

                // Each entry number maps to a fixed name and to the day and place text where that
                // ghost appears.
                if (1 == i)
                {
                    ghost_name.GetComponent<Text>().text = "鈴島 侑果";
                    ghost_event.GetComponent<Text>().text = "1日目　通学路"; 
                }
                else if (2 == i)
                {
                    ghost_name.GetComponent<Text>().text = "阿久田 智之";
                    ghost_event.GetComponent<Text>().text = "2日目　通学路"; 
                }
                else if (3 == i)
                {
                    ghost_name.GetComponent<Text>().text = "宮越 菜奈";
                    ghost_event.GetComponent<Text>().text = "2日目　通学路"; 
                }
                else if (4 == i)
                {
                    ghost_name.GetComponent<Text>().text = "神馬 貫太";
                    ghost_event.GetComponent<Text>().text = "2日目　教室"; 
                }
                else if (5 == i)
                {
                    ghost_name.GetComponent<Text>().text = "田ノ畑 真希枝";
                    ghost_event.GetComponent<Text>().text = "3日目　通学路"; 
                }
                else if (6 == i)
                {
                    ghost_name.GetComponent<Text>().text = "釈迦郡 富美男";
                    ghost_event.GetComponent<Text>().text = "3日目　図書室"; 
                }
                else if (7 == i)
                {
                    ghost_name.GetComponent<Text>().text = "猫田 亜佐美";
                    ghost_event.GetComponent<Text>().text = "3日目　教室"; 
                }
                else if (8 == i)
                {
                    ghost_name.GetComponent<Text>().text = "下森 いちご";
                    ghost_event.GetComponent<Text>().text = "4日目　図書室"; 
                }
                else if (9 == i)
                {
                    ghost_name.GetComponent<Text>().text = "仲 千博";
                    ghost_event.GetComponent<Text>().text = "4日目　教室"; 
                }
                else if (10 == i)
                {
                    ghost_name.GetComponent<Text>().text = "船着 弘則";
                    ghost_event.GetComponent<Text>().text = "4日目　職員室"; 
                }
                else if (11 == i)
                {
                    ghost_name.GetComponent<Text>().text = "剣持 明伸";
                    ghost_event.GetComponent<Text>().text = "5日目　図書室"; 
                }
                else if (12 == i)
                {
                    ghost_name.GetComponent<Text>().text = "阪井 晴代";
                    ghost_event.GetComponent<Text>().text = "5日目　PC室"; 
                }
                else if (13 == i)
                {
                    ghost_name.GetComponent<Text>().text = "田上 欽司";
                    ghost_event.GetComponent<Text>().text = "5日目　職員室"; 
                }
                else if (14 == i)
                {
                    ghost_name.GetComponent<Text>().text = "花村 愛奈";
                    ghost_event.GetComponent<Text>().text = "4日目　通学路"; 
                }
            }
        }
    }

    public void OnBack()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1);
        transform.FindChild("Rate").DOLocalMoveX(-605, 0.2f);
        transform.FindChild("Scroll").DOLocalMoveX(-750, 0.2f);
        transform.FindChild("Back").DOLocalMoveX(506, 0.2f);

        // The background fades to alpha 0 over 0.5 s, the same length as the timer below, so the
        // screen is destroyed only after the fade ends.
        DOTween.ToAlpha(() => transform.FindChild("Background").GetComponent<Image>().color, color => transform.FindChild("Background").transform.GetComponent<Image>().color = color, 0, 0.5f);

        Observable.Timer(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ =>
        {
            // TitleManager is told the screen closed before this object is removed.
            GameObject.Find("Manager").GetComponent<TitleManager>().BackGostDic();

            Destroy(this.gameObject);
        });
    }
}
