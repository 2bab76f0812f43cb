/*
 * Gives a robot per-type stats from the shared RobotTypes tables, then steers its NavMeshAgent
 * every frame using a set of mode flags, following the player whenever no mode flag is set. MoveTo
 * picks a target and a mode. Arrival either turns a task trip into doingTask or collects nearby
 * scrap, and trigger contact starts coroutines that chip away at Scrap or Enemy hp until
 * MiningDone is called. Static helpers find idle robots. UpgradeRobots spends the player's scrap
 * to raise the shared per-type stats and pushes them onto live robots.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.IO.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

public class Robot : MonoBehaviour
{
    public float hp;
    public float pickupRange;
    /// <summary>
    /// GetRandomIdle and GetAllIdle only return robots with this set; MoveTo clears it.
    /// </summary>
    [SerializeField] public bool idle = true;
    /// <summary>
    /// Exit signal for the damage coroutine loops, set by MiningDone.
    /// </summary>
    public bool doneWithTask;
    public bool doingTask;
    public float moveSpeed;
    public float damage;
    public float mineSpeed;
    public float maxCarry;
    public Vector3 position;
    public Vector3 originalPosition;
    public bool isMoving;
    public bool movingToTask;
    public bool movingToBase;
    public bool movingToNone;
    public RobotTypes.RobotType robotType;
    NavMeshAgent agent;
    public GameObject basePos;
    /// <summary>
    /// Filled and emptied within one CheckForScrap call, so it is zero between calls.
    /// </summary>
    public float carrying;

    Animator animator;

    /// <summary>
    /// Hits only land while this is true; IFrames clears it briefly after each hit.
    /// </summary>
    public bool canTakeDamage;

    /// <summary>
    /// Stats are read from the shared tables, so robots spawned after an upgrade start with the
    /// upgraded values. A RobotDropSpot must exist in the scene, and child 0 must carry the
    /// Animator.
    /// </summary>
    void Start()
    {
        hp = RobotTypes.healthValues[robotType];
        basePos = FindFirstObjectByType<RobotDropSpot>().gameObject;
        animator = transform.GetChild(0).GetComponent<Animator>();
        maxCarry = RobotTypes.carryingValues[robotType];
        damage = RobotTypes.damageValues[robotType];
        moveSpeed = RobotTypes.speedValues[robotType];
        mineSpeed = RobotTypes.damageSpeedValues[robotType];
        agent = GetComponent<NavMeshAgent>();
        agent.speed = moveSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        // Clears every mode flag, so the check below sends the robot back to the player in this
        // same frame.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            idle = true;
            movingToBase = false;
            movingToTask = false;
            movingToNone = false;
            doingTask = false;
        }

        // Destroy is deferred to the end of the frame, so the rest of Update still runs once.
        if (hp <= 0)
        {
            Destroy(this.gameObject);
        }

        // The fixed destination is reissued each frame until an ItemCollection trigger clears
        // movingToBase.
        if(movingToBase)
        {
            agent.SetDestination(new Vector3(-23.07f, 16.4f, -16.37f));
        }

        // Reapplied each frame so speed upgrades reach the agent.
        agent.speed = moveSpeed;

        if (!movingToTask && !doingTask && !movingToBase && !movingToNone)
            agent.SetDestination(PlayerController.instance.transform.position);

       // Skipping pending paths stops a stale remainingDistance from counting as arrival. This
       // also fires while parked beside the player, where DestinationReached does nothing because
       // no mode flag is set.
       if(!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            DestinationReached();
        }
    }

    /// <summary>
    /// None acts as a wildcard type. With 3 matches, Range(0, 3) returns index 0 to 2, since the
    /// int upper bound is exclusive. Returns null when nothing matches.
    /// </summary>
    public static Robot GetRandomIdle(RobotTypes.RobotType robotSortType)
    {
        List<Robot> idleRobots = new List<Robot>();
        foreach (Robot r in FindObjectsByType<Robot>(FindObjectsSortMode.None))
        {
            if (r.idle)
            {
                if (robotSortType == RobotTypes.RobotType.None || r.robotType == robotSortType)
                    idleRobots.Add(r);
            }
        }

        if (idleRobots.Count == 0)
        {
            return null;
        }

        return idleRobots[UnityEngine.Random.Range(0, idleRobots.Count)];
    }

    /// <summary>
    /// Same filter as GetRandomIdle, but the result is an array that is empty rather than null when
    /// nothing matches.
    /// </summary>
    public static Robot[] GetAllIdle(RobotTypes.RobotType robotSortType)
    {
        List<Robot> idleRobots = new List<Robot>();
        foreach (Robot r in FindObjectsByType<Robot>(FindObjectsSortMode.None))
        {
            if (r.idle)
            {
                if (robotSortType == RobotTypes.RobotType.None || r.robotType == robotSortType)
                    idleRobots.Add(r);
            }
        }

      
        return idleRobots.ToArray();
    }

    /// <summary>
    /// Fast and Heavy are charged upgradeCost at their current level, and the method returns before
    /// any change if scrap is short. For example, with scrap 30 and cost 20, scrap drops to 10 and
    /// the upgrade applies.
    /// </summary>
    public void UpgradeRobots(string robotTypeStr)
    {
        if (robotTypeStr == "Fast")
        {
            if (PlayerController.instance.scrap >= GameManager.instance.upgradeCost[GameManager.instance.upgradeLevelFast])
            {
                PlayerController.instance.scrap -= GameManager.instance.upgradeCost[GameManager.instance.upgradeLevelFast];
            }
            else
                return;
        }
        if (robotTypeStr == "Heavy")
        {
            if(PlayerController.instance.scrap >= GameManager.instance.upgradeCost[GameManager.instance.upgradeLevelHeavy])
            {
                PlayerController.instance.scrap -= GameManager.instance.upgradeCost[GameManager.instance.upgradeLevelHeavy];
            }
            else
                return;
        }

        // Enum.Parse is case-sensitive and throws on a name that is not a RobotType member.
        RobotTypes.RobotType upgradeType = (RobotTypes.RobotType)System.Enum.Parse(typeof(RobotTypes.RobotType), robotTypeStr);
        List<Robot> robotsToUpgrade = new List<Robot>();
        foreach (Robot r in FindObjectsByType<Robot>(FindObjectsSortMode.None))
        {
            if (r.robotType == upgradeType)
            {
                robotsToUpgrade.Add(r);
            }
        }

        // Changing the shared static tables affects every current and future robot of this type.
        RobotTypes.speedValues[upgradeType] += RobotTypes.speedUpgrade[upgradeType];
        RobotTypes.damageValues[upgradeType] += RobotTypes.damageUpgrade[upgradeType];
        RobotTypes.damageSpeedValues[upgradeType] += RobotTypes.damageSpeedUpgrade[upgradeType];
        RobotTypes.carryingValues[upgradeType] += RobotTypes.carryingUpgrade[upgradeType];

        foreach (Robot r in robotsToUpgrade)
        {
            r.moveSpeed = RobotTypes.speedValues[r.robotType];
            r.damage = RobotTypes.damageValues[r.robotType];
            r.mineSpeed = RobotTypes.damageSpeedValues[r.robotType];
            r.maxCarry = RobotTypes.carryingValues[r.robotType];
        }

        print("2Robotype: " + robotType.ToString());

        // The level stops at 2, so later purchases keep paying upgradeCost[2] while the stats
        // still grow.
        if (upgradeType == RobotTypes.RobotType.Fast && GameManager.instance.upgradeLevelFast < 2)
        {
            GameManager.instance.upgradeLevelFast++;
        }

        if (upgradeType == RobotTypes.RobotType.Heavy && GameManager.instance.upgradeLevelHeavy < 2)
        {
            GameManager.instance.upgradeLevelHeavy++;
        }
    }

    /// <summary>
    /// Vector3 is a struct, so zeroing y only changes the local copies and yields horizontal
    /// distance.
    /// </summary>
    float GetDistanceIgnoreY(Vector3 pos1, Vector3 pos2)
    {
        pos1.y = 0;
        pos2.y = 0;
        return Vector3.Distance(pos1, pos2);
    }


    /// <summary>
    /// Damage itself begins in OnTriggerEnter; this only switches the robot from travelling to
    /// working.
    /// </summary>
    void DestinationReached()
    {
        if (movingToTask)
        {
            movingToTask = false;
            doingTask = true;
        }
        else if (movingToNone)
        {
            CheckForScrap();
        }
    }

    /// <summary>
    /// Each Items-layer collider in range, triggers included, adds 1 until maxCarry. For example,
    /// with maxCarry 3 and 5 in range, 3 are destroyed and 3 go to the player. The rest stay put.
    /// </summary>
    void CheckForScrap()
    {
        foreach (Collider c in Physics.OverlapSphere(transform.position, pickupRange, LayerMask.GetMask("Items"), QueryTriggerInteraction.Collide))
        {
            if (carrying + 1 <= maxCarry)
            {
                Destroy(c.gameObject);
                carrying += 1;
            }
            
            
        }
        idle = true;
        movingToBase = false;
        movingToTask = false;
        movingToNone = false;
        doingTask = false;

        PlayerController.instance.scrap += carrying;
        carrying = 0;
    }

    /// <summary>
    /// The parameter hides Component.gameObject, so inside this method it refers to the target. The
    /// robot is first removed from every Enemy's omwRobots, then added to the new target's list.
    /// </summary>
    public void MoveTo(Vector3 targetPos, GameObject gameObject)
    {
        movingToTask = false;
        movingToNone = false;
        foreach (Enemy enemy in FindObjectsByType<Enemy>(FindObjectsSortMode.None))
        {
            enemy.omwRobots.Remove(this);
        }

        if (gameObject.CompareTag("Scrap"))
        {
            movingToTask = true;
            gameObject.GetComponent<Scrap>().omwRobots.Add(this);
        }
        else if (gameObject.CompareTag("Enemy"))
        {
            movingToTask = true;
            gameObject.GetComponent<Enemy>().omwRobots.Add(this);
        }
        else
        {
            movingToNone = true;
        }

        isMoving = true;
        position = targetPos;
        agent.SetDestination(targetPos);
        idle = false;
    }

    /// <summary>
    /// A running damage coroutine keeps looping, because its loop only ends once doneWithTask
    /// becomes true.
    /// </summary>
    public void Cancel()
    {
        idle = true;
        doingTask = false;
        doneWithTask = false;
        movingToTask = false;
        movingToBase = false;
    }


    /// <summary>
    /// Each pass subtracts damage, then waits mineSpeed seconds plus one frame. With damage 2 and
    /// mineSpeed 0.5, that is 2 hp just over every half second. Damage is reread each pass, so
    /// upgrades apply mid-task.
    /// </summary>
    IEnumerator DamageScrap(GameObject scrap)
    {
        animator.SetBool("attacking", true);
        doingTask = true;
        doneWithTask = false;
        Scrap scrapComponent = scrap.GetComponent<Scrap>();
        scrapComponent.miningRobots.Add(this);

        while(!doneWithTask)
        {
            
            scrapComponent.hp -= damage;

            yield return new WaitForSeconds(mineSpeed);
            yield return null;
        }
     
        doingTask = false;
        animator.SetBool("attacking", false);

    }

    /// <summary>
    /// Same loop as DamageScrap, against the Enemy component.
    /// </summary>
    IEnumerator DamageEnemy(GameObject enemy)
    {
        animator.SetBool("attacking", true);
        doingTask = true;
        doneWithTask = false;
        Enemy enemyComponent = enemy.GetComponent<Enemy>();
        enemyComponent.miningRobots.Add(this);
        while (!doneWithTask)
        {

            enemyComponent.hp -= damage;

            yield return new WaitForSeconds(mineSpeed);
            yield return null;
        }

        doingTask = false;
        animator.SetBool("attacking", false);

    }

 
    /// <summary>
    /// The coroutines see doneWithTask only after their current wait ends.
    /// </summary>
    public void MiningDone()
    {
        doneWithTask = true;
        idle = true;
        movingToBase = false;
        movingToNone = false;
        movingToTask = false;
        doingTask = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Scrap"))
        {
            isMoving = false;
            // The Scrap component sits on the parent of the tagged collider, so the coroutine gets
            // the parent.
            GameObject scrap = other.gameObject.transform.parent.gameObject;
            StartCoroutine(DamageScrap(scrap));
        }
        else if (other.gameObject.CompareTag("Enemy"))
        {
            isMoving = false;
            print(other.gameObject.name);
            StartCoroutine(DamageEnemy(other.gameObject));
        }
        else if (other.gameObject.CompareTag("ItemCollection"))
        {
            movingToBase = false;
            idle = true;
        }

        // Both tags cost 1 hp, with a 0.15-second window before the next hit can land.
        if (canTakeDamage && other.gameObject.tag == "Knockback")
        {
            StartCoroutine(IFrames());
            hp--;
        }
        else if (canTakeDamage && other.gameObject.tag == "Instakill")
        {
            StartCoroutine(IFrames());
            hp--;
        }
    }

    IEnumerator IFrames()
    {
        canTakeDamage = false;
        yield return new WaitForSeconds(0.15f);
        canTakeDamage = true;
    }
}
