/*
 * Runs a spoken twenty-step countdown while the player edits a doll face, then loads one of two
 * ending scenes. Start plays the first count and schedules StartCount every 1.5 seconds. OnNose,
 * OnMouse, OnColor and SetisSnakeTougue set the state that StartCount checks when the count
 * reaches zero.
 */
using UnityEngine;

public class LastGameScript : MonoBehaviour {
    bool isNose = false;
    public bool isSnakeTougue = false;
    float mouseAlpha = 1.0f;
    /// <summary>
    /// Starts at 4. OnColor steps it to 5, then 6, then wraps to 2, and the best ending needs
    /// exactly 2.
    /// </summary>
    int color = 4;
    int count = 20;
	// Use this for initialization
	void Start () {
        SoundManager.Instance.PlaySE("count20", 1.0f);
        // The first tick lands at 1.5s, and the twentieth, at 30s, takes count to 0.
        InvokeRepeating("StartCount", 1.5f, 1.5f);
        GameObject.Find("GameData").GetComponent<AdfrikunScript>().UndisplayNative();
    }
	
    void StartCount()
    {
        count--;
        if (count == 0)
        {
            CancelInvoke();
            // All four edits are required: the nose was pressed, the mouth has faded to alpha 0,
            // the tongue is set and the colour index is 2.
            if (isNose && mouseAlpha == 0 && isSnakeTougue && color == 2)
            {
                SoundManager.Instance.PlaySE("44", 1.0f);
                UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().LoadScene("SCENE_PC_ROOM_6DAY_BESTEND", string.Empty);
            }
            else
            {
                SoundManager.Instance.PlaySE("43", 1.0f);
                UnityEngine.GameObject.Find("Manager").GetComponent<EventManager>().LoadScene("SCENE_PC_ROOM_6DAY_BADEND", string.Empty);
            }
        }
        else
        {
            SoundManager.Instance.PlaySE("count" + count.ToString(), 1.0f);
        }
    }

    public void OnNose()
    {
        isNose = true;
        GameObject obj = transform.FindChild("DollNose/Image").gameObject;
        SetAtlasSprite.SetSprite(obj, "Event/EndingAtlas", "015");
    }

    public void OnMouse()
    {
        mouseAlpha -= 0.1f;
        // Clamping lets repeated taps settle on exactly 0, which the ending check compares
        // against.
        if (mouseAlpha < 0) mouseAlpha = 0;
        GameObject obj = transform.FindChild("Mause2").gameObject;
        obj.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, mouseAlpha);
    }
    public void OnColor()
    {
        color++;
        if (color > 6) color = 2;
        GameObject obj = transform.FindChild("Color").gameObject;
        SetAtlasSprite.SetSprite(obj, "Event/EndingAtlas", "00"+color.ToString());
    }
    public void SetisSnakeTougue()
    {
        isSnakeTougue = true;
    }
}
