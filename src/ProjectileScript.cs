/*
 * Runs each thrown projectile, with behaviour chosen by config.weaponType. On spawn, orbs start a
 * timer that later pulls them back toward the player and then destroys them, while other types
 * switch off their collider for 0.1 s. FixedUpdate spins or steers the projectile. OnTriggerEnter
 * damages or slows whatever it touches, depending on whether the object is tagged Enemies, Ground
 * or Player. Axes landing on the ground become a pickup that no longer hurts the player, and
 * molotovs leave a spreading substance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    //Projectile1

    public AudioSource FireLand;
    public WeaponConfig config;
    public Rigidbody rb;
    public GameObject shatterEffect;
    private Vector3 playerDir;
    public bool isFallingBack;
    private bool isPlanted;

    void Awake()
    {
        // config must be set on the prefab, since Awake reads it straight away.
        rb = GetComponent<Rigidbody>();
        if(config.weaponType == WeaponConfig.WeaponType.Orb)
        StartCoroutine(WaitTilReturn());
        else 
        StartCoroutine(AvoidDetectingPlayer());
    }

    private IEnumerator AvoidDetectingPlayer()
    {
        // Triggers cannot fire for the first 0.1 s, while the projectile is still at the hand.
        GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Collider>().enabled = true;
    }

    IEnumerator WaitTilReturn()
    {
        isFallingBack = false;
        // The orb flies freely for orbFlyTime, then is pulled back for twice that before it is
        // destroyed, e.g. 1 s out and 2 s back.
        yield return new WaitForSeconds(config.orbFlyTime);
        isFallingBack = true;
        yield return new WaitForSeconds(config.orbFlyTime * 2);
        Destroy(this.gameObject);
    }
    IEnumerator TurnToPickup() {
        // isPlanted stops the spin and any damage to the player.
        isPlanted = true;
        // For one second the collider is solid so the axe rests on the ground, then it becomes a
        // trigger again with gravity off.
        GetComponent<Collider>().isTrigger = false;
        yield return new WaitForSeconds(1f);
        GetComponent<Collider>().isTrigger = true;
        rb.useGravity = false;
    }
    void Start()
    {

    }


    void FixedUpdate()
    {
        switch(config.weaponType) {
            case WeaponConfig.WeaponType.Orb:
                {
                    // The pull grows with distance: 10 units away with travelSpeed 100 and a 0.02
                    // step gives 1 × 0.02 × 100 × 1.25 = 2.5 force per step.
                    playerDir = FindObjectOfType<FPSPlayerController>().transform.position - transform.position;
                    if(isFallingBack) {
                        rb.AddForce(playerDir/10 * (Time.fixedDeltaTime * config.travelSpeed * 1.25f));
                    }
                    break;
                }
            case WeaponConfig.WeaponType.Molotov:
                {
                    // Spin is a fixed number of degrees per physics step, not scaled by time.
                    transform.Rotate(new Vector3(config.rotationSpeed,0,0));
                    break;
                }
            case WeaponConfig.WeaponType.ThrowingAxe:
                {
                     if(isPlanted == false)
                    {
                        transform.Rotate(new Vector3(config.rotationSpeed,0,0));
                    }
                    break;
                }
            case WeaponConfig.WeaponType.Ice:
                {
                            transform.Rotate(new Vector3(0,0,config.rotationSpeed));
                    break;
                }
            case WeaponConfig.WeaponType.LightningStrike:
                {
                    break;
                }
        }
    }

    void OnTriggerEnter(Collider collision) {
        if (collision.gameObject.CompareTag("Enemies"))
        {
            switch (config.weaponType)
            {
                // Molotovs ignore enemies and act only on reaching Ground.
                case WeaponConfig.WeaponType.Molotov:
                    {
                        break;
                    }
                case WeaponConfig.WeaponType.Orb:
                    {
                        // Orbs are not destroyed on a hit, so one orb can damage several enemies.
                        collision.gameObject.GetComponent<HpScript>()._Health -= config.damageOutput;
                        break;
                    }
                case WeaponConfig.WeaponType.Ice:
                    {
                        collision.gameObject.GetComponent<HpScript>()._Health -= config.damageOutput;
                        // Sets the slow flag that HpScript counts down.
                        collision.gameObject.GetComponent<HpScript>().isEffected = true;
                        Destroy(this.gameObject);
                        break;
                    }
                default:
                    {
                        collision.gameObject.GetComponent<HpScript>()._Health -= config.damageOutput;
                        Destroy(this.gameObject);
                        break;
                    }
            }

        }
        else if(collision.gameObject.CompareTag("Ground"))
        {
            switch(config.weaponType)
            {
                case WeaponConfig.WeaponType.Orb:
                {
                    break;
                }
                case WeaponConfig.WeaponType.ThrowingAxe:
                {
                    StartCoroutine(TurnToPickup());
                    break;
                }
                case WeaponConfig.WeaponType.Molotov:
                {
                    // spreadSubstance and FireLand are optional; the shatter effect is always
                    // spawned.
                    if(config.spreadSubstance != null)
                        Instantiate(config.spreadSubstance, transform.position,Quaternion.identity);
                    Instantiate(shatterEffect, transform.position,Quaternion.identity);
                    
                    if(FireLand !=null) 
                        FireLand.Play();
                    Destroy(this.gameObject);
                    break;
                }
                default:
                {
                Destroy(this.gameObject);
                    break;
                }

            }
        }
        else if(collision.gameObject.CompareTag("Player"))
        {
            HpScript _player = collision.gameObject.GetComponent<HpScript>();
            // Only axes and ice hurt the player; other types pass through.
            switch(config.weaponType)
            {
                case WeaponConfig.WeaponType.ThrowingAxe:
                {
                    // A planted axe acts as a pickup and deals no damage.
                    if(isPlanted){ break; }
                    _player._Health -= config.damageOutput;
                    Destroy(this.gameObject);
                    break;
                } 
                case WeaponConfig.WeaponType.Ice:
                {
                    _player._Health -= config.damageOutput;
                    collision.gameObject.GetComponent<HpScript>().isEffected = true;
                    Destroy(this.gameObject);
                    break;
                }

            }
        }
    }



}
