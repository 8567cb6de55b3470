/*
 * Spins the object around its X and Y axes at steady rates in degrees per second, since
 * Transform.Rotate takes Euler angles.
 */
using UnityEngine;

public class LowPolyRocks_SunControl : MonoBehaviour
{
    [Range(-10F, 10F)]
    public float sunRotationSpeed_x;
    [Range(-10F, 10F)]
    public float sunRotationSpeed_y;


	void Update ()

    {

        gameObject.transform.Rotate(sunRotationSpeed_x * Time.deltaTime, sunRotationSpeed_y * Time.deltaTime, 0);

	}
}
