/*
 * Three-dial combination lock. Each button press rolls one dial forward and redraws its digit. The
 * serialized kind picks which combination (8-3-5 or 4-0-9) and which event a match starts.
 */
using UnityEngine;

public class LockerKeyScript : MonoBehaviour {
    [SerializeField]
    int kind;
    int num1 = 0;
    int num2 = 0;
    int num3 = 0;
    /// <summary>
    /// Cleared as soon as the right combination is entered, so later presses do nothing even if
    /// SetEvent refuses the event.
    /// </summary>
    bool canTouch = true;
	
    public void OnButton(int no)
    {
        if (!canTouch) return;
        int num = 0;
        if (no == 1)
        {
            num = SetNo(num1);
            num1 = num;
        }
        else if (no == 2)
        {
            num = SetNo(num2);
            num2 = num;
        }
        else if (no == 3)
        {
            num = SetNo(num3);
            num3= num;
        }

        SoundManager.Instance.PlaySE(define.SoundNumber, 0.5f);
        // Each digit shows the sprite number_0 to number_9 on the Image under the pressed button's
        // child.
        SetAtlasSprite.SetSprite(transform.FindChild(no.ToString()+"/Image").gameObject,"Event/ClassRoomAtlas2","number_"+num);
        
        if (kind == 0)
        {
            if (num1 == 8 && num2 == 3 && num3 == 5)
            {
                canTouch = false;
                if(UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_COLLECT_LOCKER_NUMBER"))
                {
                    SoundManager.Instance.PlaySE("11", 0.5f);
                    UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
                }
            }
        }
        else if (kind == 1)
        {
            if (num1 == 4 && num2 == 0 && num3 == 9)
            {
                canTouch = false;
                if (UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_STAFFROOM_COLLECT_NUMBER_KEY"))
                {
                    SoundManager.Instance.PlaySE("11", 0.5f);
                    UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();

                    // Only the kind 1 lock removes itself, and only after its event starts.
                    Destroy(this.gameObject);
                }
            }
        }
    }

    int SetNo(int no)
    {
        no++;
        // Rolls 9 over to 0, so each dial cycles through ten values.
        if (no > 9) return 0;
        return no;
    }
}
