/*
 * Keeps an array of weapons and the index of the current one; Fire spends a bullet from it and
 * casts a ray along this object's forward axis, taking the weapon's damage off the first living
 * Player hit and calling its BotController's Death once that health falls to zero or below.
 */
using UnityEngine;

[System.Serializable]
public struct Weapon
{
    public int bulletsMag;
    public int damage;
}

public class WeaponController : MonoBehaviour
{
    public Weapon[] weapons;
    public int currentWeaponId;

    public void ChangeWeaponTo(int id)
    {
        currentWeaponId = id;
    }

    public void ArtTo(Vector3 point)
    {
        transform.LookAt(point);
    }

    public void Fire()
    {
        if (weapons[currentWeaponId].bulletsMag <= 0)
        {
            return;
        }
        // Weapon is a struct, so this changes the array element in place.
        weapons[currentWeaponId].bulletsMag--;

        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit))
        {
            Player target = hit.collider.GetComponent<Player>();
            if (target != null && target.health > 0)
            {
                target.health -= weapons[currentWeaponId].damage;
                BotController bot = target.GetComponent<BotController>();
                if (target.health <= 0 && bot != null)
                {
                    bot.Death();
                }
            }
        }
    }
}
