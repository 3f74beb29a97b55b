/*
 * Camera look-ahead point. On Awake it plays the camera cinematics for unfinished levels or else
 * snaps the camera here, then registers as a camera target. Each physics step it moves ahead of
 * the body by velocity times maxDistance.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class CopterCameraTarget : MonoBehaviour {
    
    public Rigidbody2D rb;
    public float maxDistance = 3;

    void Awake() {
        var cin = Camera.main.GetComponent<ProCamera2DCinematics>();

        if(cin != null && !GameManager.Instance.levelManager.currentLevel.level.finished) {
            cin.Play();
        }
        else {
            ProCamera2D.Instance.MoveCameraInstantlyToPosition(transform.position);
        }

        ProCamera2D.Instance.AddCameraTarget(transform);
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        var newPos = rb.velocity * maxDistance;
        // Negates x when the body's scale is flipped horizontally.
        if (rb.transform.localScale.x < 0) {
            newPos.x = -newPos.x;
        }
        transform.localPosition = newPos;
    }
}
