/*
 * Runs zombie waves by announcing the current wave and having StartWave pick drop ship spawn
 * transforms from the red and blue lists filled in Start. A coroutine then creates the ships one
 * by one after short random delays. The ship count and the zombies per ship come from two lookup
 * tables keyed by wave number. waveStarted and previousWave together stop a wave from starting
 * twice. RestartWaves clears all zombies and, after a delay, resets that state to wave 1 and
 * starts it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieWaveManager : MonoBehaviour
{

    SpawnPoints spawnPoinstManager;

    public List<Transform> redSpawns;
    public List<Transform> blueSpawns;

    public GameObject ZombieDropship_Prefab;

    public int wave = 1;


    public int previousWave;
    public bool waveStarted;

    public bool playerDead;
    BlinkNotification blinkNotification;

    public List<ZombieProperties> zombieProperties;


    void Start()
    {
        ZombieCommonScript.RefreshStart();
        spawnPoinstManager = GetComponent<SpawnPoints>();
        redSpawns = spawnPoinstManager.GetRedSpawnPoints();
        blueSpawns = spawnPoinstManager.GetBlueSpawnPoints();
        blinkNotification = FindObjectOfType<BlinkNotification>();
    }


    public void StartNextWave()
    {
        // previousWave is set to wave at the end, so a second call for the same wave does nothing
        // until waveRestarter sets previousWave to 0.
        if (!waveStarted && previousWave != wave)
        {
            ZombieCommonScript.onScreenMessageManager.PublicPushMsg("Wave Multiplier x" + wave.ToString(), Color.yellow, "0");
            blinkNotification.SetNotification("Wave " + wave);
            blinkNotification.Blink(true, 5f);
            waveStarted = true;
            StartWave(wave);
         
            previousWave = wave;
        }

    }

    public void StartWave(int WaveNumber)
    {
        // An even ship count is split equally between the sides, and an odd one gives red the
        // extra. For example, wave 3 has 3 ships: (3+1)/2 = 2 red and 3/2 = 1 blue. Spawns may
        // repeat, and each list must be non-empty.
        List<Transform> spwans = new List<Transform>();

        //if even number
        if (GetNoOfDropShips(WaveNumber) % 2 == 0)
        {
            //half ships
            for (int i = 0; i < (GetNoOfDropShips(WaveNumber) / 2); i++)
            {
                spwans.Add(redSpawns[Random.Range(0, redSpawns.Count)]);
                spwans.Add(blueSpawns[Random.Range(0, blueSpawns.Count)]);
            }
        }
        else
        {
            //red ships
            for (int i = 0; i < (GetNoOfDropShips(WaveNumber) + 1) / 2; i++)
            {
                spwans.Add(redSpawns[Random.Range(0, redSpawns.Count)]);
            }

            //blue ships
            for (int i = 0; i < (GetNoOfDropShips(WaveNumber) / 2); i++)
            {
                spwans.Add(blueSpawns[Random.Range(0, blueSpawns.Count)]);
            }

        }





        StartCoroutine(createSpaceships(WaveNumber, spwans));
    }

    IEnumerator createSpaceships(int waveNumber, List<Transform> spawns)
    {
        foreach (Transform t in spawns)
        {
            // Random.Range with ints excludes the upper bound, so the pause before each ship,
            // including the first, is 0.1 to 1.9 seconds.
            yield return new WaitForSeconds(Random.Range(1, 20) / 10f);
            ZombieDropShip.CreateZombieShip(ZombieDropship_Prefab, t.position, t.rotation, GetNoOfZombiesPerDropShips(waveNumber));

        }
    }

    public void RestartWaves()
    {
        StartCoroutine(waveRestarter());
        // playerDead is set at once, while the reset itself happens about 7 seconds later.
        playerDead = true;
    }

    IEnumerator waveRestarter()
    {
        yield return new WaitForSeconds(3f);
        ZombieCommonScript.KillAllZombies();
        wave = 1;

        yield return new WaitForSeconds(4f);
        waveStarted = false;
        // This reset lets the previousWave != wave check in StartNextWave pass for wave 1.
        previousWave = 0;
        wave = 1;
        playerDead = false;
        StartNextWave();
    }


    int GetNoOfDropShips(int WaveNo)
    {
        //max 5 ships are spawned
        switch (WaveNo)
        {
            case 1:
                return 2;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 3;
            case 5:
                return 4;
            case 6:
                return 4;
            case 7:
                return 5;
            case 8:
                return 5;
            default:
                // Wave numbers below 1 also reach this default.
                return 5;
        }
    }



    /// <summary>
    /// Waves from 9 on give 4 per ship, so with 5 ships a wave lands 20 troops.
    /// </summary>
    int GetNoOfZombiesPerDropShips(int WaveNo)
    {
        switch (WaveNo)
        {
            case 1:
                return 3;
            case 2:
                return 4;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 3;
            case 6:
                return 4;
            case 7:
                return 3;
            case 8:
                return 4;
            default:
                return 4;
        }
    }


    public ZombieProperties GetARandomZombie()
    {
        // Throws if zombieProperties is empty, because Random.Range(0, 0) returns 0.
        return zombieProperties[Random.Range(0, zombieProperties.Count)];
    }



}
