/*
 * Spins the object by per-axis speeds in degrees per second, added to Euler angles tracked since
 * Awake. When turnBackSeconds is non-zero, a coroutine reverses all three speeds at that interval,
 * so the object swings back and forth.
 */
using UnityEngine;
using System.Collections;

public class TurnRound : MonoBehaviour
{
    public float angleSpeedX; //角度速度X
    public float angleSpeedY; //角度速度Y 
    public float angleSpeedZ; //角度速度Z
    public float turnBackSeconds;//翻转回来所需秒数

    Vector3 angleRot;

    void Awake()
    {
        angleRot = transform.localRotation.eulerAngles;
        // A negative interval is made positive, and zero leaves the spin one-way.
        if (turnBackSeconds < 0)
        {
            turnBackSeconds *= -1;
        }
        if (turnBackSeconds > 0)
        {
            StartCoroutine(turnBackChange());
        }
    }
    IEnumerator turnBackChange()
    {
        while (true)
        {
            yield return new WaitForSeconds(turnBackSeconds);
            angleSpeedX *= -1;
            angleSpeedY *= -1;
            angleSpeedZ *= -1;
        }
    }

	void Update ()
    {
        //根据角度速度，修改物体角度
        angleRot += new Vector3(angleSpeedX, angleSpeedY, angleSpeedZ) * Time.deltaTime;

        transform.localRotation = Quaternion.Euler(angleRot.x, angleRot.y, angleRot.z);
	}
}
