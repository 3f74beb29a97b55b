/*
 * Spawn point that creates an enemy and an effect, then after half a second grows the enemy from
 * zero scale with an elastic ease. When growth ends, it turns the enemy's shooting back on aimed
 * at the player and gives any UFOMover a random subset of this spot's positions as its path. The
 * type mask tells the spawner which enemies may appear here, and gizmos draw the spot and its
 * position loop.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Easings;
using PeldeLix.Module.Invoke;

public class ArenaSpawnSpot : MonoBehaviour {
    [EnumFlag]
    public ArenaEnemiesType types;

    void Awake() {
        if(types == (ArenaEnemiesType)0) {
            types = (ArenaEnemiesType)(3583);
        }
    }

    public List<Transform> positions;
    public void Spawn(GameObject prefab,GameObject spawnFX) {
        var fx = Instantiate(spawnFX, transform.position, Quaternion.identity);
        var go = Instantiate(prefab, transform.position, Quaternion.identity);
        go.SetScale(0);

        var shoot = go.GetComponent<EnemyShootController>();
        // Shooting stays off while the enemy scales in and is turned back on in the completion
        // callback.
        if (shoot != null) shoot.enabled = false;

        Sequence.Create()
        .AddDelay(0.5f)
        .AddMethod(() => {
            Destroy(fx, 0.5f);
            Extensions.CountTo(0f, 1f, 0.5f, 
            (val) => {
                go.SetScale(val);
            },()=> { 
                if (shoot != null) {
                    shoot.enabled = true;
                    var player = FindObjectOfType<CopterController>();
                    if(player!=null)shoot.target = player.transform;
                } 

                UFOMover mover = go.GetComponent<UFOMover>();
                if (mover != null && positions.Count>0)
                {
                    // The list is copied so that shuffling and trimming leave the spot's own
                    // positions untouched.
                    var path = new List<Transform>(positions);
                    path.Shuffle();
                    // The integer Range excludes its upper bound, so 5 positions give a path of 2
                    // to 4 shuffled points.
                    var maxSegments = UnityEngine.Random.Range(2, positions.Count);
                    while (path.Count > maxSegments)
                    {
                        path.RemoveAt(0);
                    }
                    mover.pathsPositions = path;
                }
                

            },EasingFunctions.ElasticEaseOut);
        }).Run();
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.magenta;
        // Draws the positions as a closed loop, and the modulo joins the last point back to the
        // first.
        for(int i = 0; i < positions.Count; i++) {
            Gizmos.DrawLine(positions[i].position, positions[(i + 1) % positions.Count].position);
            Gizmos.DrawWireSphere(positions[i].position, 5);
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, 3);
    }
}
