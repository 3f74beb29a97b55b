/*
 * Pooled shooting effect that is activated on spawn and deactivated before it goes back to the
 * pool.
 */
using UnityEngine;
using PeldeLix.Module.Pooling;

public class ShootFXPoolObject : PoolObject {

    public override void AfterSpawn() {
        gameObject.SetActive(true);
    }

    public override void BeforeDespawn() {
        gameObject.SetActive(false);
    }

}
