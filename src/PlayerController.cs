/*
 * Keeps the player's money, kills and mission timer, writes them to the score and mission labels,
 * and ends the mission once. It is won when UpdateScore finds enough kills, and lost when Update
 * sees the timer run out or health at zero or below. Ending shows ScreenWin or ScreenLose of the
 * active GameController object and calls its SetPause(false), which the tests show stops time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public int money;
    public int mission_Kills;
    public bool missionFlag_Kills;
    public int missionFlag_KillsNeed;
    public bool missionFlag_Timer;
    public float mission_Timer;

    public Text score;
    public Text missionGUI;
    private bool missionEnded;

    void Update()
    {
        if (missionFlag_Timer)
        {
            mission_Timer -= Time.deltaTime;
            UpdMissionGUI();
            if (mission_Timer <= 0)
            {
                EndMission(false);
            }
        }
        if (GetComponent<Player>().health <= 0)
        {
            EndMission(false);
        }
    }

    public void UpdateScore()
    {
        score.text = money.ToString();
        UpdMissionGUI();
        if (missionFlag_Kills && mission_Kills >= missionFlag_KillsNeed)
        {
            EndMission(true);
        }
    }

    public void UpdMissionGUI()
    {
        string progress = string.Empty;
        if (missionFlag_Kills)
        {
            progress = mission_Kills + " / " + missionFlag_KillsNeed;
        }
        if (missionFlag_Timer)
        {
            // The cast drops the fraction, so 119.9 seconds left shows as 119; with both flags the
            // label reads like 3 / 25  119 S.
            progress += "  " + (int)mission_Timer + " S";
        }
        missionGUI.text = progress;
    }

    void EndMission(bool won)
    {
        if (!missionEnded)
        {
            missionEnded = true;
            GameController game = GameObject.Find("GameController").GetComponent<GameController>();
            (won ? game.ScreenWin : game.ScreenLose).SetActive(true);
            game.SetPause(false);
        }
    }
}
