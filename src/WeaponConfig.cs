/*
 * Asset describing one weapon: its type, ammo, cooldown, motion and damage values, and the
 * weaponIndex that picks its projectile prefab from the player's ammoType.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "WeaponConfig/WeaponStats")]
public class WeaponConfig : ScriptableObject
{
    public GameObject hudView;
    public enum WeaponType { ThrowingAxe, Orb, LightningStrike, Ice, Molotov, CanonBullet }
    public WeaponType weaponType;
    [Range(0, 999)]
    public int startAmmoCount;
    [Range(0, 999)]
    public float shootCooldown;
    public float orbFlyTime, rotationSpeed, travelSpeed;
    public int damageOutput, weaponIndex;
    public GameObject spreadSubstance;
}
