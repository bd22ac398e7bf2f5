/*
 * Spins its GameObject clockwise about the Z axis at rotationSpeed degrees per second, independent
 * of frame rate.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    [Header("Speed of rotation (degrees per second)")]
    public float rotationSpeed = 180f;

    void Update()
    {
        // Rotate the GameObject continuously
        transform.Rotate(0f, 0f, -rotationSpeed * Time.deltaTime);
    }
}
