using UnityEngine;
public class LightningWeapon : MonoBehaviour
{
    public SpawnManager spawner;
    public WeaponConfig config;
    public LayerMask Enemies;
    private GameObject closestEnemy;
    // Start is called before the first frame update
    void Start()
    {

        // Needs at least one enemy recorded in the spawner when this starts.
        closestEnemy = spawner.enemiesAlive[0];
    }

    // Update is called once per frame
    void Update()
    {

    }








}
