/*
 * Lets the player drag this object straight down with the UI camera. When a drag starts on this
 * object, it stores the pointer offset, and FixedUpdate then moves the object along Y until the
 * drag ends or the pointer moves up. Once the object passes below -110 local Y, it starts the
 * handkerchief event and destroys its parent.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;

public class HandkerchiefScript : MonoBehaviour
{
    bool beingDragged = false;
    private Camera camera;
    private Vector3 screenPoint;
    private Vector3 offset;
    
    private float startPosY;

    private void OnEnable()
    {
        IT_Gesture.onDraggingStartE += OnDraggingStart;
        IT_Gesture.onDraggingEndE += OnDraggingEnd;
    }

    private void OnDisable()
    {
        IT_Gesture.onDraggingStartE -= OnDraggingStart;
        IT_Gesture.onDraggingEndE -= OnDraggingEnd;
    }

    void Start ()
    {
        startPosY = this.transform.position.y;
    }

    void OnDraggingStart(DragInfo dragInfo)
    {
        Ray ray = GameObject.Find("UICamera").GetComponent<Camera>().ScreenPointToRay(dragInfo.pos);
        RaycastHit hit;
        // Only a hit on this object starts a drag, and the offset keeps the grab point under the
        // pointer so the object does not jump.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform == transform)
        {
            beingDragged = true;

            screenPoint = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
            offset = transform.position - GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));            
        }
    }

    void OnDraggingEnd(DragInfo dragInfo)
    {
        beingDragged = false;
    }

    void FixedUpdate ()
    {
        if (beingDragged)
        {
            DragObject();
        }
    }

    void DragObject()
    {
        // While touch is locked the object stays still but beingDragged stays set, so movement
        // resumes once CanTouchFlg is true again.
        if (false == GameData.Instance.CanTouchFlg)
        {
            return;
        }

        SetAtlasSprite.SetSprite(this.gameObject, "Event/SchoolRoadAtlas2", "school_road_poles_03", true);

        Vector3 curScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 curPosition = GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(curScreenPoint)+offset;
        curPosition.x = this.transform.position.x;
        curPosition.z = this.transform.position.z;

        // A pointer above the current height ends the drag, so the object can only be pulled down.
        if (this.transform.position.y < curPosition.y)
        {
            beingDragged = false;
            return;
        }
        else
        {
            this.transform.position = curPosition;

            if (-110 > this.transform.localPosition.y)
            {
                // The parent is destroyed only if SetEvent accepts the event; otherwise the check
                // repeats on every physics step while the object stays below -110.
                if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_GET_HANDKERCHIEF"))
                {
                    GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
                    Destroy(this.transform.parent.gameObject);
                }
            }


        }
    }
}
