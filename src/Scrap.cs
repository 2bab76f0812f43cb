using UnityEngine;

/// <summary>
/// Scrap pile. Holds the same hit points, drop settings and robot lists as an Enemy; at hp 0 it
/// drops its scrap, frees its robots and is destroyed.
/// </summary>
public class Scrap : Enemy
{
    void Update()
    {
        if (hp <= 0)
        {
            for (int i = 0; i < dropAmount; i++)
            {
                Instantiate(scrapItem, transform.position, Quaternion.identity);
            }

            foreach (Robot robot in miningRobots)
            {
                robot.MiningDone();
            }

            foreach (Robot robot in omwRobots)
            {
                if (!miningRobots.Contains(robot))
                {
                    robot.Cancel();
                }
            }

            Destroy(gameObject);
        }
    }
}
