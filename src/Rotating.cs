/*
 * Spins the object every frame at rotateX, rotateY and rotateZ degrees per second about its local
 * axes.
 */
using UnityEngine;

public class Rotating : MonoBehaviour
{
    public float rotateX = 0f;
    public float rotateY = 0f;
    public float rotateZ = 0f;

    void Update()
    {
        gameObject.transform.Rotate(rotateX * Time.deltaTime, rotateY * Time.deltaTime, rotateZ * Time.deltaTime);
    }
}
