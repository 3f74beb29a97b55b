/*
 * Pulls the body toward the last Magnet trigger it entered, with a small random spin, while the
 * flag is set. Entering stores the target and sets the flag; exiting clears only the flag.
 */
using UnityEngine;

public class MagnetizeCharacter : MonoBehaviour
{
    private bool                isMagnetized;
    [SerializeField]private Rigidbody2D rb;
    private GameObject target;
    public float magnetForce;
    private Vector2 targetDirection;

    // Start is called before the first frame update
    void Start()
    {
       
        
    }

    

    void FixedUpdate()
    {
        if(isMagnetized)
        {
            targetDirection = target.transform.position-transform.position;
            targetDirection.Normalize();
            rb.AddForce(targetDirection*magnetForce);
            // The int overload excludes the max, so the torque is a whole number from -3 to 2.
            rb.AddTorque(Random.Range(-3,3));
        }
    }
    

    public void OnTriggerEnter2D(Collider2D coll)
    {

        if(coll.gameObject.tag == "Magnet")
        {
            target = coll.gameObject;
            isMagnetized = true;
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if(coll.gameObject.tag == "Magnet")
        {
            // With overlapping magnets, leaving either one stops the pull even while the body is
            // still inside the other.
            isMagnetized = false;
        }
    }
}
