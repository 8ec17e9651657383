/*
 * Open copies whatever of the keys money and w1 to w5 PlayerPrefs holds onto the active
 * FPSController's money and first five magazines, leaving values without a key as they are;
 * SaveShopPrefs writes all six back. Calling Open before any save therefore changes nothing.
 */
using UnityEngine;

// Keeps the player's money and bullets (w1..w5) across scenes.
public class Shop : MonoBehaviour
{
    public void Open()
    {
        GameObject player = GameObject.Find("FPSController");
        if (PlayerPrefs.HasKey("money"))
        {
            player.GetComponent<PlayerController>().money = PlayerPrefs.GetInt("money");
        }
        Weapon[] weapons = player.GetComponent<WeaponController>().weapons;
        for (int i = 0; i < 5; i++)
        {
            if (PlayerPrefs.HasKey("w" + (i + 1)))
            {
                weapons[i].bulletsMag = PlayerPrefs.GetInt("w" + (i + 1));
            }
        }
    }

    public void SaveShopPrefs()
    {
        GameObject player = GameObject.Find("FPSController");
        PlayerPrefs.SetInt("money", player.GetComponent<PlayerController>().money);
        Weapon[] weapons = player.GetComponent<WeaponController>().weapons;
        for (int i = 0; i < 5; i++)
        {
            PlayerPrefs.SetInt("w" + (i + 1), weapons[i].bulletsMag);
        }
    }
}
