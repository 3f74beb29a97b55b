/*
 * Describes one weapon as an asset and turns a Fire call into spawned, configured missiles. Fire
 * goes through subFire, which gates on a per-shooter cooldown and can chain further burst volleys
 * through delayed Sequences. It then either fans out several bullets (Shotgun, Range) or spawns
 * one missile and attaches the movement component chosen by behaviour. Every missile comes from
 * subSpawnMissile, which takes it from the pool, strips components left from earlier use, and adds
 * lifetime, damage and shrapnel settings. getDirection turns the shooter's facing into an aim
 * vector per direction mode, and vector3ToAngle and angleToVector3 convert between aim vectors and
 * z rotations.
 */
using System.Collections;
using System.Collections.Generic;
using PeldeLix.Tools.Unity;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Pooling;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[CreateAssetMenu(menuName = "FireType", order = 1)]
public class FireType : ScriptableObject {
    public float         damage            = 10;
    public MissileController weaponPrefab;
    public float         cooldown;
    public bool          destroyAfterDelay;
    public float         lifeTime      = 3;
    public float         minLifeTime   = 1;
    public float         maxLifeTime   = 3;
    public bool          randomLifeTime;
    public bool          destroyOutOfSight = true;
    public bool          applyShooterVelocity;
    public float         shooterVelocityMultiplier = 0.5f;
    public FireBehaviour behaviour;
    public float         velocity = 1;
    public float         startVelocity;
    public float         maxVelocity = 5;
    public float         acceleration = 5;
    public Direction     direction;
    public bool          BurstMode;
    /// <summary>
    /// Total volleys per trigger pull, counting the first.
    /// </summary>
    public int           nbOfBurst = 3;
    public float         burstCooldown = 0.25f;
    public float         fixedAngle    = 45;
    /// <summary>
    /// Half-width in degrees of the spread used by Shotgun, Range and Direction.Random.
    /// </summary>
    public int           angleOpening  = 30;
    public int           nbOfBulletsForShotgun = 5;
    public bool          randomNbOfBulletsForShotgun;
    public int           minNbOfBulletsForShotgun = 3;
    public int           maxNbOfBulletsForShotgun = 10;
    public int           stingerImpulseAngle;
    public float         stingerMoveDelay = 0;
    public float         rotationSpeed = 180;
    public bool          rotateTowardsDirection = true;
    public float         rotateTowardsDirectionOffset;
    public ExplosionType explosion;
    public GameObject    explosionPrefab;
    public FireType      shrapnelFireType;
    public PoolObject    shootFx;
    public bool          destroyFXAfterDelay;
    public float         FXLifeTime;

    /// <summary>
    /// Time of each shooter's last shot, keyed by GameObject instance ID. It lives on the asset, so
    /// every shooter using this FireType shares the dictionary but keeps its own entry.
    /// </summary>
    private Dictionary<int, float> lastShootTime = new Dictionary<int, float>();

    public void Fire(GameObject shooterObject, IShooter iShooter) {
        subFire(shooterObject, iShooter);
    }
    
    public void Fire(GameObject shooterObject, IShooter iShooter, Transform target) {
        subFire(shooterObject, iShooter, 0, target);
    }
    
    /// <summary>
    /// burstCount 0 marks a trigger pull. Only that call checks the cooldown and starts the
    /// cooldown display; follow-up burst volleys fire unconditionally.
    /// </summary>
    void subFire(GameObject shooterObject, IShooter iShooter, int burstCount = 0, Transform target = null) {
        if (burstCount == 0 && !IsReady(shooterObject)) {
            return;
        }

        Image cooldownIllustration = iShooter.GetCoolDownFeedbackImg();
        if (burstCount == 0 && cooldownIllustration != null) {
			// that is painfully hacky :( 
			MainThreadExecutor.initUnityThread();
			// A coroutine needs a MonoBehaviour host, which a ScriptableObject is not, so it runs
			// on the executor's instance.
			MainThreadExecutor.instance.StartCoroutine(updateCooldownFeedback(shooterObject, cooldownIllustration));
        }

        var playerDirection = iShooter.GetShooterDirection();
        // This is recorded on every volley, so in burst mode the cooldown counts from the last
        // volley, not the first.
        lastShootTime[shooterObject.GetInstanceID()] = Time.time;

        // Each volley schedules the next before firing itself: nbOfBurst 3 gives volleys at counts
        // 0, 1 and 2, spaced burstCooldown apart.
        if (BurstMode && burstCount < nbOfBurst - 1) {
            Sequence.Create()
                .AddDelay(burstCooldown)
                    .AddMethod(() => {
                        subFire(shooterObject, iShooter, burstCount + 1, target);
                    })
                .Run();
        }

        if (behaviour == FireBehaviour.Shotgun || behaviour == FireBehaviour.Range) {
            var nbBullets = randomNbOfBulletsForShotgun
                                ? Random.Range(minNbOfBulletsForShotgun, maxNbOfBulletsForShotgun + 1)
                                : nbOfBulletsForShotgun;
            // The aim angle is truncated to whole degrees before the spread is applied.
            var baseAngle = (int) (vector3ToAngle(getDirection(playerDirection, shooterObject, iShooter, target)));
            for (var i = 0; i < nbBullets; i++) {
                var angle = 0f;
                if (behaviour == FireBehaviour.Shotgun) {
                    // Int Random.Range excludes its max, so the +1 makes both edges reachable: aim
                    // 90 with opening 30 picks from 60 to 120 inclusive.
                    angle = Random.Range(baseAngle - angleOpening, baseAngle + angleOpening + 1);
                }
                else {
                    var completeOpening = 2 * angleOpening;
                    // Range spreads bullets evenly: 5 bullets with opening 30 land at -30, -15, 0,
                    // 15 and 30 degrees from the aim; a single bullet goes along the aim.
                    var percentage      = nbBullets > 1 ? i / (float) (nbBullets - 1) : 0.5f;
                    angle = baseAngle - angleOpening + percentage * completeOpening;
                }

                // Range angles are truncated toward zero here, e.g. 97.5 becomes 97.
                shootShotGunBullet((int) angle, shooterObject, iShooter, target);
            }

            applyFX(playerDirection, shooterObject, iShooter, target);
            return;
        }

        // Every other behaviour fires a single missile, rotated toward the aim before its movement
        // component is attached.
        var missile = spawnMissile(playerDirection, shooterObject, iShooter, target);

        switch (behaviour) {
            case FireBehaviour.Straight:
                shootStraight(missile, playerDirection, shooterObject, iShooter, target);
                break;
            case FireBehaviour.Rocket:
                shootRocket(missile, playerDirection, shooterObject, iShooter, target);
                break;
            case FireBehaviour.Grenade:
                shootGrenade(missile, playerDirection, shooterObject, iShooter, target);
                break;
            case FireBehaviour.Bomb:
                dropBomb(missile);
                break;
            case FireBehaviour.Stinger:
                shootStinger(missile, playerDirection, shooterObject, iShooter, target);
                break;
            case FireBehaviour.Homing:
                ShootHoming(missile, playerDirection, shooterObject, iShooter, target);
                break;
            default:
                break;
        }

        applyFX(playerDirection, shooterObject, iShooter, target);
    }

    private void applyFX(Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        if (shootFx != null) {
            var fx = PoolingManager.Instance.Spawn(shootFx, iShooter.GetMissileStartingPosition());
            if (destroyFXAfterDelay) {
                var fxTimer = fx.gameObject.AddComponent<WeaponLifeTime>();
                fxTimer.lifeTime = FXLifeTime;
            }

            // The direction is computed again here, so with Direction.Random the effect draws its
            // own angle, independent of the bullets.
            fx.transform.rotation = Quaternion.Euler(0, 0, vector3ToAngle(getDirection(playerDirection, shooterObject, iShooter, target)));
        }
    }

    /// <summary>
    /// Refreshes the fill once per frame with the cooldown fraction until it reaches 1, then pins
    /// it full.
    /// </summary>
    IEnumerator updateCooldownFeedback(GameObject shooterObject, Image cooldownImg) {
        if (cooldownImg != null) {
            var percentage = GetCooldown(shooterObject);

            do {
                cooldownImg.fillAmount = percentage;
                yield return null;
                percentage             = GetCooldown(shooterObject);
            } while (percentage < 1);

            cooldownImg.fillAmount = 1;
        }
    }

    public bool IsReady(GameObject shooterObject) {
        return GetCooldown(shooterObject) >= 1;
    }
    
    /// <summary>
    /// Returns the fraction of the cooldown elapsed for this shooter, from 0 just after a shot to 1
    /// when ready. For example, with cooldown 0.5 s and a shot at 10.0, Time.time 10.2 gives 0.4,
    /// and from 10.5 on it gives 1.
    /// </summary>
    public float GetCooldown(GameObject shooterObject) {
        if (!lastShootTime.ContainsKey(shooterObject.GetInstanceID())) {
            // An unknown shooter gets the -1 sentinel, meaning never fired, so it is ready at
            // once.
            lastShootTime[shooterObject.GetInstanceID()] = -1;
        }

        // well wtf happened there
        if (lastShootTime[shooterObject.GetInstanceID()] > Time.time) {
            // A stored time later than the current time is treated the same as never fired.
            lastShootTime[shooterObject.GetInstanceID()] = -1;
        }

        // A cooldown of zero or less makes the weapon always ready.
        if (lastShootTime[shooterObject.GetInstanceID()] == -1 || cooldown <= 0) {
            return 1;
        }

        var currFill = Time.time - lastShootTime[shooterObject.GetInstanceID()];

        if (currFill >= cooldown) {
            return 1;
        }

        return currFill / cooldown;
    }

    void shootShotGunBullet(int angle, GameObject shooterObject, IShooter iShooter, Transform target) {
        var missile = spawnMissile(angle, shooterObject, iShooter, target);
        var wm = missile.gameObject.AddComponent<WeaponMover>();
        wm.speed = velocity;
        // The path comes from the same angle as the missile's rotation, so its transform.up points
        // along its flight.
        wm.dir = angleToVector3(angle);
    }

    void shootStraight(MissileController missile, Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        var wm = missile.gameObject.AddComponent<WeaponMover>();
        wm.speed = velocity;
        wm.dir   = getDirection(playerDirection, shooterObject, iShooter, target);
    }

    void shootRocket(MissileController missile, Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        var wa = missile.gameObject.AddComponent<WeaponAcceleration>();
        wa.startSpeed   = startVelocity;
        wa.maxSpeed     = maxVelocity;
        wa.acceleration = acceleration;
        wa.dir          = getDirection(playerDirection, shooterObject, iShooter, target);
    }

    void shootGrenade(MissileController missile, Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        var wi = missile.gameObject.AddComponent<WeaponImpulse>();
        wi.dir   = getDirection(playerDirection, shooterObject, iShooter, target);
        wi.force = velocity;
        var rb = missile.GetComponent<Rigidbody2D>();
        // Grenades need gravity to arc, so a prefab with zero gravityScale gets 1.
        if (rb.gravityScale == 0) {
            rb.gravityScale = 1;
        }

        // Either the sprite follows its flight path through WeaponOrientation, or it tumbles from
        // a random spin impulse.
        if (rotateTowardsDirection) {
            var wo = missile.gameObject.AddComponent<WeaponOrientation>();
            wo.shouldRotate = true;
            wo.offset = rotateTowardsDirectionOffset;
        }
        else {
            rb.AddTorque(Random.Range(-5f, 5f), ForceMode2D.Impulse);
        }
    }

    void dropBomb(MissileController missile) {
        var rb = missile.GetComponent<Rigidbody2D>();
        // The bomb gets a straight downward impulse of size velocity, and gravity, if any, does
        // the rest.
        rb.AddForce(Vector2.down * velocity, ForceMode2D.Impulse);
    }

    void shootStinger(MissileController missile, Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        var wi = missile.gameObject.AddComponent<WeaponImpulse>();
        // First comes a kick at stingerImpulseAngle, mirrored to the side the shooter faces, under
        // gravity. After stingerMoveDelay, WeaponAcceleration halves the velocity, turns gravity
        // off and accelerates along the aim.
        wi.dir   = getVectorFromAngle(playerDirection.x > 0, stingerImpulseAngle);
        wi.force = velocity;

        var wa = missile.gameObject.AddComponent<WeaponAcceleration>();
        wa.dir           = getDirection(playerDirection, shooterObject, iShooter, target);
        wa.maxSpeed      = maxVelocity;
        wa.startSpeed    = startVelocity;
        wa.acceleration  = acceleration;
        wa.useGravity    = false;
        wa.delayToStart  = stingerMoveDelay;

        var rb = missile.GetComponent<Rigidbody2D>();
        if (rb.gravityScale == 0) {
            rb.gravityScale = 1;
        }
    }

    /// <summary>
    /// WeaponHoming thrusts along the missile's transform.up, which spawnMissile has already turned
    /// toward the aim, and steers toward target when one is given.
    /// </summary>
    void ShootHoming(MissileController missile, Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        var wh = missile.gameObject.AddComponent<WeaponHoming>();
        wh.acceleration  = acceleration;
        wh.maxSpeed      = maxVelocity;
        wh.startSpeed    = startVelocity;
        wh.dir           = getDirection(playerDirection, shooterObject, iShooter, target);
        wh.target        = target;
        wh.rotationSpeed = rotationSpeed;
    }

    MissileController spawnMissile(int angle, GameObject shooterObject, IShooter iShooter, Transform target) {
        var missile = subSpawnMissile(shooterObject, iShooter);
        missile.transform.rotation = Quaternion.Euler(0, 0, angle);

        return missile;
    }

    MissileController spawnMissile(Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        var missile = subSpawnMissile(shooterObject, iShooter);

        // Bombs are always rotated to face down, whatever the direction mode.
        var dir = behaviour == FireBehaviour.Bomb ? Vector3.down : getDirection(playerDirection, shooterObject, iShooter, target);
        missile.transform.rotation = Quaternion.Euler(0, 0, vector3ToAngle(dir));

        return missile;
    }

    /// <summary>
    /// Shared setup for every missile; the caller sets rotation and movement afterwards.
    /// </summary>
    MissileController subSpawnMissile(GameObject shooterObject, IShooter iShooter) {
        var missile = PoolingManager.Instance.Spawn(weaponPrefab, iShooter.GetMissileStartingPosition());
        // Clears movement and lifetime components left from the missile's previous use before new
        // ones are added.
        missile.cleanScripts();

        if (applyShooterVelocity) {
            // Needs a Rigidbody2D on both missile and shooter; with the default multiplier, half
            // the shooter's velocity is inherited.
            missile.GetComponent<Rigidbody2D>().velocity = shooterObject.GetComponent<Rigidbody2D>().velocity * shooterVelocityMultiplier;
        }

        if (destroyOutOfSight || destroyAfterDelay) {
            var wlt = missile.gameObject.AddComponent<WeaponLifeTime>();
            wlt.destroyOutOfWindow = destroyOutOfSight;
            if (destroyAfterDelay) {
                if (randomLifeTime) {
                    // The float overload of Random.Range includes both ends.
                    wlt.lifeTime = Random.Range(minLifeTime, maxLifeTime);
                }
                else {
                    wlt.lifeTime = lifeTime;
                }
            }
            else {
                // A lifeTime of -1 keeps WeaponLifeTime's timer off, so only leaving the view ends
                // the missile. With neither flag set, no lifetime component is added at all.
                wlt.lifeTime = -1;
            }
        }

        // Shrapnel is fired by the missile itself when it despawns, using this other FireType.
        if (explosion == ExplosionType.Shrapnel) {
            missile.fireShrapnel = shrapnelFireType;
        }

        missile.damage = damage;

        return missile;
    }

    /// <summary>
    /// Turns the shooter's facing into the aim vector. Straight, FixedAngle and Random use only the
    /// sign of playerDirection.x to pick a side.
    /// </summary>
    Vector3 getDirection(Vector3 playerDirection, GameObject shooterObject, IShooter iShooter, Transform target) {
        switch (direction) {
            case Direction.Straight:
                return playerDirection.x > 0 ? Vector3.right : Vector3.left;

            case Direction.Copter:
                return playerDirection.normalized;

            case Direction.CopterInverse:
                return -playerDirection.normalized;

            case Direction.Drop:
                return Vector3.down;

            case Direction.Arrow:
                // Arrow and ArrowInverse aim along and against the shooter's movement instead of
                // its facing.
                return iShooter.GetShooterMovementDirection();

            case Direction.ArrowInverse:
                return -shooterObject.GetComponent<Rigidbody2D>().velocity.normalized;

            case Direction.Random:
                // Random picks a whole-degree angle within angleOpening of fixedAngle, both ends
                // included, then mirrors it by facing.
                return getVectorFromAngle(playerDirection.x > 0, Random.Range((int) fixedAngle - angleOpening, (int) fixedAngle + angleOpening + 1)).normalized;

            case Direction.Target:
                // Needs a non-null target, which only the three-argument Fire supplies.
                return (target.position - iShooter.GetMissileStartingPosition()).normalized;

            case Direction.FixedAngle:
            default:
                return getVectorFromAngle(playerDirection.x > 0, fixedAngle);
        }
    }

    /// <summary>
    /// Rotates up by angle, clockwise when going right: 45 gives (0.71, 0.71) going right and
    /// (-0.71, 0.71) going left.
    /// </summary>
    Vector3 getVectorFromAngle(bool goingRight, float angle) {
        return Quaternion.AngleAxis(goingRight ? -angle : angle, Vector3.forward) * Vector3.up;
    }

    /// <summary>
    /// Maps degrees counterclockwise from up to a unit vector: 0 gives up, -90 right, 90 left. It
    /// is the inverse of vector3ToAngle.
    /// </summary>
    public static Vector3 angleToVector3(float angle) {
        var rad = (angle + 90) * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)).normalized;
    }

    public static float vector3ToAngle(Vector3 vect) {
        // Atan2(-x, y) measures counterclockwise from up, matching a z rotation whose transform.up
        // points along vect: right gives -90 and left gives 90.
        return Mathf.Atan2(-vect.x, vect.y) * Mathf.Rad2Deg;
    }
}
