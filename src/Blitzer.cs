/*
 * Moves an enemy around a loop of objects tagged "runner" and takes 5 health from a Player
 * collider once per second while it stays inside this trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blitzer : MonoBehaviour
{
    private HpScript _hp;
    private int direction,i;
    private GameObject[] runPoints;
    private Coroutine attackRoutine;
    // Start is called before the first frame update
    void Start()
    {
        _hp = GetComponent<HpScript>();
        runPoints = GameObject.FindGameObjectsWithTag("runner");
    }

    void FixedUpdate()
    {
        // Within 0.3 units of the current waypoint the index advances and wraps from 3 to 0, so
        // only the first four found are visited and at least four must exist.
        if(Vector3.Distance(transform.position, runPoints[direction].transform.position)<=0.3f){
            if(direction<3) direction++;
            else direction=0;
            
        }

        Vector3 heading = runPoints[direction].transform.position - transform.position;
        // Speed comes from the HpScript on this object, so a slow effect there also slows this
        // movement.
        transform.position += heading.normalized * Time.fixedDeltaTime * _hp.walkSpeed;

    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player"))
        {
            attackRoutine =StartCoroutine(AttackPerSec(other, 5, 1));
        }
    }
    void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Player"))
        {
            StopCoroutine(attackRoutine);
        }
    }

    /// <summary>
    /// The first hit lands at once on entry, then again after every wait of time seconds.
    /// </summary>
    private IEnumerator AttackPerSec(Collider other, int dmg, float time) {
        while(true) {
            other.GetComponent<HpScript>()._Health -= dmg;
            yield return new WaitForSeconds(time);
        }
    }
}
