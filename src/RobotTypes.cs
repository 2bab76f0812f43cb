using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-type robot stats shared by every robot of the type. None stands for any type in searches.
/// damageSpeedValues is the wait in seconds between hits, so its upgrade is negative.
/// </summary>
public class RobotTypes : MonoBehaviour
{
    public enum RobotType { None, Fast, Heavy }

    public static Dictionary<RobotType, float> healthValues = new Dictionary<RobotType, float> { { RobotType.Fast, 3 }, { RobotType.Heavy, 6 } };
    public static Dictionary<RobotType, float> carryingValues = new Dictionary<RobotType, float> { { RobotType.Fast, 2 }, { RobotType.Heavy, 4 } };
    public static Dictionary<RobotType, float> damageValues = new Dictionary<RobotType, float> { { RobotType.Fast, 1 }, { RobotType.Heavy, 2 } };
    public static Dictionary<RobotType, float> speedValues = new Dictionary<RobotType, float> { { RobotType.Fast, 6 }, { RobotType.Heavy, 3 } };
    public static Dictionary<RobotType, float> damageSpeedValues = new Dictionary<RobotType, float> { { RobotType.Fast, 1 }, { RobotType.Heavy, 1.5f } };
    public static Dictionary<RobotType, float> speedUpgrade = new Dictionary<RobotType, float> { { RobotType.Fast, 1 }, { RobotType.Heavy, 0.5f } };
    public static Dictionary<RobotType, float> damageUpgrade = new Dictionary<RobotType, float> { { RobotType.Fast, 0.5f }, { RobotType.Heavy, 1 } };
    public static Dictionary<RobotType, float> damageSpeedUpgrade = new Dictionary<RobotType, float> { { RobotType.Fast, -0.1f }, { RobotType.Heavy, -0.2f } };
    public static Dictionary<RobotType, float> carryingUpgrade = new Dictionary<RobotType, float> { { RobotType.Fast, 1 }, { RobotType.Heavy, 2 } };
}
