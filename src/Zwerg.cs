/*
 * Enemy that each physics step finds the object carrying the hp component, faces it and walks
 * straight toward it at its own HpScript walkSpeed. While a Player collider is inside its trigger,
 * it deals 30 damage every 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Zwerg : MonoBehaviour
{
    Coroutine attackRoutine;
    GameObject _hitPoint;
    HpScript _hp;

    void Start()
    {
        _hp = GetComponent<HpScript>();
    }

    void FixedUpdate()
    {
        // Searched every step, so the enemy follows the target wherever it moves.
        _hitPoint = FindObjectOfType<hp>().gameObject;

        Vector3 heading = _hitPoint.transform.position - transform.position;
        transform.LookAt(_hitPoint.transform.position);
        transform.position += heading.normalized * _hp.walkSpeed * Time.fixedDeltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Damage lands at once on entry, then again after each 3 s wait.
            attackRoutine = StartCoroutine(AttackPerSec(other, 30, 3));
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            StopCoroutine(attackRoutine);
        }
    }

    private IEnumerator AttackPerSec(Collider other, int dmg, float time)
    {
        while (true)
        {
            other.GetComponent<HpScript>()._Health -= dmg;
            yield return new WaitForSeconds(time);
        }
    }
}
