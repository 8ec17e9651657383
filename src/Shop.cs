using UnityEngine;

/// <summary>
/// Keeps the player's money and bullets (w1..w5) across scenes.
/// </summary>
public class Shop : MonoBehaviour
{
    public void Open()
    {
        GameObject player = GameObject.Find("FPSController");
        if (PlayerPrefs.HasKey("money"))
        {
            player.GetComponent<PlayerController>().money = PlayerPrefs.GetInt("money");
        }
        WeaponController weapons = player.GetComponent<WeaponController>();
        for (int i = 0; i < 5; i++)
        {
            if (PlayerPrefs.HasKey("w" + (i + 1)))
            {
                weapons.weapons[i].bulletsMag = PlayerPrefs.GetInt("w" + (i + 1));
            }
        }
    }

    public void SaveShopPrefs()
    {
        GameObject player = GameObject.Find("FPSController");
        PlayerPrefs.SetInt("money", player.GetComponent<PlayerController>().money);
        WeaponController weapons = player.GetComponent<WeaponController>();
        for (int i = 0; i < 5; i++)
        {
            PlayerPrefs.SetInt("w" + (i + 1), weapons.weapons[i].bulletsMag);
        }
    }
}
