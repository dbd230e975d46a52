/*
 * Runs the enemy waves. After a 5 s countdown it spawns the first wave. Each frame it recounts
 * objects tagged Enemies and updates the wave, enemy and lives texts. When none remain, or Space
 * is pressed, it shows the wave-clear text for 2 s and then spawns a larger wave. Each enemy in a
 * wave is a random one of four prefabs placed at a random one of four spawn points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class SpawnManager : MonoBehaviour
{
    public AudioSource ace;
    public TMP_Text lives;
    public TMP_Text waveCounter;
    public float waveNmb = 1;
    public float timer = 5;
    bool firstWave = true;
    public TMP_Text WaveClear;
    public TMP_Text enemyCounter;
    float lastEnemyCount;
    public GameObject[] enemiesAlive;
    GameObject finalEnemy;
    Transform finalSpawn;

    public GameObject Enemy1, Enemy2, Enemy3, Enemy4;

    public Transform Spawnpoint1, Spawnpoint2, Spawnpoint3, Spawnpoint4;

    public float enemyCount;
    Coroutine waveClearRoutine;
    GameObject _player;
    // Start is called before the first frame update
    void Start()
    {
        _player = FindObjectOfType<FPSPlayerController>().gameObject;
        WaveClear.gameObject.SetActive(false);
    }

    void Update()
    {
        // Recounted every frame; other scripts read enemiesAlive.
        enemiesAlive= GameObject.FindGameObjectsWithTag("Enemies");
        waveCounter.text = waveNmb.ToString();
        enemyCounter.text = enemiesAlive.Length.ToString();


        // Space forces the next wave. The routine handle keeps a single delayed wave queued while
        // the condition stays true over many frames.
        if(!firstWave && (enemiesAlive.Length == 0 || Input.GetKeyDown(KeyCode.Space)))
        {
            print("2");
            if(ace!=null) ace.Play();
            WaveClear.gameObject.SetActive(true);
            if(waveClearRoutine == null)
            waveClearRoutine = StartCoroutine(RemoveText());
        }


        // The timer counts down only before the first wave; afterwards it stays at 5, so this path
        // spawns once.
        if(firstWave == true)
        {
            timer -= Time.deltaTime;
        }


        if(timer <= 0)
        {
            firstWave = false;
            SpawnWave();
            timer = 5f;
        }

    }

    void FixedUpdate()
    {
        lives.text = "Lives: " + _player.GetComponent<HpScript>().currentHealth.ToString();
    }

    public void SpawnWave()
    {

        firstWave = false;
        lastEnemyCount = enemyCount;

        // enemyCount is a float, so fractions round up: 2, 3, then 4.5 spawns 5, then 6.75 spawns
        // 7.
        for (int a = 0; a < enemyCount; a++)
        {
            // Integer Random.Range excludes the upper bound, giving 1 to 4, one per case.
            int i = Random.Range(1, 5);

            switch (i)
            {
                case 1:
                    finalSpawn = Spawnpoint1;
                    break;

                case 2:
                    finalSpawn = Spawnpoint2;
                    break;

                case 3:
                    finalSpawn = Spawnpoint3;
                    break;

                case 4:
                    finalSpawn = Spawnpoint4;
                    break;
            }

            int j = Random.Range(1, 5);

            switch (j)
            {
                case 1:
                    finalEnemy = Enemy1;
                    break;

                case 2:
                    finalEnemy = Enemy2;
                    break;

                case 3:
                    finalEnemy = Enemy3;
                    break;

                case 4:
                    finalEnemy = Enemy4;
                    break;
            }

            // Each enemy is parented to its spawn point.
            Instantiate(finalEnemy, finalSpawn);
        }

    }

   IEnumerator RemoveText() {

        yield return new WaitForSeconds(2f);
        WaveClear.gameObject.SetActive(false);
        // The next wave spawns before the handle is cleared, so the next frame's count already
        // sees the new enemies.
        NewWave();
        waveClearRoutine = null;
    }

    public void NewWave()
	{
        waveNmb = waveNmb + 1;
        enemyCount = lastEnemyCount * 1.5f;
        SpawnWave();
    }
}
