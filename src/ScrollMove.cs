/*
 * Scrolls a Scrollbar continuously: MoveSciler sets a step that Update applies every frame until
 * StopMove is called.
 */
using UnityEngine;

public class ScrollMove : MonoBehaviour
{
    public UnityEngine.UI.Scrollbar scrollbar;
    private bool isMove;
    private float changeValue;

    private void Start()
    {
    }

    private void Update()
    {
        if (isMove)
        {
            Change(changeValue);
        }
    }


    public void StopMove()
    {
        changeValue = 0;
        isMove = false;
    }

    public void MoveSciler(float value)
    {
        changeValue = value;
        isMove = true;
    }


    /// <summary>
    /// Clamps the result into 0..1; for example, 0.95 plus 0.1 gives 1. The step is applied per
    /// frame and is not scaled by deltaTime.
    /// </summary>
    public void Change(float value)
    {
        scrollbar.value = Mathf.Min(scrollbar.value + value, 1);
        scrollbar.value = Mathf.Max(scrollbar.value, 0);
    }
}
