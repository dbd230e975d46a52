/*
 * Trigger that, when the Player touches it, makes weaponConfig the player's current weapon, sets
 * the ammo, HUD name and icon, then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponPickup : MonoBehaviour
{
    public Sprite uiWeapon;
    public WeaponConfig weaponConfig;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            other.GetComponent<FPSPlayerController>().currentWeapon = weaponConfig;
            // Lightning fills rayAmmo, read as seconds of beam, instead of the projectile ammo
            // count.
            if(weaponConfig.weaponType == WeaponConfig.WeaponType.LightningStrike)
                other.GetComponent<FPSPlayerController>().rayAmmo =  weaponConfig.startAmmoCount;
            else other.GetComponent<FPSPlayerController>().currentAmmoCount = weaponConfig.startAmmoCount;
            other.GetComponent<FPSPlayerController>().currentWepUI.text = weaponConfig.weaponType.ToString();
            other.GetComponent<FPSPlayerController>().currentWepBtn.GetComponent<Image>().sprite = uiWeapon;
            Destroy(this.gameObject);
        }
    }
}
