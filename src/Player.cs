using UnityEngine;

/// <summary>
/// A character: the player ("FPSController") or a bot.
/// </summary>
public class Player : MonoBehaviour
{
    public int health;

    /// <summary>
    /// Switches this character's own behaviour on or off, as GameController.SetPause asks.
    /// </summary>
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
