/*
 * Holds an entity's health, speed and slow state. Writing _Health at or below zero spawns the
 * optional weapon drop and the death particle. It then loads the GameOver scene if this object has
 * an FPSPlayerController, or destroys the object otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HpScript : MonoBehaviour
{


    /// <summary>
    /// Starting health, copied into _Health in Start.
    /// </summary>
    [Range(1, 999)]
    public int _entityHealth = 100;
    public float walkSpeed = 6f;
    public GameObject weaponDrop;
    private int _health;
    public int _Health
    {
        get => _health;
        set
        {
            _health = value;
            // Checked inside the setter, so every damage source that writes _Health triggers death
            // handling.
            if(_Health <= 0)
            {
                if(weaponDrop!=null)
                Instantiate(weaponDrop, this.transform.position, Quaternion.identity);
                Instantiate(deathParticle, this.transform.position, Quaternion.identity);
                if(gameObject.GetComponent<FPSPlayerController>() != null)
                {
                    SceneManager.LoadScene("GameOver");
                }
                else Destroy(this.gameObject);
                    
            }
        }
    }

    private float prevSpd;
    public float halfedWalkSpeed;
    public bool isEffected;
    public float effectTime,curTime;
    public GameObject deathParticle;
    public int currentHealth;
    public AudioSource damageSound;

    void Awake()
    {

    }
    // Start is called before the first frame update
    void Start()
    {
        _Health = _entityHealth;
        // Slowed speed is half the speed seen at Start, e.g. 6 becomes 3; prevSpd restores it.
        halfedWalkSpeed = walkSpeed/2f;
        prevSpd = walkSpeed;
        curTime = effectTime;

    }

    void FixedUpdate()
    {
        // Mirrors health for the lives text in SpawnManager.
        currentHealth = _Health;
        // While isEffected, speed stays halved for effectTime seconds counted per physics step,
        // then the timer resets for the next effect.
        if(isEffected)
        {
            if(curTime <= 0)
            {
                isEffected = false;
                walkSpeed = prevSpd;
                curTime = effectTime;
            }
            else
            {
                curTime -= Time.fixedDeltaTime;
                walkSpeed = halfedWalkSpeed;
            }
        }
    }


}
