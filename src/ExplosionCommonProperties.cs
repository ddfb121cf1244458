/*
 * Spawns an explosion prefab at a point with no rotation and stamps it with the ID of whoever
 * caused it, so the prefab must carry this component.
 */
using UnityEngine;

public class ExplosionCommonProperties : MonoBehaviour
{

    [HideInInspector]
    public int Exploder_ID;

    public static void CreateExplosion(GameObject ExplosionPrefab, Vector3 pos, int Exploders_ID)
    {
        GameObject explosion = Instantiate(ExplosionPrefab, pos, Quaternion.identity);
        explosion.GetComponent<ExplosionCommonProperties>().Exploder_ID = Exploders_ID;
    }
}
