/*
 * Persists across scenes as a single instance. It checks the build's BetaVersion against a
 * downloaded string and shows Blocker on a mismatch, and it loads hall-of-fame text with a
 * PlayerPrefs cache. ReConnector wakes every 2 seconds, starts a Photon connection if none exists,
 * sets a player name, and retries the version check until verificationComplete is set.
 */
using UnityEngine;
using System.Collections;

public class BetaChecker : MonoBehaviour {

    public string BetaVersion;
    public GameObject Blocker;

    bool verificationComplete = false;

    public void Awake() {
        Blocker.SetActive(false);
        DontDestroyOnLoad(this);
        // The count includes this instance, so more than one means an earlier copy already
        // survived a scene load, and this newer one removes its own GameObject.
        if (FindObjectsOfType(GetType()).Length > 1) {
            Destroy(gameObject);
        }
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void Start() {
        StartCoroutine(BetaStringGet());
        StartCoroutine(ReConnector());
        StartCoroutine(HallOfFamStringGet());
    }

    IEnumerator ReConnector() {
        yield return new WaitForSeconds(2f);
        if (!PhotonNetwork.connected) {
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
                PhotonNetwork.ConnectUsingSettings("0.9");
            }

            if (string.IsNullOrEmpty(PhotonNetwork.playerName)) {
                PhotonNetwork.playerName = PlayerPrefs.GetString("PlayerName", "Guest_" + Random.Range(0, 9999));
            }
        }
        if (!verificationComplete) {
            StartCoroutine(BetaStringGet());
        }
        StartCoroutine(ReConnector());
    }

    IEnumerator BetaStringGet() {
        WWW www = new WWW("https://files.example/game/beta-version.txt");
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            // The comparison is exact, so any extra character in the downloaded text, such as a
            // trailing newline, counts as incompatible.
            if (BetaVersion != www.text) {
                IncompatibleVersion();
            } else {
                verificationComplete = true;
            }
        } else {
            Debug.Log("Error : " + www.error);
        }
    }

    IEnumerator HallOfFamStringGet() {
        WWW www = new WWW("https://files.example/game/hall-of-fame.txt");
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            HallOfFame.HallOfFameText = www.text ;
            PlayerPrefs.SetString("HallOfFameString",www.text);
        } else {
            // Falls back to the last successfully downloaded list, or to a fixed message if none
            // was ever saved.
            HallOfFame.HallOfFameText = PlayerPrefs.GetString("HallOfFameString", "\nCould not load the list !" );
        }
    }

    void IncompatibleVersion() {
        Blocker.SetActive(true);
    }

}
