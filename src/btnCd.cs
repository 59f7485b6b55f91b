/*
 * Greys out a button for a cooldown. SetTimer sets an end time on the unscaled clock, and until
 * that time passes LateUpdate disables the button and fills its Image back in.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnCd : MonoBehaviour
{
    public float timer;
    public float duration;
    public float startTimer;
    
    public float CD_multiplier = 1f;
    public int water;
    public int energy;
    Button button;
    // Use this for initialization
    void Start()
    {
        button = GetComponent<Button>();

    }
    void LateUpdate()
    {
        if (timer > Time.realtimeSinceStartup)
        {
            GetComponent<Image>().enabled = true;
            button.interactable = false;

            // With a duration of 10 and 4 s left, the fill is 1 - 0.4 = 0.6.
            GetComponent<Image>().fillAmount = 1 - ((timer - Time.realtimeSinceStartup) / duration);
        }
        else
        {
            button.interactable = true;
            GetComponent<Image>().fillAmount = 1;            
        }
        


    }
    public void SetTimer(float xTime)
    {
        duration = xTime * CD_multiplier;
        startTimer = Time.realtimeSinceStartup;
        timer = Time.realtimeSinceStartup + duration;

    }

}
