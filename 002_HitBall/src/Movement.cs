/*
 * Moves an object back and forth along any of its local axes, between its start position minus and
 * plus each range, reversing that axis's speed at each end. Awake records the start position,
 * turns off axes with zero speed or range, and computes the end points. A coroutine sets isMoving
 * after delaySeconds, and Update moves nothing until then.
 */
using System.Collections;
using UnityEngine;

public class Movement : MonoBehaviour
{
    public float delaySeconds = 0.1f;
    Vector3 basePos;

    [Header("X轴")]
    public bool moveInX;
    public float rangeX;
    public float speedX;
    float endX1;
    float endX2;

    [Header("Y轴")]
    public bool moveInY;
    public float rangeY;
    public float speedY;
    float endY1;
    float endY2;

    [Header("Z轴")]
    public bool moveInZ;
    public float rangeZ;
    public float speedZ;
    float endZ1;
    float endZ2;


    bool isMoving;
    void Awake()
    {
        basePos = transform.localPosition;
        // Zero speed or zero range turns the axis off even if it is ticked. A negative range is
        // made positive, so end 1 is always the lower end.
        if (speedX == 0 || rangeX == 0)
        {
            moveInX = false;
        }
        rangeX = Mathf.Abs(rangeX);
        endX1 = basePos.x - rangeX;
        endX2 = basePos.x + rangeX;

        if (speedY == 0 || rangeY == 0)
        {
            moveInY = false;
        }
        rangeY = Mathf.Abs(rangeY);
        endY1 = basePos.y - rangeY;
        endY2 = basePos.y + rangeY;

        if (speedZ == 0 || rangeZ == 0)
        {
            moveInZ = false;
        }
        rangeZ = Mathf.Abs(rangeZ);
        endZ1 = basePos.z - rangeZ;
        endZ2 = basePos.z + rangeZ;

        StartCoroutine(startMove());
    }
    IEnumerator startMove()
    {
        yield return new WaitForSeconds(delaySeconds);
        isMoving = true;
    }
    void Update()
    {
        if (!isMoving) return;
        if (moveInX)
        {
            transform.localPosition += new Vector3(speedX * Time.deltaTime, 0, 0);
            var pos = transform.localPosition;
            // Clamping to the end before flipping the sign keeps a large frame step from carrying
            // the object out of range. Example: base 0, range 2, speed 3. At x = 1.9, a
            // 0.05-second frame reaches 2.05, which is set to 2, and the speed becomes -3.
            if (pos.x <= endX1)
            {
                pos.x = endX1;
                transform.localPosition = pos;
                speedX *= -1;
            }
            else if (pos.x >= endX2)
            {
                pos.x = endX2;
                transform.localPosition = pos;
                speedX *= -1;
            }
        }
        // Y and Z follow the same rule with their own speeds and end points.
        if (moveInY)
        {
            transform.localPosition += new Vector3(0, speedY * Time.deltaTime, 0);
            var pos = transform.localPosition;
            if (pos.y <= endY1)
            {
                pos.y = endY1;
                transform.localPosition = pos;
                speedY *= -1;
            }
            else if (pos.y >= endY2)
            {
                pos.y = endY2;
                transform.localPosition = pos;
                speedY *= -1;
            }
        }
        if (moveInZ)
        {
            transform.localPosition += new Vector3(0, 0, speedZ * Time.deltaTime);
            var pos = transform.localPosition;
            if (pos.z <= endZ1)
            {
                pos.z = endZ1;
                transform.localPosition = pos;
                speedZ *= -1;
            }
            else if (pos.z >= endZ2)
            {
                pos.z = endZ2;
                transform.localPosition = pos;
                speedZ *= -1;
            }
        }
    }
}
