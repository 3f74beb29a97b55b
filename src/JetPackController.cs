/*
 * Moves a body with alternating up and down impulses on a fixed period and, while dash is set,
 * turns off its gravity and pushes it toward target every physics step. ZigZag starts in Start and
 * runs for the object's life. dash is public and is only read here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;


public class JetPackController : MonoBehaviour
{
    private Vector2 initPosition;

    public float                        propulsion;
    public float                        latPropulsion;
    public float                        maxSpeed;
    public float                        amplitude;
    public float                        dashPropulsion;
    private Vector2                     direction;
    public Vector2                      move;
    public GameObject                   target;
    public bool                         dash;
    private Rigidbody2D                 rb;

    

    // Start is called before the first frame update
    void Start()
    {
        initPosition = transform.position; 
        rb = GetComponent<Rigidbody2D>();
        // switch between up & down propulsion 
        StartCoroutine(ZigZag());
    }

    void FixedUpdate()
    {
        if(!dash)
        {
        }
        if(dash)
        {
            
            // Gravity is zeroed on each dashing step and is not restored by this class.
            rb.gravityScale = 0;
            direction = target.transform.position-transform.position;
            // Because the direction is normalized, the push is dashPropulsion at any distance.
            rb.AddForce(direction.normalized*dashPropulsion);
        }


      

    }
    // Update is called once per frame
    void Update()
    {
     
        
        
        
    }




    IEnumerator ZigZag()
    {
        while(true)
        {
            // amplitude is a wait in seconds, not a distance: with 0.5 the up impulse comes at 0.5
            // s and the down one at 1 s. The two impulses are equal, so each cycle's net velocity
            // change is zero.
            yield return new WaitForSeconds(amplitude);
            rb.AddForce(Vector2.up*propulsion, ForceMode2D.Impulse);
           
            yield return new WaitForSeconds(amplitude);
            rb.AddForce(Vector2.down*propulsion, ForceMode2D.Impulse);
            

        }
        
    }

   
}
