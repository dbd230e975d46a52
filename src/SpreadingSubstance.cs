/*
 * A ground hazard that grows from unit scale for growTime seconds and destroys itself after
 * lifeTime. While a Player or Enemies collider stays inside, it deals conf.damageOutput to it once
 * per second. damageRoutines keeps one coroutine per collider so leaving stops that collider's
 * damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpreadingSubstance : MonoBehaviour
{
    public WeaponConfig conf;
    public AudioSource fireLoop;
    public float growSpeed = 0.0001f,growTime = 3f, lifeTime=5;
    private float curTime;
    private Vector3 newScale;
    private Dictionary<Collider, Coroutine> damageRoutines = new Dictionary<Collider, Coroutine>();
    void Awake()
    {

        // Removal is scheduled lifeTime seconds after spawn, whatever the growth state.
        Destroy(this.gameObject,lifeTime);
        transform.localScale = Vector3.one;
    }

    void FixedUpdate()
    {
        
        
        if(curTime>= growTime)
        {
            curTime = growTime;
            // After growTime the scale is pinned to the last grown value.
            transform.localScale = newScale;
        }
        else
        {
            curTime+= Time.fixedDeltaTime;
            // Grows by growSpeed per physics step on each axis, e.g. 0.0001 for 3 s at 50 steps
            // per second adds 0.015.
            transform.localScale += new Vector3(growSpeed,growSpeed,growSpeed);
            newScale = transform.localScale;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player"))
        {
            damageRoutines[other] = StartCoroutine(DmgPerSec(other));
        }
        else if (other.gameObject.CompareTag("Enemies"))
        {
            damageRoutines[other] = StartCoroutine(DmgPerSec(other));
        }
    }
    void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Player"))
        {
            StopCoroutine(damageRoutines[other]);
        }
        else if (other.gameObject.CompareTag("Enemies"))
        {
            StopCoroutine(damageRoutines[other]);
        }
    }

    IEnumerator DmgPerSec(Collider other)
    {
        
        while(true) {
            // The first damage comes a full second after entry, so brief contact does nothing.
            yield return new WaitForSeconds(1f);
            // A destroyed target compares equal to null, so damage is skipped for it.
            if(other!=null)
                other.GetComponent<HpScript>()._Health -=  conf.damageOutput;
                yield return null;
        }
    }
}
