using System.Collections.Generic;
using PeldeLix.Module.ShopLocal;
using UnityEngine;
using static Example.Make;

namespace Example
{
    /// <summary>
    /// The assets the game loads, as plain as the code allows (art is named placeholders): three
    /// levels and the arena level, the shop's copters, the fire types, the arena settings and the
    /// prefabs. Prefabs are built in EngineHost.BuildAssets, so they are assets, not scene objects.
    /// Live copies get Unity's names: "Copter(Clone)", "PlayerMissile(Clone)", "EnemyMissile(Clone)",
    /// "Shrapnel(Clone)", "UFO(Clone)", "BigUFO(Clone)", "ExplodedAlien(Clone)", "Diamond(Clone)",
    /// "Explosion(Clone)".
    /// </summary>
    public static class Assets
    {
        public const string PremiumBundle = "premium.pack";

        public static List<Level> Levels;   // Level1 (unlocked by default), Level2, Level3 (boss)
        public static Level ArenaLevel;
        public static List<ShopItem> Copters; // the shop's items, in shop order
        public static FireType CopterFire, EnemyFire, BigEnemyFire; // the default copter's, the UFO's, the big UFO's
        public static ArenaVars ArenaVars;
        public static GameObject PlayerMissile, EnemyMissile, Shrapnel, Enemy, BigEnemy, ExplodedAlien, Diamond, Explosion, SpawnFX;

        public static void Build()
        {
            Levels = new List<Level> { NewLevel(1, "Level1", true), NewLevel(2, "Level2"), NewLevel(3, "Level3") };
            // The arena's id is -1, as the game's arena leaderboard names it; its scene is picked
            // among LevelManager.arenaScenes.
            ArenaLevel = NewLevel(-1, "Arena1");
            ArenaLevel.isArena = true;

            Explosion = Obj("Explosion");
            Sprited(Explosion, "explosion");
            Explosion.AddComponent<ExplosionShakeCam>();
            SpawnFX = Obj("SpawnFX");
            Sprited(SpawnFX, "spawn-fx");
            Diamond = NewDiamond();
            ExplodedAlien = NewExplodedAlien();
            PlayerMissile = NewMissile("PlayerMissile", "PlayerBullet");
            EnemyMissile = NewMissile("EnemyMissile", "EnemyBullet");
            // Shrapnel has its own missile: a pooled missile keeps the shrapnel it was once given,
            // so shrapnel made of PlayerMissiles would burst again.
            Shrapnel = NewMissile("Shrapnel", "PlayerBullet");
            // Each copter has its own fire; with the enemies' they cover every FireBehaviour.
            CopterFire = NewFire("CopterFire", PlayerMissile, 0.3f, 20);
            var stingers = NewFire("HornetFire", PlayerMissile, 1, 4, FireBehaviour.Stinger, f =>
            {
                f.BurstMode = true; // three stingers, 0.25 s apart
                f.stingerImpulseAngle = 180; // dropped, then fired forward
                f.stingerMoveDelay = 0.3f;
                f.maxVelocity = 20;
                f.acceleration = 60;
            });
            var rocket = NewFire("RaptorFire", PlayerMissile, 0.5f, 0, FireBehaviour.Rocket, f =>
            {
                f.maxVelocity = 25;
                f.acceleration = 40;
            });
            var shotgun = NewFire("FalconFire", PlayerMissile, 0.8f, 15, FireBehaviour.Shotgun); // 5 shots within 30 degrees
            var shrapnel = NewFire("ShrapnelFire", Shrapnel, 0, 10, FireBehaviour.Range, f =>
            {
                f.nbOfBulletsForShotgun = 6; // a ring, 60 degrees apart
                f.angleOpening = 150;
                f.lifeTime = 0.5f;
            });
            var grenade = NewFire("CondorFire", PlayerMissile, 1, 8, FireBehaviour.Grenade, f =>
            {
                f.direction = Direction.FixedAngle; // thrown 45 degrees up, bursts after 1 s or on a hit
                f.lifeTime = 1;
                f.explosion = ExplosionType.Shrapnel;
                f.shrapnelFireType = shrapnel;
            });
            var range = NewFire("TitanFire", PlayerMissile, 0.6f, 20, FireBehaviour.Range); // 5 shots fanned over 60 degrees
            EnemyFire = NewFire("EnemyFire", EnemyMissile, 2, 4, FireBehaviour.Bomb);
            // Homing needs a target, which only enemies have (the copter).
            BigEnemyFire = NewFire("BigEnemyFire", EnemyMissile, 3, 0, FireBehaviour.Homing);
            Enemy = NewEnemy("UFO", EnemyFire);
            BigEnemy = NewEnemy("BigUFO", BigEnemyFire);

            Copters = new List<ShopItem>
            {
                NewCopter("Scout", CopterFire, UnlockType.None, c => c.defaultItem = true),
                NewCopter("Hornet", stingers, UnlockType.Achievement, c => c.achievement = LevelGift(2)),
                NewCopter("Raptor", rocket, UnlockType.Achievement, c => c.achievement = LevelGift(3)),
                NewCopter("Falcon", shotgun, UnlockType.Rewarded, c => c.rewardedCount = 3),
                NewCopter("Condor", grenade, UnlockType.URL, c => c.URL = "https://example.com/condor"),
                NewCopter("TitanPack", CopterFire, UnlockType.PremiumPack, c => c.premiumBundleId = PremiumBundle),
                NewCopter("Titan", range, UnlockType.Premium, c => c.premiumBundleId = PremiumBundle),
            };

            ArenaVars = ScriptableObject.CreateInstance<ArenaVars>();
            ArenaVars.rounds = new[]
            {
                new ArenaRound { spawnSpeed = 4, enemiesType = ArenaEnemiesType.UFO, probas = new List<TypeProba>() },
                new ArenaRound { spawnSpeed = 3, enemiesType = ArenaEnemiesType.UFO | ArenaEnemiesType.Big, probas = new List<TypeProba>() },
            };
            ArenaVars.spawnFXs = new[] { SpawnFX };
            ArenaVars.typeMap = new[]
            {
                new ArenaTypeMap { Type = ArenaEnemiesType.UFO, prefab = Enemy },
                new ArenaTypeMap { Type = ArenaEnemiesType.Big, prefab = BigEnemy },
            };
            ArenaVars.roundDuration = 20;
            ArenaVars.redTimerStart = 5;
            ArenaVars.nbOfEnemiesToSpawnAtStart = 2;
            // The editor fills each round's weights in OnValidate (1 per allowed type); round 2
            // then draws small UFOs twice as often as big ones.
            typeof(ArenaVars).GetMethod("OnValidate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(ArenaVars, null);
            ArenaVars.rounds[1].probas[0].proba = 2;
        }

        static Level NewLevel(int number, string scene, bool unlockedByDefault = false)
        {
            var level = ScriptableObject.CreateInstance<Level>();
            ((Object)level).name = "Level" + number;
            level.number = number;
            level.scene = Scene(scene);
            level.unlockedByDefault = unlockedByDefault;
            return level;
        }

        static Achievement LevelGift(int playerLevel)
        {
            var a = ScriptableObject.CreateInstance<Achievement>();
            a.name = "Level" + playerLevel;
            a.type = AchievementType.Once;
            a.oneTimeAchievementKey = "Level" + playerLevel;
            a.amount = 1;
            a.Description = "Reach level " + playerLevel;
            return a;
        }

        static ShopItem NewCopter(string name, FireType fire, UnlockType unlockType, System.Action<ShopCopter> setup)
        {
            var copter = ScriptableObject.CreateInstance<ShopCopter>();
            copter.name = name; // the shop's own name field, the key of every save
            ((Object)copter).name = name;
            copter.unlockType = unlockType;
            copter.itemImages = new List<Sprite> { Sprite(name), Sprite(name + "-weapon") };
            copter.prefab = NewCopterPrefab(name, fire);
            setup(copter);
            return copter;
        }

        /// <summary>
        /// Every copter's prefab is named "Copter", so the one in a level is always "Copter(Clone)";
        /// its sprite tells which copter it is.
        /// </summary>
        static GameObject NewCopterPrefab(string copter, FireType fire)
        {
            var root = Obj("Copter", null, "Player");
            var rb = Body(root);
            Box(root);
            var sprite = Sprited(Obj("HelicoSprite", root), copter);
            sprite.material = new Material("copter-flash");
            Obj("CameraTarget", root).AddComponent<CopterCameraTarget>().rb = rb;
            var feedback = Obj("FeedbackTarget", root);
            Box(Obj("Magnet", root, "Magnet"), true);
            Box(Obj("CollectPlayer", root, "CollectPlayer"), true);
            var weapon = Obj("WeaponSpawn", root).At(1, 0);

            var controller = root.AddComponent<CopterController>();
            controller.sr = sprite;
            controller.feedbackTarget = feedback;
            controller.powerFly = 30;
            controller.maxSpeed = 8;
            var shoot = root.AddComponent<ShootController>();
            shoot.weaponSpawnPosition = weapon.transform;
            shoot.fire = fire;
            root.AddComponent<CopterLifeController>();
            return root;
        }

        static GameObject NewMissile(string name, string tag)
        {
            var go = Obj(name, null, tag);
            Body(go);
            Sprited(go, name);
            Box(go);
            go.AddComponent<MissileController>().sounds = new AudioClip[0];
            return go;
        }

        /// <summary>A fire type; setup sets what its behaviour reads beyond the velocity.</summary>
        static FireType NewFire(string name, GameObject missile, float cooldown, float velocity,
            FireBehaviour behaviour = FireBehaviour.Straight, System.Action<FireType> setup = null)
        {
            var fire = ScriptableObject.CreateInstance<FireType>();
            fire.name = name;
            fire.weaponPrefab = missile.GetComponent<MissileController>();
            fire.cooldown = cooldown;
            fire.velocity = velocity;
            fire.behaviour = behaviour;
            // A pooled missile keeps its last velocity, so the pushed ones start from the shooter's
            // (the movers of Straight, Shotgun and Range set theirs anyway).
            fire.applyShooterVelocity = behaviour != FireBehaviour.Straight;
            fire.direction = Direction.Straight;
            // Missiles are taken back after 5 s (nothing reports leaving the screen here).
            fire.destroyAfterDelay = true;
            fire.lifeTime = 5;
            setup?.Invoke(fire);
            return fire;
        }

        /// <summary>An enemy that flies its path and shoots; hit, it falls and explodes into an alien.</summary>
        static GameObject NewEnemy(string name, FireType fire)
        {
            var go = Obj(name, null, "Enemy");
            var rb = Body(go);
            Sprited(go, name);
            Box(go);
            var animator = go.AddComponent<Animator>();
            var weapon = Obj("WeaponSpawn", go).At(-1, 0);
            var mover = go.AddComponent<UFOMover>();
            mover.pathsPositions = new List<Transform>();
            var shoot = go.AddComponent<EnemyShootController>();
            shoot.weaponSpawnPosition = weapon.transform;
            shoot.fire = fire;
            var ufo = go.AddComponent<UFOAnimationController>();
            ufo.animator = animator;
            ufo.mover = mover;
            ufo.shootcontroller = shoot;
            ufo.rb = rb;
            var mayday = go.AddComponent<MaydayExplosion>();
            mayday.explosionPrefab = Explosion;
            mayday.alienExplodedList = new List<GameObject> { ExplodedAlien };
            mayday.delayBeforeExplosion = 1;
            mayday.enabled = false; // the hit enables it
            return go;
        }

        /// <summary>The alien thrown out of a killed enemy: shooting it gives combo diamonds.</summary>
        static GameObject NewExplodedAlien()
        {
            var go = Obj("ExplodedAlien", null, "ExplodedEnemy");
            Body(go, 1);
            Sprited(go, "alien");
            Box(go, true);
            var alien = go.AddComponent<EjectedAlienExplosion>();
            alien.explosionPrefab = Explosion;
            alien.alienExplodedList = new List<GameObject>();
            alien.collectiblePrefab = Diamond.GetComponent<CollectiblePoolObject>();
            alien.bouncePlayer = Player("AlienBounce", go);
            alien.hitPlayer = Player("AlienHit", go);
            alien.delayBeforeExplosion = 3;
            return go;
        }

        /// <summary>A diamond, laid in levels and spawned from the pool by combos.</summary>
        static GameObject NewDiamond()
        {
            var go = Obj("Diamond");
            Body(go);
            Sprited(go, "diamond");
            Box(go, true);
            var sparkle = Obj("Sparkle", go, null, false);
            sparkle.AddComponent<ParticleSystem>();
            var magnet = go.AddComponent<CollectibleMagnet>();
            magnet.particleSystem = sparkle;
            magnet.force = 30;
            magnet.speed = 15;
            go.AddComponent<CollectiblePoolObject>();
            return go;
        }
    }
}
