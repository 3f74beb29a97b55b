/*
 * Mover that chases the current copter. Its path is replaced by that copter's transform shortly
 * after Start. With moveOnSeen, it stays still until it first becomes visible outside a cinematic.
 */
using UnityEngine;
using PeldeLix.Module.Invoke;

[RequireComponent(typeof(Rigidbody2D))]
public class JetPackMover : UFOMover
{
    public bool moveOnSeen = true;

    private void Start()
    {
        canMove = !moveOnSeen;
        pathsPositions = new System.Collections.Generic.List<Transform>();
        // The base Start caches the body, sprite and shooter that Update and Flip rely on.
        base.Start();
        Sequence.Create().AddDelay(0.1f).AddMethod(() =>
        {
            pathsPositions.Add(GameManager.Instance.levelManager.currentLevel.currentCopter.transform);
        }).Run();
    }

    void OnBecameVisible()
    {
        if(canMove) return;

        var cin = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics>();
        if (cin != null && cin.IsPlaying) return;
        canMove = true;
    }
} 
