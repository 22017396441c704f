/*
 * Lets the player pick a 1–5 star rating by tapping or dragging over star objects, then submits
 * it. Gesture handlers raycast from this object's camera and pass the hit object's name to
 * ChangeEvaluation, which lights stars up to that number and shows the review button.
 * OnDecisionEvaluation reads the highest lit star back, sends it to the analytics manager and
 * opens one of two follow-up prefabs.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;

public class EvaluationParentScript : MonoBehaviour
{
    [SerializeField] private GameObject ReviewBtn;
    private bool beingDragged;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable stops gesture handlers from firing while
    /// this object is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onDraggingE += OnDragging;
        IT_Gesture.onMultiTapE += OnMultiTap;
    }

    private void OnDisable()
    {
        IT_Gesture.onDraggingE -= OnDragging;
        IT_Gesture.onMultiTapE -= OnMultiTap;
    }

    void Start()
    {
    }

    void OnMultiTap(Tap tap)
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(tap.pos);
        RaycastHit hit;
        // Any collider under the pointer counts, and its name is parsed as the star count, so a
        // hit on "3" lights three stars.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            ChangeEvaluation(int.Parse(hit.transform.name));
        }
    }

    void OnDragging(DragInfo dragInfo)
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(dragInfo.pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            ChangeEvaluation(int.Parse(hit.transform.name));
        }
    }

    public void ChangeEvaluation(int no)
    {
        ReviewBtn.SetActive(true);

        // Clearing all five first lets the rating go down as well as up; with no = 3, stars 1–3
        // end on and stars 4–5 end off.
        for (int i = 1; i <= 5; i++)
        {
            transform.FindChild(i.ToString()).GetComponent<Image>().enabled = false;
        }

        for (int i = 1; i <= no; i++)
        {
            transform.FindChild(i.ToString()).GetComponent<Image>().enabled = true;
        }
    }

    public void OnDecisionEvaluation()
    {
        SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1);

        // Scanning from 5 down finds the highest lit star; if none is lit, the rating stays 1.
        int evaluation = 1;
        for (int i = 5; 0 < i; i--)
        {
            if (transform.FindChild(i.ToString()).GetComponent<Image>().isActiveAndEnabled)
            {
                evaluation = i;
                break;
            }
        }

        GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendReview(evaluation.ToString());

        // Ratings 1–3 open the mail prefab and ratings 4–5 open the store prefab.
        if (evaluation < 4)
        {
            var prefab = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_REVIEW_MAIL"),
                                      Vector3.zero,
                                      Quaternion.identity);
            prefab.name = "PREFAB_REVIEW_MAIL";
            prefab.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        }
        else
        {
            var prefab = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_REVIEW_STORE"),
                                      Vector3.zero,
                                      Quaternion.identity);
            prefab.name = "PREFAB_REVIEW_STORE";
            prefab.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        }
    }
}
