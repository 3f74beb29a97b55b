using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class MotherShipController : MonoBehaviour
{
    public GameObject spawnedAliens;
    public GameObject spawnerposition;
    private Vector2 initPosition;
    public Vector2 velocity;
    private Rigidbody2D rb;


    // Spawner Parameters

    public float frequenceSpawner;
    public float amplitude;
    public float propulsion;


    
    // Start is called before the first frame update
    void Start()
    {
        rb =  GetComponent<Rigidbody2D>();
        initPosition = transform.position;
        StartCoroutine(SpawnAliens());
    }

    // Update is called once per frame
    void Update()
    {
        
        // UP
        if(transform.position.y >  initPosition.y+amplitude && velocity.y > 0)
        {
           // Reverses once past amplitude above or below the start height. For example, start y 0
           // and amplitude 2 bounce it near -2 and 2.
           velocity = velocity*-1;
        }
        // DOWN
        if(transform.position.y <  initPosition.y-amplitude && velocity.y < 0)
        {
            velocity = velocity*-1;
        }
    }

    void FixedUpdate()
    {
        // Scaling by fixedDeltaTime makes velocity units per second.
        rb.MovePosition(rb.position + velocity* Time.fixedDeltaTime);
    }


    IEnumerator SpawnAliens()
    {
        while(true)
        {
            // The first alien appears after frequenceSpawner seconds. The loop runs until the
            // GameObject is destroyed or deactivated.
            yield return new WaitForSeconds(frequenceSpawner);
            GameObject Alien = Instantiate(spawnedAliens, spawnerposition.transform.position, Quaternion.identity);
            Rigidbody2D rbAlien =  Alien.GetComponent<Rigidbody2D>();
            // The int overload excludes the max, so the x factor is -2 or -1 and the y factor 0 or 1.
            rbAlien.AddForce(new Vector2(Random.Range(-2, 0),Random.Range(0, 2))*propulsion, ForceMode2D.Impulse);
        }
    }
}
