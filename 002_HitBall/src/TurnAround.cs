using UnityEngine;

public class TurnAround : MonoBehaviour
{
    public float speed = 30f;
    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }
    // Update is called once per frame
    void Update()
    {
        // Turns speed degrees per second about the object's own up axis.
        transform.Rotate(Vector3.up, speed * Time.deltaTime);
    }
}
