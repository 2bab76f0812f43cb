/*
 * Each frame, the crab either handles its death once hp reaches zero or, while any collider on the
 * chosen layers lies inside its detection sphere, turns toward the nearest one and triggers its
 * attack animation. Death spawns scrap, releases robots tied to it and disables the component so
 * Update stops.
 */
using System;
using UnityEngine;

public class Crab : Enemy
{
    public LayerMask layerMask;
    public BoxCollider instaKillBox;
    public SphereCollider knockbackSphere;
    [SerializeField] public SphereCollider detectRange;
    Animator animator;
    bool hitboxCoroutineStarted;
    private void Start()
    {
        animator = GetComponent<Animator>();
    }
    void Update()
    {
        if (hp <= 0)
        {
            // Infinite hp keeps the death branch from matching again if the component is
            // re-enabled.
            hp = float.PositiveInfinity;
            for (int i = 0; i < dropAmount; i++)
            {
                Instantiate(scrapItem, transform.position, Quaternion.identity);
            }

            foreach (Robot r in miningRobots)
            {
                r.MiningDone();
            }

            // Robots also in miningRobots already got MiningDone, so only the others are
            // cancelled.
            foreach (Robot r in omwRobots)
            {
                if (!miningRobots.Contains(r))
                    r.Cancel();
            }

            animator.SetBool("die", true);
            enabled = false;
            return;
        }
        Collider[] cols = Physics.OverlapSphere(detectRange.transform.position, detectRange.radius, layerMask);
        if (cols.Length != 0)
        {
            GameObject closestObj = GetClosest(cols);
            LookTowards(closestObj);
            animator.SetTrigger("attack");
        }
    }

    void LookTowards(GameObject obj)
    {
        Vector3 p = obj.transform.position;
        p.y = transform.position.y;
        Vector3 dir = p - transform.position;
        // The target's height is flattened first, so the crab turns only horizontally, with its
        // local negative x axis facing the target.
        transform.right = -dir.normalized;
    }

    GameObject GetClosest(Collider[] cols)
    {
        // With an empty array this returns null; Update only calls it with at least one collider.
        float dis = float.PositiveInfinity;
        GameObject closestObj = null;
        foreach (Collider col in cols)
        {
            float newDis = Vector3.Distance(transform.position, col.transform.position);
            if (newDis < dis)
            {
                dis = newDis;
                closestObj = col.gameObject;
            }
        }

        return closestObj;
    }
}
