/*
 * Slides the object along its local X and Z axes at constant per-second speeds, leaving Y
 * unchanged.
 */
using UnityEngine;

public class LowPolyRocks_CloudsControl : MonoBehaviour
{
    [Range(-10F, 10F)]
    public float cloudsMoveSpeed_x;
    [Range(-10F, 10F)]
    public float cloudsMoveSpeed_z;

    void Update()

    {

        gameObject.transform.Translate(  cloudsMoveSpeed_x * Time.deltaTime, 0, cloudsMoveSpeed_z * Time.deltaTime);

    }
}
