/*
 * Pooled object whose spawn and despawn hooks just switch its GameObject on and off.
 */
using PeldeLix.Module.Pooling;

public class StandardPoolObject : PoolObject {
    public override void AfterSpawn() {
        gameObject.SetActive(true);
    }

    public override void BeforeDespawn() {
        gameObject.SetActive(false);
    }
}
