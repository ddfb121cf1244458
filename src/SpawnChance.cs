/*
 * Serializable inspector pair of a 0 to 100 chance and an index.
 */
using UnityEngine;

[System.Serializable]
public class SpawnChance
{
    [Range(0, 100)] public int chance;
    public int index;
}
