/*
 * Moves an enemy around a closed loop of waypoints at constant speed. It either sets the velocity
 * or adds a force, flips the sprite toward the target or along its motion, and mirrors the weapon
 * spawn point whenever the flip changes. Start caches the components that Update and Flip use, and
 * subclasses can pause movement through canMove.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D))]
public class UFOMover : MonoBehaviour
{
    public List<Transform> pathsPositions;
    public float speed = 3;
    public float minProximity = 0.1f;
    public bool alwaysFaceTarget = true;
    public bool applyForce = false;

    protected bool canMove = true;
    private Rigidbody2D rb;
    private Transform t;
    private SpriteRenderer sr;
    private EnemyShootController shootController;
    private int currentObjective = 0;

    protected void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        t = transform;
        sr = GetComponent<SpriteRenderer>();
        shootController = GetComponent<EnemyShootController>();
    }

    void Update()
    {
        // Movement is skipped when paused, when there are no waypoints, or when the current or
        // first waypoint has been destroyed.
        if (!canMove || pathsPositions.Count == 0 || pathsPositions[currentObjective] == null || pathsPositions[0] == null)
            return;
        Vector3 objective = pathsPositions[currentObjective].position;
        if (Vector2.Distance(t.position, objective) <= minProximity)
        {
            // Wraps back to the start. With three points, index 2 advances to 0.
            currentObjective = (currentObjective + 1) % pathsPositions.Count;
            // If the next waypoint is gone, this frame is skipped; the guard above then holds the
            // mover still while it stays missing.
            if (pathsPositions[currentObjective] == null)
                return;
            objective = pathsPositions[currentObjective].position;
        }
        // The vector is normalised before scaling, so speed is constant however far away the point
        // is. With applyForce it acts as an acceleration rather than a set speed.
        Vector3 moveForce = (objective - t.position).normalized * speed;
        if (applyForce)
            rb.AddForce(moveForce, ForceMode2D.Force);
        else
            rb.velocity = moveForce;
        Flip();
    }

    public void Flip()
    {
        bool oldFlipSituation = sr.flipX;
        if (alwaysFaceTarget && shootController != null && shootController.target != null)
            sr.flipX = shootController.target.transform.position.x > t.position.x;
        else
            sr.flipX = rb.velocity.x > 0;
        // The muzzle's local x is mirrored only when the flip actually changes, which keeps it on
        // the facing side. A shooter found here must have its weaponSpawnPosition assigned.
        if (oldFlipSituation != sr.flipX && shootController != null)
        {
            var pos = shootController.weaponSpawnPosition.localPosition;
            pos.x = -shootController.weaponSpawnPosition.localPosition.x;
            shootController.weaponSpawnPosition.localPosition = pos;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        for (int i = 0; i < pathsPositions.Count; i++)
        {
            // The modulo draws the closing segment from the last point back to the first. Each
            // sphere shows the arrival radius.
            Gizmos.DrawLine(pathsPositions[i].position, pathsPositions[(i + 1) % pathsPositions.Count].position);
            Gizmos.DrawWireSphere(pathsPositions[i].position, minProximity);
        }
    }

}
