/*
 * After ten seconds, asks the root's VortexRotator to destroy the vortex, but only on the client
 * that owns the root PhotonView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AntiExplosiveVortex : MonoBehaviour
{
	bool me;

	void Start()
	{
		me = transform.root.GetComponent<PhotonView>().isMine;
		StartCoroutine(DestroyerTimer());
	}

	IEnumerator DestroyerTimer()
	{
		yield return new WaitForSeconds(10.0f);
		DestroyMe();
	}

	void DestroyMe()
	{
		if (me)
		{
			transform.root.GetComponent<VortexRotator>().DestroyMe();
		}
	}

}
