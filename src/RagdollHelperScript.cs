/*
 * Editor helper that copies physics setup from the copyFrom hierarchy onto this one. It disables
 * itself on Awake. Once enabled, its next Update pairs each transform under this object with each
 * same-named transform under copyFrom. For each pair it adds any Rigidbody, box, sphere or capsule
 * collider, or GravityAttractor that the source has and the target lacks, then passes both
 * components to Copier.GetCopyOf. It logs the number of matched pairs and turns itself off, so one
 * enable gives one pass.
 */
using UnityEngine;

[ExecuteInEditMode ]
public class RagdollHelperScript : MonoBehaviour {

	public GameObject copyFrom;
    /// <summary>
    /// Number of name-matched pairs in the current pass; it is reset at the start of each pass.
    /// </summary>
    int count = 0;

    void Awake()
    {
        this.enabled = false;
    }
	

	void Update () {
        count = 0;
        // Both lists include the root objects and skip inactive ones. Because every pair is
        // compared, a name that appears twice under copyFrom matches twice, and the later source
        // is applied last.
        foreach (Transform t1 in this.GetComponentsInChildren<Transform>())
		{
            foreach (Transform t2 in copyFrom.GetComponentsInChildren<Transform>())
            {
                if (t1.name == t2.name)
                {
                    if (t2.GetComponent<Rigidbody>() != null)
                    {
                        // Components are added only when missing, so a second pass reuses them
                        // instead of stacking duplicates.
                        if (t1.GetComponent<Rigidbody>() == null)
                        {
                            t1.gameObject.AddComponent(typeof(Rigidbody));
                        }
                        Copier.GetCopyOf(t1.GetComponent<Rigidbody>(), t2.GetComponent<Rigidbody>());
                    }


                    if (t2.GetComponent<BoxCollider>() != null)
                    {
                        if (t1.GetComponent<BoxCollider>() == null)
                        {
                            t1.gameObject.AddComponent(typeof(BoxCollider));
                        }
                        Copier.GetCopyOf(t1.GetComponent<BoxCollider>(), t2.GetComponent<BoxCollider>());
                        // The source's enabled state is set on the target after the copy call; the
                        // colliders and GravityAttractor get this step, while Rigidbody has no
                        // enabled flag.
                        t1.GetComponent<BoxCollider>().enabled = t2.GetComponent<BoxCollider>().enabled;
                    }


                    if (t2.GetComponent<SphereCollider>() != null)
                    {
                        if (t1.GetComponent<SphereCollider>() == null)
                        {
                            t1.gameObject.AddComponent(typeof(SphereCollider));
                        }
                        Copier.GetCopyOf(t1.GetComponent<SphereCollider>(), t2.GetComponent<SphereCollider>());
                        t1.GetComponent<SphereCollider>().enabled = t2.GetComponent<SphereCollider>().enabled;
                    }


                    if (t2.GetComponent<CapsuleCollider>() != null)
                    {
                        if (t1.GetComponent<CapsuleCollider>() == null)
                        {
                            t1.gameObject.AddComponent(typeof(CapsuleCollider));
                        }
                        Copier.GetCopyOf(t1.GetComponent<CapsuleCollider>(), t2.GetComponent<CapsuleCollider>());
                        t1.GetComponent<CapsuleCollider>().enabled = t2.GetComponent<CapsuleCollider>().enabled;
                    }

                    if (t2.GetComponent<GravityAttractor>() != null)
                    {
                        if (t1.GetComponent<GravityAttractor>() == null)
                        {
                            t1.gameObject.AddComponent(typeof(GravityAttractor));
                        }
                        Copier.GetCopyOf(t1.GetComponent<GravityAttractor>(), t2.GetComponent<GravityAttractor>());
                        t1.GetComponent<GravityAttractor>().enabled = t2.GetComponent<GravityAttractor>().enabled;
                    }

                    count++;
                }
            }
            
		}
        Debug.Log(count);
        Debug.Log("CopyingDone !");
        // Disabling itself ends the pass, so the copy does not repeat every frame.
        this.enabled=false;
    }
}
