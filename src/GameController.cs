/*
 * Runs one game scene: it reads the saved level number, opens the shop with the game paused, then
 * applies that level's spawn settings and kill or timer goals and writes the goal text to three
 * labels. After the shop closes, the tutorial may appear, and SetPause controls time scale, unit
 * activity and the joysticks. While MakeBotArroundPlayer is set, Update spawns random bot prefabs
 * on a circle around the player until botNum reaches botMax. LoadMenu and Replay save each
 * weapon's magazine count and the player's money before changing scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public Transform player;
    public PlayerController playerController;
    public WeaponController playerWeapons;
    public int botMax;
    public int botNum;
    /// <summary>
    /// Countdown in seconds to the next spawn attempt; Update reloads it from botAddDelay.
    /// </summary>
    private float botAddTimer;
    public bool MakeBotArroundPlayer;
    public float botAddDelay;
    public float radius;
    public GameObject[] bot;

    public int currentLevel;
    public GameObject[] missions;
    public GameObject ScreenWin;
    public GameObject ScreenLose;
    public Text MissionInfo;
    public GameObject tutor;
    private bool tutorOpened;

    public GameObject GAME;
    public GameObject SHOP;
    public bool shopOpened;

    public GameObject joy1;
    public GameObject joy2;

    //mission
    public Text miss1;
    public Text miss2;
    public GameObject miss;

    void Start()
    {
        HideJOY();
        // This reads the inspector values, because LoadMission has not run yet. If the flag starts
        // false, botAddTimer stays 0 and the first spawn attempt happens on the first Update after
        // LoadMission turns the flag on.
        if (MakeBotArroundPlayer)
        {
            botAddTimer = botAddDelay;
        }
        // With no saved value the game starts at level 1.
        currentLevel = (PlayerPrefs.HasKey("LevelCurrent")) ? PlayerPrefs.GetInt("LevelCurrent") : 1;
        Debug.LogWarning("Loaded Level: " + currentLevel);
        LoadMission();

        playerWeapons.ChangeWeaponTo(3);
    }

    IEnumerator Mission()
    {
        yield return new WaitForSeconds(3);
        miss.SetActive(false);
    }

    public void OpenTutor()
    {
        if (!tutorOpened)
        {
            // The saved counter defaults to 2, so the tutorial shows on the first two calls across
            // sessions. After that the counter keeps dropping below zero, and the game simply
            // unpauses.
            int n = (PlayerPrefs.HasKey("tutor")) ? PlayerPrefs.GetInt("tutor") : 2;
            if (n > 0)
            {
                tutor.SetActive(true);
                // Passing false pauses the game, so it stays frozen while the tutorial is open.
                SetPause(false);
            }
            else
            {
                SetPause(true);
            }
            n -= 1;
            PlayerPrefs.SetInt("tutor", n);
            tutorOpened = true;
        }
    }

    public void CloseShop()
    {
        // The first close opens the tutorial and marks the shop as seen. Any later close hides the
        // GAME object instead.
        if (shopOpened)
        {
            SHOP.SetActive(false);
            GameObject.Find("Shop").GetComponent<Shop>().SaveShopPrefs();
            GAME.SetActive(false);
        }
        else
        {
            SHOP.SetActive(false);
            GameObject.Find("Shop").GetComponent<Shop>().SaveShopPrefs();
            OpenTutor();
            shopOpened = true;
        }
    }

    void StartShop()
    {
        GAME.SetActive(true);
        GameObject.Find("Shop").GetComponent<Shop>().Open();
        SHOP.SetActive(true);
        // The shop opens with time stopped and the joysticks hidden.
        SetPause(false);
    }

    public void HideJOY()
    {
        joy1.GetComponent<Canvas>().enabled = false;
        joy2.GetComponent<Canvas>().enabled = false;
    }

    public void ShowJOY()
    {
        joy1.GetComponent<Canvas>().enabled = true;
        joy2.GetComponent<Canvas>().enabled = true;
    }

    public void LoadMission()
    {
        StartShop();
        HideJOY();
        // Levels 1 to 6 use missions[currentLevel - 1], so the array needs at least six entries.
        // Any higher level gets the survival settings below.
        if (currentLevel <= 6)
        {
            missions[currentLevel - 1].SetActive(true);

            switch (currentLevel)
            {
                case 1:
                    botMax = 6;
                    botNum = 0;
                    MakeBotArroundPlayer = true;
                    radius = 20;
                    botAddDelay = 2;
                    // Mission flags on playerController are only ever set to true here, never
                    // cleared.
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 10;
                    break;
                case 2:
                    botMax = 8;
                    botNum = 0;
                    MakeBotArroundPlayer = true;
                    radius = 20;
                    botAddDelay = 1;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 25;
                    playerController.missionFlag_Timer = true;
                    playerController.mission_Timer = 120;
                    break;
                case 3:
                    botMax = 8;
                    botNum = 0;
                    MakeBotArroundPlayer = true;
                    radius = 15;
                    botAddDelay = 2;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 50;
                    break;
                case 4:
                    botMax = 8;
                    botNum = 0;
                    MakeBotArroundPlayer = true;
                    radius = 17;
                    botAddDelay = 1;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 50;
                    playerController.missionFlag_Timer = true;
                    playerController.mission_Timer = 180;
                    break;
                case 5:
                    botMax = 8;
                    botNum = 0;
                    MakeBotArroundPlayer = true;
                    radius = 17;
                    botAddDelay = 0.7f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 100;
                    break;
                case 6:
                    botMax = 8;
                    botNum = 0;
                    MakeBotArroundPlayer = true;
                    radius = 20;
                    botAddDelay = 0.7f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 150;
                    playerController.missionFlag_Timer = true;
                    playerController.mission_Timer = 300;
                    break;
                default:
                    //no mission
                    break;
            }
        }
        else
        {
            //survive!
            botMax = 8;
            botNum = 0;
            MakeBotArroundPlayer = true;
            radius = 30;
            botAddDelay = 0.75f;
        }

        // For example, level 2 gives "KILL 25 ENEMIES IN 120 SECONDS" and level 1 gives "KILL 10
        // ENEMIES". On levels 7 to 9 the text depends only on whatever flags playerController
        // already holds.
        string missionText = string.Empty;
        if (playerController.missionFlag_Kills)
        {
            missionText += "KILL " + playerController.missionFlag_KillsNeed.ToString() + " ENEMIES";
            if (playerController.missionFlag_Timer)
            {
                missionText += " IN " + playerController.mission_Timer.ToString() + " SECONDS";
            }
        }

        if (currentLevel == 10)
        {
            missionText = "SURVIVE!";
        }

        MissionInfo.text = missionText;
        miss1.text = missionText;
        miss2.text = missionText;


        // WaitForSeconds runs on scaled time. Because StartShop set the time scale to 0, the
        // three-second banner countdown only starts once the game is unpaused.
        StartCoroutine("Mission");
        GameObject.Find("FPSController").GetComponent<PlayerController>().UpdMissionGUI();
    }

    public void LoadMenu()
    {
        // This reads weapons 0 to 4, so playerWeapons.weapons needs at least five entries.
        PlayerPrefs.SetInt("w1", playerWeapons.weapons[0].bulletsMag);
        PlayerPrefs.SetInt("w2", playerWeapons.weapons[1].bulletsMag);
        PlayerPrefs.SetInt("w3", playerWeapons.weapons[2].bulletsMag);
        PlayerPrefs.SetInt("w4", playerWeapons.weapons[3].bulletsMag);
        PlayerPrefs.SetInt("w5", playerWeapons.weapons[4].bulletsMag);
        PlayerPrefs.SetInt("money", playerController.money);
        // Only level 10 saves 10 under "levels". Every other level saves 1.
        if (currentLevel == 10)
        {
            PlayerPrefs.SetInt("levels", 10);
        }
        else
        {
            PlayerPrefs.SetInt("levels", 1);
        }
        Application.LoadLevel("menu");
        // Time.timeScale carries across scene loads, so it is reset here in case the game was
        // paused.
        Time.timeScale = 1;
    }

    public void Replay()
    {
        PlayerPrefs.SetInt("w1", playerWeapons.weapons[0].bulletsMag);
        PlayerPrefs.SetInt("w2", playerWeapons.weapons[1].bulletsMag);
        PlayerPrefs.SetInt("w3", playerWeapons.weapons[2].bulletsMag);
        PlayerPrefs.SetInt("w4", playerWeapons.weapons[3].bulletsMag);
        PlayerPrefs.SetInt("w5", playerWeapons.weapons[4].bulletsMag);
        PlayerPrefs.SetInt("money", playerController.money);
        Application.LoadLevel("game");
        Time.timeScale = 1;
    }

    /// <summary>
    /// A true value runs the game and a false value pauses it. Only units with health above 0 are
    /// switched, and every object tagged Player or bot must have a Player component.
    /// </summary>
    public void SetPause(bool on)
    {
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (obj.GetComponent<Player>().health > 0)
            {
                obj.GetComponent<Player>().SetActive(on);
            }
        }

        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("bot"))
        {
            if (obj.GetComponent<Player>().health > 0)
            {
                obj.GetComponent<Player>().SetActive(on);
            }
        }

        if (on)
        {
            Time.timeScale = 1;
            ShowJOY();
        }
        else
        {
            Time.timeScale = 0;
            HideJOY();
        }
    }

    public bool CanMakeBot()
    {
        // botNum is never increased in this class, so the cap holds only if other code updates it.
        if (botNum < botMax)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        if (MakeBotArroundPlayer)
        {
            // Time.deltaTime is 0 while the time scale is 0, so spawning stops during pauses. With
            // botAddDelay 2, a spawn is attempted every two seconds.
            botAddTimer -= Time.deltaTime;
            if (botAddTimer <= 0)
            {
                // The timer resets even when CanMakeBot refuses, so a full map just skips that
                // attempt.
                botAddTimer = botAddDelay;
                MakeBot();
            }
        }
    }

    void MakeBot()
    {
        if (CanMakeBot())
        {
            // Mathf.Cos and Mathf.Sin take radians, so this value is used as radians and still
            // lands somewhere on the circle.
            float angle = Random.Range(0f, 360f);
            // The offset stays flat on the XZ plane at distance radius. With radius 20 and angle 0
            // it is (20, 0, 0), so the bot spawns 20 units along X from the player at the player's
            // height.
            Vector3 move = new Vector3(radius * Mathf.Cos(angle), 0, radius * Mathf.Sin(angle));

            // The integer Random.Range excludes its upper bound, so any prefab in bot can be
            // picked. The spawned bot also gets a random whole-degree yaw from 0 to 359.
            GameObject.Instantiate(bot[Random.Range(0, bot.Length)], player.position + move, Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0)));
        }
    }
}
