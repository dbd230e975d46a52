// Unity's part, played on the stand-in: loads the scenes as objects (SampleScene as shared/JOBS.md lays it
// out, with the inspector's values) and runs their frames. The start and the tests both go through it.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Type = WeaponConfig.WeaponType;

public static class Game
{
    /// <summary>
    /// Enemies get this layer, and the player's Enemies mask is 1 &lt;&lt; 6 = 64, so
    /// Physics.Raycast with that mask passes over every object on any other layer.
    /// </summary>
    public const int EnemyLayer = 6;
    /// <summary>
    /// Name given to the last Load; Report and the tests read it to tell which scene is up.
    /// </summary>
    public static string scene;
    /// <summary>
    /// Set only while SampleScene is built, so after another scene loads, this and spawner still
    /// point at the last SampleScene's objects.
    /// </summary>
    public static FPSPlayerController player;
    public static SpawnManager spawner;
    /// <summary>
    /// Both dictionaries stay the same instances across loads: BuildSampleScene clears and refills
    /// them, keyed by weapon type.
    /// </summary>
    public static readonly Dictionary<Type, WeaponConfig> weapons = new();
    public static readonly Dictionary<Type, GameObject> pickups = new();
    /// <summary>
    /// One particle prefab, shared as the shatter effect of every projectile and as the death
    /// particle of the player and every enemy.
    /// </summary>
    static GameObject particle;

    // The objects of the scene before are gone; Awake runs at the next frame, once all stand.
    public static void Load(string name)
    {
        Host.Clear();
        // Run loads whatever is requested after each frame, so the request must be cleared here,
        // or the same scene would load again on every following frame.
        SceneManager.requested = null;
        scene = name;
        // Every other name gets the same lone Menu object with a Scene component; only the scene
        // field tells Start, Credits and GameOver apart.
        if (name == "SampleScene") BuildSampleScene();
        else Make("Menu").AddComponent<Scene>();
    }

    // Frames of 1/50 s; a key pressed is down on the first frame only; a scene asked for is loaded.
    public static void Run(float seconds)
    {
        // The frame count is rounded: Run(0.3f) gives 15 frames, Run(0.02f) one, and Run(1) fifty.
        for (int i = 0; i < Math.Round(seconds * 50); i++)
        {
            Host.Step(0.02f);
            // Only keysDown is cleared; axes, buttons and mouse buttons stay held until the caller
            // clears them.
            Input.keysDown.Clear();
            // The remaining frames of this call then run in the new scene.
            if (SceneManager.requested != null) Load(SceneManager.requested);
        }
    }

    public static string Report()
    {
        // Other scenes only report their name, since spawner and player belong to SampleScene.
        if (scene != "SampleScene") return "scene: " + scene;
        var projectiles = Host.objects.Count(o => o.GetComponent<ProjectileScript>() != null);
        return $"scene: SampleScene\nwave {spawner.waveCounter.text} | enemies alive {spawner.enemyCounter.text} | {spawner.lives.text}"
            + $" | weapon {player.currentWepUI.text} | wave clear {(spawner.WaveClear.gameObject.activeSelf ? "shows" : "hidden")}\n"
            + $"player at {player.transform.position} | health {player.GetComponent<HpScript>()._Health}"
            + $" | ammo {player.currentAmmoCount} | projectiles flying {projectiles}";
    }

    static void BuildSampleScene()
    {
        // Made first because the projectiles, the player and the enemies all take it as their
        // particle.
        particle = Make("Particle", prefab: true);
        // A solid 200 by 1 by 200 box centred at y = -0.5, so its top face is at y = 0.
        Box(Make("Ground", 0, -0.5f, 0), false, 200, 1, 200).tag = "Ground";
        // Must be filled before anything below reads weapons: the fire, the projectile prefabs,
        // the pickups and the enemy drops.
        weapons.Clear();
        // Arguments after the type are index, ammo, cooldown, travel speed and damage; here the
        // slingshot gets index 0, 1 ammo, a 0.3 s cooldown, speed 2500 and damage 25.
        Weapon(Type.CanonBullet, 0, 1, 0.3f, 2500, 25);
        Weapon(Type.ThrowingAxe, 1, 5, 0.5f, 2000, 50, rotation: 20);
        Weapon(Type.Orb, 2, 5, 1, 2000, 20, flyTime: 0.5f);
        Weapon(Type.Ice, 3, 5, 0.5f, 2000, 10, rotation: 20);
        Weapon(Type.Molotov, 4, 3, 1, 1000, 10, rotation: 20);
        // Lightning has no speed and no projectile: the loop below skips it, so only indices 0 to
        // 4 of ammo are filled.
        Weapon(Type.LightningStrike, 5, 3, 0, 0, 1);
        // The Molotov's spread substance: a trigger box that grows by growSpeed and is given the
        // Molotov's config.
        var fire = Box(Make("Fire", prefab: true), true);
        var spreading = fire.AddComponent<SpreadingSubstance>();
        spreading.conf = weapons[Type.Molotov];
        spreading.growSpeed = 0.02f;
        weapons[Type.Molotov].spreadSubstance = fire;
        var ammo = new GameObject[5];
        foreach (var w in weapons.Values.Where(w => w.weaponType != Type.LightningStrike))
        {
            // For example OrbProjectile: a 0.3 cube trigger, which Rigidbody.Step never stops
            // against solids, so hits come only as trigger messages.
            var p = Box(Make(w.weaponType + "Projectile", prefab: true), true, 0.3f, 0.3f, 0.3f);
            // Only the Orb flies without gravity.
            p.AddComponent<Rigidbody>().useGravity = w.weaponType != Type.Orb;
            var script = p.AddComponent<ProjectileScript>();
            script.config = w;
            script.shatterEffect = particle;
            script.FireLand = p.AddComponent<AudioSource>();
            // Stored at the weapon's index, which is how ammoType[config.weaponIndex] finds a
            // weapon's prefab.
            ammo[w.weaponIndex] = p;
        }

        var body = Make("Player");
        body.tag = "Player";
        body.AddComponent<CharacterController>();
        // The character controller's box is sized by this scale, so it is 1 by 2 by 1.
        body.transform.localScale = new Vector3(1, 2, 1);
        var health = body.AddComponent<HpScript>();
        health.deathParticle = particle;
        health.effectTime = 3;
        player = body.AddComponent<FPSPlayerController>();
        body.AddComponent<hp>();
        body.AddComponent<LineRenderer>();
        // The camera sits 0.8 above the body's origin; the hand sits 0.3 right, 0.3 down and 0.5
        // ahead of the camera.
        var camera = Make("Camera", 0, 0.8f, 0, body.transform);
        player.playerCamera = camera.AddComponent<Camera>();
        player.holdingHand = Make("HoldingHand", 0.3f, -0.3f, 0.5f, camera.transform).transform;
        player.currentWepUI = Text("WeaponText");
        var button = Make("WeaponButton");
        player.currentWepBtn = button.AddComponent<Button>();
        button.AddComponent<Image>();
        player.Enemies = 1 << EnemyLayer;
        // The same config object, so Assert.Same(defaultWeapon, currentWeapon) shows that the
        // slingshot is back.
        player.defaultWeapon = player.currentWeapon = weapons[Type.CanonBullet];
        player.ammoType = ammo;

        pickups.Clear();
        foreach (var w in weapons.Values.Where(w => w.weaponType != Type.CanonBullet))
            pickups[w.weaponType] = Pickup(Make(w.weaponType + "Pickup", 10, 0.5f, 3 * pickups.Count - 6), w.weaponType);
        var runners = new[] { (-20f, 20f), (20f, 20f), (20f, 40f), (-20f, 40f) };
        // Four points tagged runner at the corners of a 40 by 20 rectangle; the two Blitzers below
        // start on two of them.
        foreach (var (x, z) in runners) Make("Runner", x, 0, z).tag = "runner";
        Enemy<Blitzer>(Make("Blitzer", -20, 0, 20), null);
        Enemy<Blitzer>(Make("Blitzer", 20, 0, 40), null);

        spawner = Make("SpawnManager").AddComponent<SpawnManager>();
        spawner.lives = Text("Lives");
        spawner.waveCounter = Text("WaveCounter");
        spawner.WaveClear = Text("WaveClear");
        spawner.WaveClear.text = "Wave clear!";
        spawner.enemyCounter = Text("EnemyCounter");
        spawner.enemyCount = 4;
        // Four enemy prefabs: two Zwergs and two Blitzers; Enemy2's weaponDrop is an axe pickup
        // and Enemy4's an ice pickup.
        spawner.Enemy1 = Enemy<Zwerg>(Make("Enemy1", prefab: true), null);
        spawner.Enemy2 = Enemy<Zwerg>(Make("Enemy2", prefab: true), Pickup(Make("AxeDrop", prefab: true), Type.ThrowingAxe));
        spawner.Enemy3 = Enemy<Blitzer>(Make("Enemy3", prefab: true), null);
        spawner.Enemy4 = Enemy<Blitzer>(Make("Enemy4", prefab: true), Pickup(Make("IceDrop", prefab: true), Type.Ice));
        // Spawn points at x = ±15 and z = ±30.
        spawner.Spawnpoint1 = Make("Spawnpoint1", -15, 0, 30).transform;
        spawner.Spawnpoint2 = Make("Spawnpoint2", 15, 0, 30).transform;
        spawner.Spawnpoint3 = Make("Spawnpoint3", -15, 0, -30).transform;
        spawner.Spawnpoint4 = Make("Spawnpoint4", 15, 0, -30).transform;
    }

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, bool prefab = false)
    {
        // A prefab comes from Host.Prefab, anything else is a new object; either way the position
        // is local to parent, or world when parent is null.
        var o = prefab ? Host.Prefab(name) : new GameObject(name);
        o.transform.SetParent(parent);
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static GameObject Box(GameObject o, bool trigger, float x = 1, float y = 1, float z = 1)
    {
        // The collider's box is the object's scale, centred on it, so the scale set here is also
        // the hit size.
        o.AddComponent<Collider>().isTrigger = trigger;
        o.transform.localScale = new Vector3(x, y, z);
        return o;
    }

    static TextMeshProUGUI Text(string name) => Make(name).AddComponent<TextMeshProUGUI>();

    static void Weapon(Type type, int index, int ammo, float cooldown, float speed, int damage, float rotation = 0, float flyTime = 0) =>
        weapons[type] = new WeaponConfig
        {
            weaponType = type, weaponIndex = index, startAmmoCount = ammo, shootCooldown = cooldown, travelSpeed = speed,
            damageOutput = damage, rotationSpeed = rotation, orbFlyTime = flyTime,
        };

    static GameObject Pickup(GameObject o, Type type)
    {
        // Each pickup is a trigger box with its own new Sprite, which the player's weapon button
        // shows once the pickup is taken.
        var pickup = Box(o, true).AddComponent<WeaponPickup>();
        pickup.weaponConfig = weapons[type];
        pickup.uiWeapon = new Sprite();
        return o;
    }

    static GameObject Enemy<T>(GameObject o, GameObject drop) where T : MonoBehaviour, new()
    {
        // Enemies are 1 by 2 by 1 trigger boxes tagged Enemies on layer 6, so both
        // FindGameObjectsWithTag("Enemies") and the player's mask find them.
        Box(o, true, 1, 2, 1).tag = "Enemies";
        o.layer = EnemyLayer;
        var health = o.AddComponent<HpScript>();
        health._entityHealth = 50;
        // Zwergs walk at 1.5; every other type walks at 4.
        health.walkSpeed = typeof(T) == typeof(Zwerg) ? 1.5f : 4;
        health.effectTime = 3;
        health.weaponDrop = drop;
        health.deathParticle = particle;
        o.AddComponent<T>();
        return o;
    }
}
