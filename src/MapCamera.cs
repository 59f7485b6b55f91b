/*
 * Keeps the camera on targert's position, 10 units back along z, after all Update movement for the
 * frame.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour
{
    public Transform targert;

    private void Start()
    {
    }

    private void LateUpdate()
    {
        transform.position = targert.position - Vector3.forward * 10;
    }
}
