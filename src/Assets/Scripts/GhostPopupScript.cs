/*
 * Runs a timed horror sequence. StartHorror plays a sound, adds a DUMMY prefab under this object
 * and starts DisplayPopup after 0.5 s. DisplayPopup advances a shared step counter and schedules
 * its own next call with a UniRx timer. Steps 1–6 stop the BGM and show popups one by one, and
 * steps 7–12 move popups 0–5 to new spots and bring each to the front. Step 13 shows the black
 * panel and sets an event flag; three seconds later it ends the event, restarts the BGM and
 * destroys this object.
 */
using System;
using UnityEngine;
using UniRx;

public class GhostPopupScript : MonoBehaviour
{
    [SerializeField] private GameObject Popup0;
    [SerializeField] private GameObject Popup1;
    [SerializeField] private GameObject Popup2;
    [SerializeField] private GameObject Popup3;
    [SerializeField] private GameObject Popup4;
    [SerializeField] private GameObject Popup5;
    [SerializeField] private GameObject Popup6;
    [SerializeField] private GameObject Black;
    /// <summary>
    /// Only DisplayPopup reads and advances this counter, and it is never reset, so any call after
    /// step 13 does nothing.
    /// </summary>
    private int count;
    
    void Start()
    {
    }

    /// <summary>
    /// HORRORポップアップ開始
    /// </summary>
    public void StartHorror()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1);

        var prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Common/DUMMY"),
                                  Vector3.zero,
                                  Quaternion.identity);
        prefab.name = "DUMMY";
        // Parenting with worldPositionStays false keeps the prefab's own local layout under this
        // object.
        prefab.transform.SetParent(this.transform, false);


        Observable.Timer(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ =>
        {
            DisplayPopup();
        });
    }

    public void DisplayPopup()
    {
        // Incrementing first makes the first call run step 1; each step schedules the next call,
        // so one StartHorror drives the whole chain.
        count++;

        if (1 == count)
        {
            // Only step 1 stops the BGM and plays the sound; the steps after it play nothing until
            // the BGM restarts at the end of step 13.
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE("52", 1);
            Popup1.SetActive(true);

            Observable.Timer(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (2 == count)
        {
            Popup2.SetActive(true);

            Observable.Timer(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (3 == count)
        {
            Popup3.SetActive(true);

            Observable.Timer(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (4 == count)
        {
            // The gap between steps shrinks as the sequence goes on: 0.5 s after steps 1–3, 0.2 s
            // after steps 4–6, 0.1 s after steps 7–8 and 0.05 s after steps 9–12.
            Popup4.SetActive(true);

            Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (5 == count)
        {
            Popup5.SetActive(true);

            Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (6 == count)
        {
            Popup6.SetActive(true);

            Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (7 == count)
        {
            Popup0.transform.SetLocalPosition(95, -96);
            // SetAsLastSibling draws this popup above its siblings, so each moved popup lands on
            // top of the ones before it.
            Popup0.transform.SetAsLastSibling();

            Observable.Timer(System.TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (8 == count)
        {
            Popup1.transform.SetLocalPosition(99, -489);
            Popup1.transform.SetAsLastSibling();

            Observable.Timer(System.TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (9 == count)
        {
            Popup2.transform.SetLocalPosition(-161, -308);
            Popup2.transform.SetAsLastSibling();

            Observable.Timer(System.TimeSpan.FromSeconds(0.05f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (10 == count)
        {
            Popup3.transform.SetLocalPosition(-105, 339);
            Popup3.transform.SetAsLastSibling();

            Observable.Timer(System.TimeSpan.FromSeconds(0.05f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (11 == count)
        {
            Popup4.transform.SetLocalPosition(173, -444);
            Popup4.transform.SetAsLastSibling();

            Observable.Timer(System.TimeSpan.FromSeconds(0.05f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (12 == count)
        {
            Popup5.transform.SetLocalPosition(-235, 38);
            Popup5.transform.SetAsLastSibling();

            Observable.Timer(System.TimeSpan.FromSeconds(0.05f)).Subscribe(_ =>
            {
                DisplayPopup();
            });
        }
        else if (13 == count)
        {
            Black.SetActive(true);
            // The black panel is moved to last as well, so it covers every popup.
            Black.transform.SetAsLastSibling();
            // The flag is set right away, before the three-second hold ends.
            GameData.Instance.SetEventFlg("FLG_HORROR_CLASS_ROOM_POPUP");
            Observable.Timer(System.TimeSpan.FromSeconds(3.0f)).Subscribe(_ =>
            {
                GameObject.Find("Manager").GetComponent<EventManager>().EndEvent(string.Empty, string.Empty);
                SoundManager.Instance.PlayBGM("100", 0.5f);
                Destroy(this.gameObject);
            });
        }
    }
}
