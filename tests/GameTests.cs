/*
 * Tests run the game through scripted input against a freshly built scene. The RobotTypes tables
 * are snapshotted once when the class loads. Each test's constructor then puts fresh copies of
 * those tables back, builds the scene and runs one frame. After that, tests send lines such as
 * "wait", "key", "hold", "click", "rclick" and "button" through GameScene.Play. They then read
 * state straight from the singletons, from scene objects found by name, and from physics overlap
 * counts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The snapshot is taken once when the class loads, as a copy of every public static field of
    /// RobotTypes, so later changes to the live dictionaries leave it untouched. A field that is
    /// not a Dictionary&lt;RobotType, float&gt; makes the cast throw.
    /// </summary>
    static Dictionary<FieldInfo, Dictionary<RobotTypes.RobotType, float>> tables = typeof(RobotTypes).GetFields(BindingFlags.Static | BindingFlags.Public).ToDictionary(f => f, f => new Dictionary<RobotTypes.RobotType, float>((Dictionary<RobotTypes.RobotType, float>)f.GetValue(null)));

    public GameTests()
    {
        System.Console.SetError(System.IO.TextWriter.Null);
        foreach ((FieldInfo field, Dictionary<RobotTypes.RobotType, float> table) in tables)
        {
            // Each field gets a new copy rather than the snapshot itself, so a test that changes a
            // table can neither corrupt the snapshot nor leak into the next test.
            field.SetValue(null, new Dictionary<RobotTypes.RobotType, float>(table));
        }
        GameScene.Build();
        // One frame runs before any test acts, so every test starts from the scene as it stands
        // after its first update.
        Engine.Frame();
    }

    static Robot[] Robots => Object.FindObjectsByType<Robot>(FindObjectsSortMode.None);
    static PlayerController Player => PlayerController.instance;
    static GameManager Manager => GameManager.instance;
    static AudioSource Effects => Manager.GetComponent<AudioSource>();
    static T Target<T>() => GameScene.targets.OfType<T>().First();
    /// <summary>
    /// Counts colliders on the Items layer within 0.1 of the point, measured to each collider's
    /// closest point rather than its centre.
    /// </summary>
    static int ItemsAt(Vector3 position) => Physics.OverlapSphere(position, 0.1f, LayerMask.GetMask("Items")).Length;

    /// <summary>
    /// Passes when the enemy's right axis points from the target toward the enemy on the ground
    /// plane, within 0.01. For example, an enemy at (2, 0, 0) and a target at the origin need right
    /// to be (1, 0, 0).
    /// </summary>
    static bool Faces(Component enemy, Component target)
    {
        Vector3 away = enemy.transform.position - target.transform.position;
        return Vector3.Distance(enemy.transform.right, new Vector3(away.x, 0, away.z).normalized) < 0.01f;
    }

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            GameScene.Play(line);
        }
    }

    [Fact]
    public void DayTimerCountsDownThickensFogAndShowsMinutesAndSeconds()
    {
        Play("wait 5.5");
        Assert.Equal(295, Manager.secondsLeft);
        Assert.Equal(0.079f, RenderSettings.fogDensity, 4);
        // 295 seconds is 4 minutes 55, shown without a separator as "455". Setting 245 gives 4
        // minutes 05, and the "405" that follows shows seconds are padded to two digits.
        Assert.Equal("455", GameObject.Find("Timer").GetComponent<Text>().text);
        Manager.secondsLeft = 245;
        Play("wait");
        Assert.Equal("405", GameObject.Find("Timer").GetComponent<Text>().text);
    }

    [Fact]
    public void TimeRunningOutUnshelteredLoadsTheBadEnding()
    {
        Manager.secondsLeft = 1;
        Play("wait 1.1");
        Assert.Equal("Ending", SceneManager.GetActiveScene().name);
        Assert.False(Manager.goodEnding);
        Assert.False(Player.enabled);
    }

    [Fact]
    public void ShelteredWithFiftyPointsGetsTheGoodEnding()
    {
        Manager.score = 50;
        Manager.secondsLeft = 1;
        // Walking left for one second reaches the shelter before the last second runs out. The
        // walking test agrees: one second right and then two left also ends there.
        Play("key A 1", "wait 0.2");
        Assert.True(Manager.goodEnding);
    }

    [Fact]
    public void BuyingARobotSpendsScrapAndPlaysBotCreate()
    {
        Play("hold BuyFast 1");
        Assert.Equal(2, Player.scrap);
        // Two robots after one purchase means the scene starts with one.
        Assert.Equal(2, Robots.Length);
        Assert.Equal("botCreate", Effects.lastClip.name);
        Assert.InRange(Effects.lastPitch, 0.8f, 1.19f);
    }

    [Fact]
    public void BuyingWithNoScrapDoesNothing()
    {
        Player.scrap = 0;
        Play("hold BuyHeavy 1");
        Assert.Single(Robots);
        // A null last clip shows that no effect sound played at all.
        Assert.Null(Effects.lastClip);
    }

    [Fact]
    public void UpgradeRaisesEveryRobotOfTheTypeAndLaterOnes()
    {
        Player.scrap = 6;
        Play("hold UpgradeFast 1", "hold BuyFast 1");
        Assert.Equal(0, Player.scrap);
        Assert.Equal(1, Manager.upgradeLevelFast);
        // The robot that was bought after the upgrade gets the same raised stats as the one that
        // was already there.
        Assert.All(Robots, r => Assert.Equal((7f, 1.5f, 0.9f, 3f), (r.moveSpeed, r.damage, r.mineSpeed, r.maxCarry)));
    }

    [Fact]
    public void UpgradeNeedsItsCostAndTheLevelStopsAtTwo()
    {
        Player.scrap = 4;
        Play("hold UpgradeHeavy 1");
        // Four scrap is too little for the first heavy upgrade, so nothing is spent.
        Assert.Equal((4f, 0), (Player.scrap, Manager.upgradeLevelHeavy));
        Player.scrap = 55;
        Play("hold UpgradeHeavy 1", "hold UpgradeHeavy 1", "hold UpgradeHeavy 1", "hold UpgradeHeavy 1");
        // Ending at 0 scrap and level 2 after four holds means the first two levels cost 55
        // together, and the holds past the cap spend nothing.
        Assert.Equal((0f, 2), (Player.scrap, Manager.upgradeLevelHeavy));
    }

    [Fact]
    public void SoundButtonsMuteMusicAndEffects()
    {
        Play("button MusicButton", "button SFXButton");
        Assert.Equal((0f, 0f), (AudioManager.instance.GetComponent<AudioSource>().volume, Effects.volume));
        Assert.Equal("SFXOff", GameObject.Find("SFXButton").GetComponent<Image>().sprite.name);
        Play("button MusicButton");
        // A second press of the music button restores full volume.
        Assert.Equal(1, AudioManager.instance.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void MasterVolumeCyclesThroughThreeSteps()
    {
        // The third press returns to full volume, so the button has three steps.
        foreach ((float volume, string sprite) in new[] { (0.5f, "Volume50"), (0f, "Volume0"), (1f, "Volume100") })
        {
            Play("button VolumeButton");
            Assert.Equal(volume, Effects.volume);
            Assert.Equal(sprite, GameObject.Find("VolumeButton").GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void HoldButtonFiresOnceAndOnlyWhenHeldLongEnough()
    {
        // A 0.4-second hold is too short to buy.
        Play("hold BuyFast 0.4", "wait 1");
        Assert.Single(Robots);
        // A 3-second hold buys exactly one robot, so holding longer does not repeat the action.
        Play("hold BuyFast 3");
        Assert.Equal(2, Robots.Length);
    }

    [Fact]
    public void PlayerWalksAndIsSafeOnlyInTheShelter()
    {
        Play("key D 1");
        Assert.Equal(-19, Player.transform.position.x, 2);
        Play("key A 2");
        Assert.True(Player.playerSafeNight);
        Play("key D 1");
        Assert.False(Player.playerSafeNight);
    }

    [Fact]
    public void ClicksSendIdleRobotsQRecallsThemAndIdleRobotsFollow()
    {
        Play("hold BuyHeavy 1", "click ScrapPile1");
        Assert.Single(Robots, r => r.movingToTask);
        Play("rclick ScrapPile2");
        Assert.All(Robots, r => Assert.True(r.movingToTask));
        Play("key Q", "wait 2");
        // After the recall, every robot has dropped its task and stays within 1.2 of the player.
        Assert.All(Robots, r => Assert.True(r.idle && !r.movingToTask && Vector3.Distance(r.transform.position, Player.transform.position) < 1.2f));
        Play("rclick Crab");
        Target<Scrap>().hp = 0;
        Play("wait 0.1");
        Assert.All(Robots, r => Assert.True(r.movingToTask));
    }

    [Fact]
    public void IdleSearchesFilterByTypeAndFindNothingWhenNoneFits()
    {
        Assert.Null(Robot.GetRandomIdle(RobotTypes.RobotType.Heavy));
        Assert.Empty(Robot.GetAllIdle(RobotTypes.RobotType.Heavy));
        Play("hold BuyHeavy 1");
        Assert.Equal(RobotTypes.RobotType.Heavy, Robot.GetRandomIdle(RobotTypes.RobotType.Heavy).robotType);
        // RobotType.None matches every idle robot, here the starting one and the bought one.
        Assert.Equal(2, Robot.GetAllIdle(RobotTypes.RobotType.None).Length);
    }

    [Fact]
    public void MiningBreaksThePileDropsScrapAndFreesTheRobot()
    {
        Play("click ScrapPile1", "wait 2.2", "hold BuyHeavy 0.6", "click ScrapPile1", "wait 3");
        Assert.True(Target<Scrap>().gameObject.destroyed);
        // The broken pile leaves two items at its position.
        Assert.Equal(2, ItemsAt(Target<Scrap>().transform.position));
        Assert.True(Robots[0].doneWithTask);
        Assert.All(Robots, r => Assert.True(r.idle && !r.doingTask && !r.movingToTask));
    }

    [Fact]
    public void CollectingCreditsItemsUpToMaxCarry()
    {
        Vector3 spot = new Vector3(-20, 14.5f, -10);
        for (int i = 0; i < 3; i++)
        {
            Object.Instantiate(Target<Scrap>().scrapItem, spot, Quaternion.identity);
        }
        Play("click ScrapItem", "wait 3");
        Assert.Equal(5, Player.scrap);
        // One of the three items stays at the spot, so collection stopped before taking all of
        // them.
        Assert.Equal(1, ItemsAt(spot));
    }

    [Fact]
    public void RobotsKillTheCrabAndTheWorm()
    {
        Play("click Crab");
        // Single frames run until the crab's hp reads infinity. The facing captured at that moment
        // must then hold through the next six seconds.
        while (!float.IsInfinity(Target<Crab>().hp))
        {
            Engine.Frame();
        }
        Vector3 facing = Target<Crab>().transform.right;
        Play("wait 6");
        Assert.Equal(facing, Target<Crab>().transform.right);
        Assert.False(Target<Crab>().gameObject.activeSelf);
        Assert.Equal(1, Manager.score);
        // The crab is deactivated rather than destroyed and leaves three items. The worm is
        // destroyed and leaves two items one unit above its position.
        Assert.Equal(3, ItemsAt(Target<Crab>().transform.position));
        Play("click Worm", "wait 4");
        Assert.True(Target<Worm>().gameObject.destroyed);
        Assert.Equal(2, Manager.score);
        Assert.Equal(2, ItemsAt(Target<Worm>().transform.position + Vector3.up));
    }

    [Fact]
    public void CrabHitsCostOneHpAtATimeAndKillTheRobot()
    {
        // With 100 hp the crab outlasts the fight. This lets the test watch the robot lose hp and
        // then die.
        Target<Crab>().hp = 100;
        Play("click Crab", "wait 3");
        Assert.Equal(2, Robots[0].hp);
        Assert.True(Faces(Target<Crab>(), Robots[0]));
        Play("wait 5");
        Assert.Empty(Robots);
    }

    [Fact]
    public void WormTurnsToThePlayerAndAttacks()
    {
        // The walk ends near the worm, close enough for it to turn and start its attack state.
        Play("key D 1.4", "key W 0.6");
        Assert.True(Faces(Target<Worm>(), Player));
        Assert.Equal("attack", Target<Worm>().GetComponent<Animator>().state);
    }

    [Fact]
    public void CameraOrbitsThePlayerAtItsDistanceWithPinnedPitch()
    {
        Transform camera = GameObject.Find("Camera").transform;
        Play("wait 10");
        Assert.Equal(11.18f, Vector3.Distance(camera.position, Player.transform.position), 2);
        // The angles are compared as strings, so they must match only at the precision Vector3
        // prints.
        Assert.Equal(new Vector3(20.5f, 30.05f, 0).ToString(), camera.eulerAngles.ToString());
    }

    [Fact]
    public void ResetZoneMovesThePlayerToTheFixedSpot()
    {
        Play("key S 0.6");
        // Walking down for 0.6 seconds reaches the reset zone, which places the player at a fixed
        // x and y.
        Assert.Equal((-24.053f, 14.377f), (Player.transform.position.x, Player.transform.position.y));
    }
}
