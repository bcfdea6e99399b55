/*
 * Each frame, resizes and sinks the object according to its public edad value.
 */
using UnityEngine;

public class Arbol : MonoBehaviour
{
    public float edad;
    float escalai;
    void Start()
    {
        escalai = transform.localScale.y;
    }

    // Update is called once per frame
    void Update()
    {
           
            // An edad of 10 gives the starting height, while x and z stay at 0.1.
            transform.localScale = new Vector3(0.1f, escalai * edad / 10, 0.1f);
            transform.position = new Vector3(transform.position.x, 0.12f - 0.2f * edad / 100, transform.position.z);
        
    }
}
