/*
 * Runs the countdown that ends a round and provides shared game services. A repeating invoke
 * lowers secondsLeft once a second. Update thickens the fog and writes the time to the UI as an
 * m:ss number. When time reaches zero it loads the Ending scene, and the ending is good only if
 * the player is safe and the score is at least 50. BuyRobot spends scrap to spawn robots, and
 * PlaySFX plays clips through this persistent object's AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Unity.AI.Navigation;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public GameObject robotSpawnPoint;
    public GameObject fastRobot, heavyRobot; 
    public int secondsLeft;
    public int upgradeLevelHeavy;
    public int upgradeLevelFast;
    public NavMeshSurface navMeshSurface;
    /// <summary>
    /// This is static so that the static PlaySFX can reach it; it is filled in Awake.
    /// </summary>
    static AudioSource audioSource;
    public int days;
    public bool goodEnding;
    public AudioClip botCreate;
    public int score = 0;

    public List<int> upgradeCost = new List<int> 
    {
        5, // first upgrade
        10, // second upgrade
        20, // third upgrade
    };

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = 60;
        Screen.SetResolution(1920, 1200, true);
        instance = this;
    }

    void Start()
    {
        // The first tick comes after 1 s and then one every second; the count stops at 0.
        InvokeRepeating("DecreaseTimer", 1 ,1);
    }

    void DecreaseTimer()
    {
        if(secondsLeft > 0)
        {
            secondsLeft--;
        }
    }

    public static void PlaySFX(AudioClip clip)
    {
        // The integer Range excludes 120, so the pitch lies between 0.80 and 1.19.
        audioSource.pitch = (float)UnityEngine.Random.Range(80, 120) / 100;
        audioSource.PlayOneShot(clip);
    }

    // Update is called once per frame
    void Update()
    {
        // when the world goes down
        if(secondsLeft <= 0)
        {
            if (!PlayerController.instance.playerSafeNight || score < 50)
            {
                SceneManager.LoadScene("Ending");
                // The large value keeps this branch from running again on later frames.
                secondsLeft = 9999999; // basically just turns off the timer
                goodEnding = false;
                PlayerController.instance.enabled = false;
            }
            else
            {
                secondsLeft = 9999999; // basically just turns off the timer
                SceneManager.LoadScene("Ending");
                goodEnding = true;
                PlayerController.instance.enabled = false;
            }
        }
        
        if (SceneManager.GetActiveScene().name == "Game")
        {
            // For example, 300 s left gives a density of 0.078 and 0 s gives 0.138, so the fog
            // grows as time runs down.
            RenderSettings.fogDensity = 0.078f + (300-secondsLeft)/5000f;




            TimeSpan time = TimeSpan.FromSeconds(secondsLeft);
            print(time.Seconds.ToString().Length);
            // Single-digit seconds get a leading zero: 125 s is 2 min 5 s and shows 205 rather
            // than 25, while 130 s shows 210.
            if (time.Seconds.ToString().Length != 1)
            {
                UIManager.instance.timer.GetComponent<NumberDisplay>().numberToDisplay = int.Parse(String.Format("{0}{1}", time.Minutes, time.Seconds));
            }
            else
            {
                UIManager.instance.timer.GetComponent<NumberDisplay>().numberToDisplay = int.Parse(String.Format("{0}0{1}", time.Minutes, time.Seconds));
            }
        }
    }

    public void BuyRobot(string robotTypeStr)
    {
        // Every robot costs one scrap.
        if(PlayerController.instance.scrap < 1)
        {
            return;
        }
        PlayerController.instance.scrap -= 1;



        // Enum.Parse throws on a name that is not in RobotType; a type other than Fast or Heavy
        // spawns nothing.
        RobotTypes.RobotType robotType = (RobotTypes.RobotType)Enum.Parse(typeof(RobotTypes.RobotType), robotTypeStr);
        if(robotType == RobotTypes.RobotType.Fast)
        {
            Instantiate(fastRobot, robotSpawnPoint.transform.position, Quaternion.identity);
            PlaySFX(botCreate);
        } else if (robotType == RobotTypes.RobotType.Heavy)
        {
            Instantiate(heavyRobot, robotSpawnPoint.transform.position, Quaternion.identity);
            PlaySFX(botCreate);
        }
    }

    void GameOver()
    {
        print("Game over");
    }
}
