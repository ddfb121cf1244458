/*
 * On start, pushes nearby physics bodies away from this object and upward; the same push is
 * started twice with the same values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FakeExploder : MonoBehaviour
{


    // Use this for initialization
    void Start ()
    {
        StartCoroutine(ApplyExplosiveForce(25.0f, 2f));
        StartCoroutine(ApplyExplosiveForce(25.0f, 2f));
    }

    IEnumerator ApplyExplosiveForce(float pow, float radius)
    {
        // A zero wait still defers the push until after the coroutine yields.
        yield return new WaitForSeconds(0.0f);
        Rigidbody rb;
        GravityAttractor ga;

        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider col in colliders)
        {
            rb = col.GetComponent<Rigidbody>();
            ga = col.GetComponent<GravityAttractor>();
            // Only non-kinematic bodies with a GravityAttractor that allows explosions are pushed;
            // anything else inside the sphere is left alone.
            if (rb != null && ga != null && !rb.isKinematic && ga.AffectedByExplosions)
            {
                // With pow 25 a body gets 25 along the direction away from the center plus 50
                // along its own up axis.
                rb.AddForce((rb.transform.position - this.transform.position).normalized * pow + rb.transform.up * pow * 2);
            }
        }
    }
}
