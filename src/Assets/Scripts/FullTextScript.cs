/*
 * OnNext plays the closing animation from its start, then one second later advances the event and
 * destroys this object.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class FullTextScript : MonoBehaviour
{
    public void OnNext()
    {
        Animator anim = GetComponent<Animator>();
        anim.Play("Anim_full_text_end", 0, 0);

        Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
        {
            GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
            Destroy(this.gameObject);
        });
    }
}
