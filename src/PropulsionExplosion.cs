/*
 * At spawn, finds up to five colliders within radius on the named layer and gives each one's
 * rigidbody a single outward impulse.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public  class PropulsionExplosion : MonoBehaviour
{
    public float radius = 2f;
    public float strength = 2f;
    /// <summary>
    /// Static, so it is shared by every instance; it holds at most five hits, so any colliders
    /// beyond five in range are not pushed.
    /// </summary>
    public static Collider2D[] colliders = new Collider2D[5];
    

    // Use this for initialization
    void Start()
    {
        int count = Physics2D.OverlapCircleNonAlloc(transform.position, radius, colliders, 1<<LayerMask.NameToLayer("4 COLLISION"));
        
        if(count == 0)
        {
            return;
        }


        for(int i = 0; i < count; i ++)
        {
            if(colliders[i] == null)
            {
                continue;
            }
               
            
            // strength is the impulse size at any distance; for example, with strength 2 a body
            // one unit to the right gets (2,0,0).
            Vector3 dir = (colliders[i].transform.position - transform.position).normalized * strength;
            colliders[i].GetComponent<Rigidbody2D>().AddForce(dir,ForceMode2D.Impulse);
            
        }
        
    }
}
