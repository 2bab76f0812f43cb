/*
 * Empty marker; Robot.Start finds it to fill basePos.
 */
using UnityEngine;

public class RobotDropSpot : MonoBehaviour
{
}
