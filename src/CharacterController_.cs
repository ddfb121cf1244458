using UnityEngine;
using CnControls;

public class CharacterController_ : MonoBehaviour {

	// The aim stick on the player's local x/z plane; WeaponShooter fires when it is pushed near full.
	[HideInInspector]
	public Vector3 LookDir;

	// CameraController's full speed.
	public float MaxSpeed = 4.955f;

	bool me;
	Rigidbody rb;
	Transform innerCharacter;
	Animator anim;
	CameraController cameraController;

	void Start () {
		me = GetComponent<PhotonView> ().isMine;
		rb = GetComponent<Rigidbody> ();
		innerCharacter = transform.GetChild (0);
		anim = innerCharacter.GetComponent<Animator> ();
		cameraController = FindObjectOfType<CameraController> ();
	}

	void Update () {
		if (!me) {
			return;
		}

		Vector3 moveDir = new Vector3 (CnInputManager.GetAxis ("Horizontal"), 0, CnInputManager.GetAxis ("Vertical"));
		if (moveDir.magnitude > 1f) {
			moveDir = moveDir.normalized;
		}
		LookDir = new Vector3 (CnInputManager.GetAxis ("AimHorizontal"), 0, CnInputManager.GetAxis ("AimVertical"));

		// Walks along the ground at up to MaxSpeed and keeps the fall that gravity gives.
		Vector3 fall = transform.up * Vector3.Dot (rb.velocity, transform.up);
		rb.velocity = (transform.right * moveDir.x + transform.forward * moveDir.z) * MaxSpeed + fall;

		// The character, and the weapon with it, faces the aim, or the way it walks when not aiming.
		if (LookDir.magnitude > 0.1f) {
			innerCharacter.localRotation = Quaternion.LookRotation (LookDir);
		} else if (moveDir.magnitude > 0.1f) {
			innerCharacter.localRotation = Quaternion.LookRotation (moveDir);
		}

		anim.SetFloat ("Speed_f", moveDir.magnitude);
		cameraController.SetVelocity (moveDir.magnitude * MaxSpeed);
		cameraController.SetLookDirection (LookDir);
	}
}
