using UnityEngine;

public class Pun_ConnectionPrototype : MonoBehaviour {

	// The menu scene.
	public static string SceneNameMenu = "NewGuiTest";
}
