/*
 * Every frame, also in the editor, keeps this object's up axis pointing away from the centre of
 * the object tagged "Planet".
 */
using UnityEngine;

[ExecuteInEditMode]
public class Straightner : MonoBehaviour {

    public GameObject Planet;

    void Start()
    {
        ///Temporary Planet reference
        Planet = GameObject.FindGameObjectWithTag("Planet");
    }

    void Update()
    {
        var gravityUp = (Planet.transform.position - transform.position);
        // Negating planet-minus-self gives the direction from the planet to this object.
        transform.up = -gravityUp;
    }

}
