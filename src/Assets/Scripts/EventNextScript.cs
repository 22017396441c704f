/*
 * Advances the event manager's current event once, when this object starts.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class EventNextScript : MonoBehaviour
{
    void Start()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
    }
}
