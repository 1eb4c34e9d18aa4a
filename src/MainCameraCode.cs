/*
 * Keeps this object alive when later scenes, such as Chat, load.
 */
using UnityEngine;

public class MainCameraCode : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad(this);
	}
}
