/*
 * Plays a sound and floats the object 0.4 units up over one second, then destroys it. Each frame
 * it turns to face the main camera.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;

public class GetMagatamaScript : MonoBehaviour
{
    private Camera targetCamera;

    void Start()
    {
        SoundManager.Instance.PlaySE("146", 1);

        targetCamera = GameObject.Find("CameraObject/Main Camera").GetComponent<Camera>();

        transform.DOLocalMoveY(transform.localPosition.y + 0.4f, 1).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }

    void Update()
    {
        RotationUpdate();
    }

    //　画面回転時対応
    void RotationUpdate()
    {
        transform.LookAt(targetCamera.transform.position);
    }
}
