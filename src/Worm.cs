/*
 * Enemy behaviour that, each frame, handles its own death (dropping scrap, releasing robots,
 * scoring and destroying itself) and otherwise faces the nearest collider on the chosen layers
 * inside the detection sphere and triggers its attack animation.
 */
using UnityEngine;

public class Worm : Enemy {
    public LayerMask layerMask;
    public SphereCollider knockbackSphere;
    public SphereCollider detectRange;

    private Animator animator;
    private bool hitboxCoroutineStarted;

    void Start() {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        if (hp <= 0) {
            for (int i = 0; i < dropAmount; i++) {
                Vector3 pos = transform.position;
                // Every scrap item spawns at the same point, one unit above the worm.
                pos.y++;
                Instantiate(scrapItem, pos, Quaternion.identity);
            }

            foreach (Robot robot in miningRobots) {
                robot.MiningDone();
            }

            // Robots still on their way that are not mining are cancelled; the mining ones were
            // already released above.
            foreach (Robot robot in omwRobots) {
                if (!miningRobots.Contains(robot)) {
                    robot.Cancel();
                }
            }

            animator.SetBool("death", true);
            GameManager.instance.score++;
            Destroy(this.gameObject);
        }

        Collider[] inRange = Physics.OverlapSphere(detectRange.transform.position, detectRange.radius, layerMask);
        // The death branch does not return, so this detection still runs in the frame the worm is
        // destroyed.
        if (inRange.Length != 0) {
            GameObject nearestPlayer = GetClosest(inRange);
            LookTowards(nearestPlayer);
            animator.SetTrigger("attack");
        }
    }

    void LookTowards(GameObject obj) {
        Vector3 pos = obj.transform.position;
        // Matching heights keeps the turn horizontal, so the worm never tilts toward targets above
        // or below it.
        pos.y = transform.position.y;
        Vector3 dir = pos - transform.position;
        // The negated direction makes the local right axis point away from the target.
        transform.right = -dir.normalized;
    }

    GameObject GetClosest(Collider[] cols) {
        // Starting at infinity lets the first collider always win; null comes back only for an
        // empty array, which Update rules out.
        float min = Mathf.Infinity;
        GameObject closestObj = null;
        foreach (Collider col in cols) {
            float dist = Vector3.Distance(transform.position, col.transform.position);
            if (dist < min) {
                min = dist;
                closestObj = col.gameObject;
            }
        }
        return closestObj;
    }
}
