/*
 * Drives three nested camera transforms from player state passed in through SetVelocity and
 * SetLookDirection. The focus lens slides toward NearestPosition as smoothed speed rises, the
 * movement lens is offset by the smoothed look direction, and the scope lens toggles between two
 * positions with a matching label.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public Vector3 NearestPosition;
    public Vector3 FarthestPosition;

    [Space]
    public Vector3 camScopeClose;
    public Vector3 camScopeFar;

    [Space]
    public Transform cameraFocusLense;
    public Transform cameraMovementLense;
    public Transform cameraScopeLense;
    public UnityEngine.UI.Text ScopeText;

    public float MaxMovementLimit = 1f;

    float PlayerCurrentVelocity;
    float PlayerMaxVelocity = 4.955f;

    Vector3 lookDir;
    Vector3 filteredLookDir;

    float velocityValue = 1f;
    float filteredVelocityVal = 1f;

    bool zoomedIn = true;

    public void SetVelocity(float vel) {
        PlayerCurrentVelocity = vel;
    }

    public void SetLookDirection(Vector3 dir) {
        // Swaps y and z, so a look direction lying in the x–z plane becomes an x–y offset of the
        // lens.
        lookDir = new Vector3(dir.x, dir.z, dir.y);
    }

    void Update() {
        // A speed of 4.955 gives 1, which puts the focus lens at NearestPosition, and at rest it
        // drifts back to FarthestPosition; Vector3.Lerp clamps, so faster speeds act as 1.
        velocityValue = PlayerCurrentVelocity / PlayerMaxVelocity;
        filteredVelocityVal = Mathf.Lerp(filteredVelocityVal, velocityValue, Time.deltaTime);

        cameraFocusLense.localPosition = Vector3.Lerp(FarthestPosition, NearestPosition, filteredVelocityVal);

        filteredLookDir = Vector3.Lerp(filteredLookDir, lookDir, Time.deltaTime * 2f);
        cameraMovementLense.localPosition = filteredLookDir * MaxMovementLimit;

        if (CnControls.CnInputManager.GetButtonDown("Scope")) { SwitchScope(); }

        if (Input.GetKeyDown(KeyCode.H)) { AudioListener.volume = 0f; }


    }

    /// <summary>
    /// zoomedIn starts true, so the first press moves to camScopeFar and shows "2x".
    /// </summary>
    public void SwitchScope() {
        if (zoomedIn) {
            cameraScopeLense.localPosition = camScopeFar;
            ScopeText.text = "2x";
        } else {
            cameraScopeLense.localPosition = camScopeClose;
            ScopeText.text = "1x";
        }
        zoomedIn = !zoomedIn;
    }


}
