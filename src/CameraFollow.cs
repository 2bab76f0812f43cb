/*
 * Makes the camera orbit a target. Each late frame it turns its stored offset about the world up
 * axis, moves to the target plus that offset, aims at the target and pins the pitch.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject objToFollow;
    public Vector3 startingOffset;
    public Vector3 offset;
    public float rotateAmount;
    // Start is called before the first frame update
    void Start()
    {
        startingOffset = transform.position - objToFollow.transform.position;
        offset = transform.position - objToFollow.transform.position;
    }


    void Update()
    {
    }
    void LateUpdate()
    {
        // rotateAmount is the number of degrees added each frame; a value of zero keeps a fixed
        // offset.
        offset = Quaternion.AngleAxis(rotateAmount, Vector3.up) * offset;
        transform.position = objToFollow.transform.position + offset;
        transform.forward = objToFollow.transform.position - transform.position;
        // The pitch is overwritten with 20.5 degrees and the yaw from the look direction is kept.
        transform.eulerAngles = new Vector3(20.5f, transform.eulerAngles.y, transform.eulerAngles.z);
    }
}
