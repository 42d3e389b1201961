/*
 * Each time the object is enabled or reset, it shrinks to zero and then grows its x and y scale
 * along animCurvePutIn until the curve time reaches lenghtAnim.
 */
using UnityEngine;

public class AnimationUser : MonoBehaviour
{

    public AnimationCurve animCurvePutIn;
    public float lenghtAnim, timeAtCurve;

    bool isSinchronize;

    Transform tr;

    private void Awake()
    {
        tr = GetComponent<Transform>();
        timeAtCurve = 0;
    }

    void Update()
    {
        if (timeAtCurve < lenghtAnim)
        {
            // Curve time runs at three times real time, so a lenghtAnim of 3 finishes in about one
            // second; the last frame can overshoot lenghtAnim slightly.
            timeAtCurve += Time.deltaTime * 3;
            tr.localScale = new Vector3(animCurvePutIn.Evaluate(timeAtCurve), animCurvePutIn.Evaluate(timeAtCurve), tr.localScale.z);
        }
    }
    void OnEnable()
    {
        timeAtCurve = 0;
        tr.localScale = new Vector3(0, 0, 0);
    }
    public void Reset()
    {
        timeAtCurve = 0;
        tr.localScale = new Vector3(0, 0, 0);
    }

}
