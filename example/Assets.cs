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
    /// "UFO(Clone)", "BigUFO(Clone)", "ExplodedAlien(Clone)", "Diamond(Clone)", "Explosion(Clone)".
    /// </summary>
    public static class Assets
    {
        public const string PremiumBundle = "premium.pack";

        public static List<Level> Levels;   // Level1 (unlocked by default), Level2, Level3 (boss)
        public static Level ArenaLevel;
        public static List<ShopItem> Copters; // the shop's items, in shop order
        public static FireType CopterFire, EnemyFire;
        public static ArenaVars ArenaVars;
        public static GameObject PlayerMissile, EnemyMissile, Enemy, BigEnemy, ExplodedAlien, Diamond, Explosion, SpawnFX;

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
            CopterFire = NewFire("CopterFire", PlayerMissile, 0.3f, 20);
            EnemyFire = NewFire("EnemyFire", EnemyMissile, 2, 8);
            Enemy = NewEnemy("UFO");
            BigEnemy = NewEnemy("BigUFO");

            Copters = new List<ShopItem>
            {
                NewCopter("Scout", UnlockType.None, c => c.defaultItem = true),
                NewCopter("Hornet", UnlockType.Achievement, c => c.achievement = LevelGift(2)),
                NewCopter("Raptor", UnlockType.Achievement, c => c.achievement = LevelGift(3)),
                NewCopter("Falcon", UnlockType.Rewarded, c => c.rewardedCount = 3),
                NewCopter("Condor", UnlockType.URL, c => c.URL = "https://example.com/condor"),
                NewCopter("TitanPack", UnlockType.PremiumPack, c => c.premiumBundleId = PremiumBundle),
                NewCopter("Titan", UnlockType.Premium, c => c.premiumBundleId = PremiumBundle),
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

        static ShopItem NewCopter(string name, UnlockType unlockType, System.Action<ShopCopter> setup)
        {
            var copter = ScriptableObject.CreateInstance<ShopCopter>();
            copter.name = name; // the shop's own name field, the key of every save
            ((Object)copter).name = name;
            copter.unlockType = unlockType;
            copter.itemImages = new List<Sprite> { Sprite(name), Sprite(name + "-weapon") };
            copter.prefab = NewCopterPrefab(name);
            setup(copter);
            return copter;
        }

        /// <summary>
        /// Every copter's prefab is named "Copter", so the one in a level is always "Copter(Clone)";
        /// its sprite tells which copter it is.
        /// </summary>
        static GameObject NewCopterPrefab(string copter)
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
            shoot.fire = CopterFire;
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

        static FireType NewFire(string name, GameObject missile, float cooldown, float velocity)
        {
            var fire = ScriptableObject.CreateInstance<FireType>();
            fire.name = name;
            fire.weaponPrefab = missile.GetComponent<MissileController>();
            fire.cooldown = cooldown;
            fire.velocity = velocity;
            fire.behaviour = FireBehaviour.Straight;
            fire.direction = Direction.Straight;
            // Missiles are taken back after 5 s (nothing reports leaving the screen here).
            fire.destroyAfterDelay = true;
            fire.lifeTime = 5;
            return fire;
        }

        /// <summary>An enemy that flies its path and shoots; hit, it falls and explodes into an alien.</summary>
        static GameObject NewEnemy(string name)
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
            shoot.fire = EnemyFire;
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
