/*
 * Finds the red and blue spawn holders by tag and lists their child transforms as spawn points.
 * GetSpawnHolders must run first, because the getters read the holders it stores. Each getter
 * builds a new list on every call, so callers may change the list freely.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPoints : MonoBehaviour
{
    [HideInInspector]
    public Transform TeamRedSpawns;

    [HideInInspector]
    public Transform TeamBlueSpawns;
    //common
    public void GetSpawnHolders()
    {
        TeamRedSpawns = GameObject.FindGameObjectWithTag("T_Red_Spawns").transform;

        TeamBlueSpawns = GameObject.FindGameObjectWithTag("T_Blue_Spawns").transform;
    }

    public List<Transform> GetRedSpawnPoints()
    {
        List<Transform> tempRedSpawns = new List<Transform>();

        for (int i = 0; i < TeamRedSpawns.childCount; i++)
        {
            tempRedSpawns.Add(TeamRedSpawns.GetChild(i));
        }

        return tempRedSpawns;
    }

    public List<Transform> GetBlueSpawnPoints()
    {
        List<Transform> tempBlueSpawns = new List<Transform>();

        for (int i = 0; i < TeamBlueSpawns.childCount; i++)
        {
            tempBlueSpawns.Add(TeamBlueSpawns.GetChild(i));
        }

        return tempBlueSpawns;
    }

    public List<Transform> GetAllSpawnPoints()
    {
        List<Transform> tempAllTeamsSpawns = new List<Transform>();

        // Blue points come first, then red: 2 blue and 3 red give five entries, with blue at
        // indices 0 and 1.
        for (int i = 0; i < TeamBlueSpawns.childCount; i++)
        {
            tempAllTeamsSpawns.Add(TeamBlueSpawns.GetChild(i));
        }
        for (int i = 0; i < TeamRedSpawns.childCount; i++)
        {
            tempAllTeamsSpawns.Add(TeamRedSpawns.GetChild(i));
        }

        return tempAllTeamsSpawns;
    }
}
