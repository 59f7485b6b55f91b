/*
 * Shows a level from 0 to 1 by sliding this RectTransform sideways by a fraction of its own width,
 * which is read in Awake and OnValidate.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillBar : MonoBehaviour
{
    [Range(0, 1)]
    public float fillAmount;
    float rectSize;
    RectTransform rectTransform;
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        rectSize = rectTransform.sizeDelta.x;
    }

    public void OnValidate()
    {
        rectTransform = GetComponent<RectTransform>();
        rectSize = rectTransform.sizeDelta.x;

        FillAmount = fillAmount;
    }

    public float FillAmount
    {
        set
        {
            fillAmount = Mathf.Clamp01(value);
            // At 0.25 with a width of 200, x becomes -150; at 1 it is 0.
            rectTransform.anchoredPosition = new Vector2((fillAmount - 1) * rectSize , 0);
        }
    }
}
