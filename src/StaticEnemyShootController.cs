/*
 * Enemy shooter that always aims along its own up axis, ignoring the sprite's flip.
 */
using UnityEngine;

public class StaticEnemyShootController : EnemyShootController
{   
    public override Vector3 GetShooterDirection()
    {
        return transform.up;
    }
}
