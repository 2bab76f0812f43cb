using UnityEngine;

/// <summary>
/// Moves the player with the movement axes and sends robots where the pointer is clicked: a left
/// click sends one idle robot, a right click every idle robot.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;
    public float moveSpeed;
    public float scrap;
    public bool playerSafeNight;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        transform.position += new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * moveSpeed * Time.deltaTime;

        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            Robot robot = Robot.GetRandomIdle(RobotTypes.RobotType.None);
            if (robot != null)
            {
                robot.MoveTo(hit.point, hit.collider.gameObject);
            }
        }

        if (Input.GetMouseButtonDown(1) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            foreach (Robot robot in Robot.GetAllIdle(RobotTypes.RobotType.None))
            {
                robot.MoveTo(hit.point, hit.collider.gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Shelter"))
        {
            playerSafeNight = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Shelter"))
        {
            playerSafeNight = false;
        }
    }
}
