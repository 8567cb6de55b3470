/*
 * Moves the object along its own axes each frame at constant speeds in units per second, set per
 * axis in the inspector.
 */
using UnityEngine;

public class LowPolyRocks_CameraControl : MonoBehaviour
{
    [Range(-10F, 10F)]
    public float cameraMoveSpeed_x;
    [Range(-10F, 10F)]
    public float cameraMoveSpeed_y;
    [Range(-10F, 10F)]
    public float cameraMoveSpeed_z;

    void Update()

    {

        gameObject.transform.Translate(cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime, cameraMoveSpeed_z * Time.deltaTime);

    }
}
