using UnityEngine;

public class CanvasRotator : MonoBehaviour {


	// Update is called once per frame
	void Update () {
        // Resets the world rotation every frame, so the object stays upright even when its parent
        // rotates or flips.
        transform.rotation=Quaternion.Euler(0,0,0);
    }
}
