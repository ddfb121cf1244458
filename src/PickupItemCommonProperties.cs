/*
 * Spawns a networked pickup, shows one of its child models, and removes it later. CreateItem packs
 * an index, a velocity and an angular velocity into the instantiation data. OnEnable on each
 * client reads them back, applies the motion to the Rigidbody and leaves only the child at that
 * index active. The owning client starts a 20-second timer; a buffered RPC then moves the item to
 * the origin on each client, and three seconds later the owner destroys it over the network.
 */
using UnityEngine;
using System.Collections;

public class PickupItemCommonProperties : Photon.MonoBehaviour {

    public int ItemIndex;
    Rigidbody rb;

    void OnEnable()
    {
        rb = GetComponent<Rigidbody>();

        object[] instantiationData = photonView.instantiationData;

        // Only the first three slots are read, so the two trailing nulls from CreateItem still
        // pass. If the data is missing or has other types, ItemIndex keeps its serialized value
        // and the Rigidbody keeps its current motion.
        if (instantiationData != null && instantiationData.Length > 2 && instantiationData[0] is int && instantiationData[1] is Vector3 && instantiationData[2] is Vector3)
        {
            ItemIndex = (int)instantiationData[0];

            rb.velocity = (Vector3)instantiationData[1];
            rb.angularVelocity = (Vector3)instantiationData[2];
        }

        SetDefaultsByIndex(ItemIndex);

        // The timer runs only on the owner, so the expiry RPC is sent once.
        if (photonView.isMine)
        {
            StartCoroutine(ItemTimer());
        }
    }

    void SetDefaultsByIndex(int idx)
    {
        //deactivate all childs
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        //activate the specific child who owns this pickup item component
        if (idx >= 0 && idx < transform.childCount)
        {
            // An index outside the child range leaves every child hidden.
            transform.GetChild(idx).gameObject.SetActive(true);
        }
    }

    //calls from local
    public static void CreateItem(GameObject ItemPrefab, Vector3 position, Quaternion rotation, int ItemIndex, Vector3 velocity,Vector3 angularvelocity)
    {

        object[] instantiationData = new object[5] { ItemIndex, velocity, angularvelocity, null, null };

        PhotonNetwork.Instantiate(
            ItemPrefab.name,
            position,
            rotation,
            0,
            instantiationData);
    }

    public void DestroyPickupItem()
    {
        photonView.RPC("DestroyPitm", PhotonTargets.AllBufferedViaServer);
    }


    [PunRPC]
    void DestroyPitm()
    {
        // Every client receives this call, but only the owner's copy calls PhotonNetwork.Destroy,
        // which removes the object for everyone.
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    IEnumerator ItemTimer()
    {
        yield return new WaitForSeconds(20);

        photonView.RPC("LateDestroyItm", PhotonTargets.AllBufferedViaServer);
                
    }

    [PunRPC]
    void LateDestroyItm()
    {
        StartCoroutine(LateDestroyCorot());
    }

    IEnumerator LateDestroyCorot()
    {
        if (gameObject != null)
        {
            // The item is moved to the world origin on each client, so it leaves its spot during
            // the three seconds before the owner destroys it.
            transform.position = Vector3.zero;

            yield return new WaitForSeconds(3);
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
        {
            yield return new WaitForSeconds(3);
        }
    }


}
