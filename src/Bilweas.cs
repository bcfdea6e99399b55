/*
 * Turns the object to face the main camera after each frame's updates.
 */
using UnityEngine;

public class Bilweas : MonoBehaviour
{
    private void LateUpdate()
    {
        transform.LookAt(Camera.main.transform);
    }
}
