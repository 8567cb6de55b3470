/*
 * Rocks the object back and forth around its local Y axis, up to 20 degrees either side of its
 * rotation at Awake. One full swing takes about 3.14 seconds (2π × 0.5).
 */
using UnityEngine;

public class AirDropFly : MonoBehaviour
{
    float angleRange = 20f;
    float secondsPerRadian = 0.5f;

    Vector3 baseAngles;
    float timePassed;

    void Awake()
    {
        baseAngles = transform.localRotation.eulerAngles;
    }
    void Update()
    {
        timePassed += Time.deltaTime;
        transform.localRotation = Quaternion.Euler(baseAngles
            + new Vector3(0, angleRange * Mathf.Sin(timePassed / secondsPerRadian), 0));
    }
}
