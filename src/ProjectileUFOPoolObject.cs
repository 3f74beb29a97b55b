/*
 * Pooled UFO projectile that activates when spawned; on return it deactivates and strips any
 * WeaponLifeTime component attached to it.
 */
using UnityEngine;
using PeldeLix.Module.Pooling;

public class ProjectileUFOPoolObject : PoolObject {

    public override void AfterSpawn() {
        gameObject.SetActive(true);
    }

    public override void BeforeDespawn() {
        gameObject.SetActive(false);

        WeaponLifeTime lifeTime = GetComponent<WeaponLifeTime>();
        if (lifeTime != null) {
            Destroy(lifeTime);
        }
    }

}
