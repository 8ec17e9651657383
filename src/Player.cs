using UnityEngine;

public class Player : MonoBehaviour
{
    public int health;

    // Switches this character's own behaviour on or off, for GameController.SetPause.
    public void SetActive(bool on)
    {
        BotController bot = GetComponent<BotController>();
        if (bot != null)
        {
            bot.isActive = on;
        }
        else
        {
            GetComponent<PlayerController>().enabled = on;
        }
    }
}
