/*
 * Jitters the light's position within 0.2 units of where it started, at random gaps of 0.002 to
 * 0.098 seconds, since Random.Range(1, 50) gives 1 to 49.
 */
using UnityEngine;
using System.Collections;

public class FlameLightFlicker : MonoBehaviour {

    Vector3 startpos;
    float startIntensity;
    Light light_;

	void Start () {
        startpos = transform.position;
        light_ = GetComponent<Light>();
        startIntensity = light_.intensity;
        StartCoroutine(Flicker());
	}

    IEnumerator Flicker() {
        yield return new WaitForSeconds(Random.Range(1, 50) * 0.002f);
        transform.position = startpos + (Random.insideUnitSphere*0.2f);
        StartCoroutine(Flicker());
    }
}
