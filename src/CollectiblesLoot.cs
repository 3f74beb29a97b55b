using UnityEngine;

public class CollectiblesLoot : MonoBehaviour {

    public GameObject target;
    private Rigidbody2D rb;
    private Vector2 targetDirection;
    public float magnetForce;


	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody2D>();
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        // Requires target to be set before the first physics step, because it is read without a
        // null check.
        targetDirection = target.transform.position - transform.position;
        targetDirection.Normalize();
        rb.AddForce(targetDirection * magnetForce);
    }
}
