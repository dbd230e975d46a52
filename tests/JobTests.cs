// One test a job of shared/JOBS.md, then the branches they rest on, all through the example's SampleScene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = WeaponConfig.WeaponType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test drives the one static Game, Input and Host, so each begins with Play or Game.Load to
/// rebuild the scene, and parallel runs are turned off above.
/// </summary>
public class JobTests
{
    static FPSPlayerController Player => Game.player;
    static HpScript Hp(GameObject o) => o.GetComponent<HpScript>();

    // SampleScene after its first frame, with no input held and weapon as currentWeapon before Start.
    static void Play(Type weapon = Type.CanonBullet)
    {
        // Held input is static and outlives a test, so it is cleared before loading; keysDown
        // needs no clearing, since Run empties it each frame.
        Input.axes.Clear();
        Input.buttons.Clear();
        Input.mouseButtons.Clear();
        Game.Load("SampleScene");
        Player.currentWeapon = Game.weapons[weapon];
        // One frame, so Awake has run on every new object.
        Game.Run(0.02f);
    }

    static GameObject Spawn(GameObject prefab, float x, float y, float z) => Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity);
    /// <summary>
    /// The projectile prefab is found through the weapon's index into the player's ammoType.
    /// </summary>
    static GameObject Projectile(Type weapon, float x, float y, float z) => Spawn(Player.ammoType[Game.weapons[weapon].weaponIndex], x, y, z);

    // The player fires the weapon once, from the hand.
    static ProjectileScript Fire(Type weapon)
    {
        Player.currentWeapon = Game.weapons[weapon];
        Player.currentAmmoCount = 5;
        Game.Run(0.3f);
        // The button is held for exactly one frame; Run does not clear mouseButtons, so the
        // clearing is done by hand.
        Input.mouseButtons.Add(0);
        Game.Run(0.02f);
        Input.mouseButtons.Clear();
        // The tests take the ProjectileScript found here as the shot just fired.
        return Object.FindObjectOfType<ProjectileScript>();
    }

    [Fact]
    public void MenuButtonsLoadTheirScenes()
    {
        // Every name other than SampleScene builds the Menu object; each button call only records
        // a request, which the next frame of Run loads.
        Game.Load("Start");
        Object.FindObjectOfType<Scene>().StartCredits();
        Game.Run(0.02f);
        Assert.Equal("Credits", Game.scene);
        Object.FindObjectOfType<Scene>().BacktoStart();
        Game.Run(0.02f);
        Assert.Equal("Start", Game.scene);
        Object.FindObjectOfType<Scene>().StartGame();
        Game.Run(0.02f);
        Assert.Equal("SampleScene", Game.scene);
    }

    [Fact]
    public void AxesMoveThePlayerAndJumpLiftsItUntilGravityBringsItDown()
    {
        Play();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal("Slingshot", Player.currentWepUI.text);
        Input.axes["Vertical"] = 1;
        Input.axes["Horizontal"] = -1;
        Game.Run(1);
        // Positions are compared as F2 text, so float error below a hundredth does not fail the
        // check.
        Assert.Equal(new Vector3(-5.88f, 0, 5.88f).ToString(), Player.transform.position.ToString());
        Input.axes.Clear();
        Input.buttons.Add("Jump");
        Game.Run(0.1f);
        Input.buttons.Clear();
        Assert.InRange(Player.transform.position.y, 0.5f, 0.7f);
        Game.Run(2);
        // An exact 0 holds because CharacterController.Move sets y to 0 whenever it would go
        // below.
        Assert.Equal(0, Player.transform.position.y);
    }

    [Fact]
    public void SlingshotFiresForFreeOtherWeaponsSpendAmmoUntilTheSlingshotIsBack()
    {
        Play(Type.Orb);
        Input.mouseButtons.Add(0);
        Game.Run(0.32f);
        var stone = Object.FindObjectOfType<ProjectileScript>();
        Assert.Equal(Type.CanonBullet, stone.config.weaponType);
        // Rigidbody.Step turns an added force of 2500, the slingshot's travelSpeed, into 2500 ×
        // 0.02 = 50 of velocity in one step; gravity acts on y only.
        Assert.InRange(stone.rb.velocity.z, 49, 50);
        Assert.Equal(1, Player.currentAmmoCount);
        // Moving a pickup to the origin, where the player stands, makes its trigger overlap the
        // player on the next step.
        Game.pickups[Type.ThrowingAxe].transform.position = Vector3.zero;
        Game.Run(1.1f);
        Assert.Equal("ThrowingAxe", Player.currentWepUI.text);
        Assert.Equal(3, Player.currentAmmoCount);
        Game.Run(1.5f);
        Assert.Equal("Slingshot", Player.currentWepUI.text);
        // Same rather than Equal: the very default config object must be current again.
        Assert.Same(Player.defaultWeapon, Player.currentWeapon);
    }

    [Fact]
    public void LightningHurtsWhatItStrikesUntilItsRayAmmoIsSpent()
    {
        Play();
        var enemy = Spawn(Game.spawner.Enemy1, 0, 0, 10);
        Game.pickups[Type.LightningStrike].transform.position = Vector3.zero;
        Input.mouseButtons.Add(0);
        Game.Run(0.5f);
        var line = Player.GetComponent<LineRenderer>();
        Assert.Equal("LightningStrike", Player.currentWepUI.text);
        Assert.InRange(Hp(enemy)._Health, 1, 45);
        Assert.True(line.enabled);
        Assert.Equal(enemy.transform.position, line.GetPosition(1));
        Input.mouseButtons.Clear();
        Game.Run(0.02f);
        Assert.False(line.enabled);
        Input.mouseButtons.Add(0);
        var left = Player.rayAmmo;
        // Host.Step is called directly, 50 steps of 0.01 s making half a second, without Run's
        // frame handling; the check expects rayAmmo to fall by one for each second the button is
        // held.
        for (int i = 0; i < 50; i++) Host.Step(0.01f);
        Assert.Equal(left - 0.5f, Player.rayAmmo, 2);
        Game.Run(3);
        Assert.True(enemy == null);
        // With nothing left to strike, the line ends one unit ahead of the camera.
        Assert.Equal(Player.playerCamera.transform.position + Vector3.forward, line.GetPosition(1));
        Assert.Equal("Slingshot", Player.currentWepUI.text);
    }

    [Fact]
    public void TouchingAPickupGivesItsWeaponAndRemovesIt()
    {
        Play();
        var pickup = Game.pickups[Type.Ice];
        pickup.transform.position = Vector3.zero;
        Game.Run(0.02f);
        Assert.Same(Game.weapons[Type.Ice], Player.currentWeapon);
        Assert.Equal(5, Player.currentAmmoCount);
        Assert.Equal("Ice", Player.currentWepUI.text);
        Assert.Same(pickup.GetComponent<WeaponPickup>().uiWeapon, Player.currentWepBtn.GetComponent<Image>().sprite);
        // The pickup is gone only after a further frame.
        Game.Run(0.02f);
        Assert.True(pickup == null);
    }

    [Fact]
    public void AnEnemyAtNoHealthDropsAndDiesButThePlayerLosesTheGame()
    {
        Play();
        var dropper = Spawn(Game.spawner.Enemy2, 0, 0, 20);
        var plain = Spawn(Game.spawner.Enemy1, 0, 0, -20);
        Game.Run(0.02f);
        Hp(dropper)._Health -= 20;
        Game.Run(0.02f);
        // currentHealth shows 50 - 20 = 30 one frame after _Health is lowered.
        Assert.Equal(30, Hp(dropper).currentHealth);
        Hp(dropper)._Health -= 30;
        Hp(plain)._Health = 0;
        Game.Run(0.02f);
        Assert.True(dropper == null && plain == null);
        Assert.Single(Host.objects, o => o.name == "AxeDrop");
        Assert.Equal(2, Host.objects.Count(o => o.name == "Particle"));
        Hp(Player.gameObject)._Health = 0;
        Game.Run(0.02f);
        // The player's death requests GameOver, which Run loads at the end of that same frame.
        Assert.Equal("GameOver", Game.scene);
    }

    [Fact]
    public void SlowingHalvesWalkSpeedForEffectTime()
    {
        Play();
        Hp(Player.gameObject).isEffected = true;
        Game.Run(2.9f);
        // While isEffected, walkSpeed 6 is halved to 3; the effect lasts effectTime, the 3 s set
        // in BuildSampleScene, so 2.9 s is still within it and 3.1 s is past it.
        Assert.Equal(3, Hp(Player.gameObject).walkSpeed);
        Game.Run(0.2f);
        Assert.Equal(6, Hp(Player.gameObject).walkSpeed);
        Assert.False(Hp(Player.gameObject).isEffected);
    }

    [Fact]
    public void StonesHitAndAreGoneAfterTheirFirstTenthButMolotovsPassEnemiesAndBurnTheGround()
    {
        Play();
        var enemy = Spawn(Game.spawner.Enemy1, 0, 0, 10);
        Game.Run(0.02f);
        // Both shots start inside the enemy's 1 by 2 by 1 box at z = 10.
        var stone = Projectile(Type.CanonBullet, 0, 0.5f, 10);
        var molotov = Projectile(Type.Molotov, 0, 0.5f, 10).GetComponent<ProjectileScript>();
        Game.Run(0.06f);
        // No damage after three frames; the stone's 25 lands by the tenth of a second, taking the
        // enemy from 50 to 25.
        Assert.Equal(50, Hp(enemy)._Health);
        Game.Run(0.1f);
        Assert.Equal(25, Hp(enemy)._Health);
        Assert.True(stone == null);
        Assert.True(molotov != null);
        Assert.NotEqual(0, molotov.transform.rotation.eulerAngles.x);
        // At y = 0.1 the 0.3 cube already overlaps the ground box: |0.1 - (-0.5)| = 0.6 is under
        // (1 + 0.3) / 2 = 0.65.
        var grounded = Projectile(Type.CanonBullet, 5, 0.1f, 5);
        Game.Run(0.2f);
        Assert.True(grounded == null && molotov == null);
        // The destroyed script's fields can still be read through the C# reference.
        Assert.True(molotov.FireLand.isPlaying);
        Assert.NotNull(Object.FindObjectOfType<SpreadingSubstance>());
        Assert.Contains(Host.objects, o => o.name == "Particle");
    }

    [Fact]
    public void OrbHurtsWhatItPassesFliesOnAndIsPulledBack()
    {
        Play();
        // At x = 0.3 the enemy stands straight ahead of the hand, which sits 0.3 to the right.
        var enemy = Spawn(Game.spawner.Enemy1, 0.3f, 0, 3);
        var orb = Fire(Type.Orb);
        Game.Run(0.4f);
        // 50 - 20 is one Orb hit, and the orb flies on past.
        Assert.Equal(30, Hp(enemy)._Health);
        Assert.True(orb.transform.position.z > 10);
        Game.Run(0.5f);
        // After its 0.5 s fly time, the orb heads back toward -z.
        Assert.True(orb.rb.velocity.z < 0);
        Game.Run(0.6f);
        Assert.True(orb == null);
    }

    [Fact]
    public void AxeHurtsEnemiesAndThePlayerUntilItIsPlanted()
    {
        Play();
        var enemy = Spawn(Game.spawner.Enemy1, 0.3f, 0, 6);
        var axe = Fire(Type.ThrowingAxe);
        Game.Run(0.02f);
        Assert.NotEqual(0, axe.transform.rotation.eulerAngles.x);
        Game.Run(0.2f);
        // The axe's 50 damage takes the enemy's full 50 health.
        Assert.True(enemy == null && axe == null);
        var thrown = Projectile(Type.ThrowingAxe, 0, 0.5f, 0);
        Game.Run(0.2f);
        // 100 - 50: a thrown axe hurts the player as well.
        Assert.Equal(50, Hp(Player.gameObject)._Health);
        Assert.True(thrown == null);
        // At y = 0.1 the axe touches the ground and is planted: its collider turns solid and its
        // gravity turns off, and standing on it does no more harm.
        var planted = Projectile(Type.ThrowingAxe, 3, 0.1f, 0).GetComponent<ProjectileScript>();
        Game.Run(0.5f);
        Assert.False(planted.GetComponent<Collider>().isTrigger);
        Game.Run(0.7f);
        Assert.False(planted.rb.useGravity);
        Player.transform.position = planted.transform.position;
        Game.Run(1.5f);
        Assert.Equal(50, Hp(Player.gameObject)._Health);
    }

    [Fact]
    public void IceHurtsAndSlowsEnemiesAndThePlayer()
    {
        Play();
        var enemy = Spawn(Game.spawner.Enemy1, 0, 0, 10);
        var spinning = Projectile(Type.Ice, 5, 9, 5);
        Projectile(Type.Ice, 0, 0.5f, 10);
        // This shot starts at the player's own spot; the one at y = 9 overlaps nothing and only
        // spins.
        var ice = Projectile(Type.Ice, 0, 0.5f, 0);
        Game.Run(0.14f);
        Assert.Equal(40, Hp(enemy)._Health);
        // 40 is 50 - 10, and 0.75 is the Zwerg's 1.5 halved.
        Assert.Equal(0.75f, Hp(enemy).walkSpeed);
        Assert.Equal(90, Hp(Player.gameObject)._Health);
        Assert.True(Hp(Player.gameObject).isEffected);
        Assert.True(ice == null);
        Assert.NotEqual(0, spinning.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void FireGrowsForItsTimeHurtsWhoStaysInItAndBurnsOut()
    {
        Play();
        var fire = Spawn(Game.weapons[Type.Molotov].spreadSubstance, 0, 0, 0);
        Game.Run(0.5f);
        // A box overlaps at x = 1.2 only once |1.2| < (s + 1) / 2, that is once the fire's scale s
        // passes 1.4, so the enemy is reached only as the fire grows; walkSpeed 0 keeps it there.
        var enemy = Spawn(Game.spawner.Enemy1, 1.2f, 0, 0);
        Hp(enemy).walkSpeed = 0;
        Game.Run(1.6f);
        // Two Molotov hits of 10 for the player; by the next check the enemy has taken three.
        Assert.Equal(80, Hp(Player.gameObject)._Health);
        Assert.Equal(40, Hp(enemy)._Health);
        Player.transform.position = new Vector3(10, 0, 0);
        Game.Run(2);
        Assert.Equal(80, Hp(Player.gameObject)._Health);
        Assert.Equal(20, Hp(enemy)._Health);
        // After 4.1 s the fire is about 4 wide, within one unit.
        Assert.Equal(4, fire.transform.localScale.x, 1);
        Game.Run(1);
        Assert.True(fire == null);
    }

    [Fact]
    public void WavesComeWithHalfAsManyEnemiesAgainEachTimeOneIsCleared()
    {
        Play();
        var spawner = Game.spawner;
        // Wave 1 starts with the two Blitzers placed in the scene and 100 lives.
        Assert.Equal(("1", "2", "Lives: 100"), (spawner.waveCounter.text, spawner.enemyCounter.text, spawner.lives.text));
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemies")) Object.Destroy(enemy);
        Game.Run(5.1f);
        // The next wave brings spawner.enemyCount, 4.
        Assert.Equal(("1", "4"), (spawner.waveCounter.text, spawner.enemyCounter.text));
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemies")) Object.Destroy(enemy);
        Game.Run(0.1f);
        Assert.True(spawner.WaveClear.gameObject.activeSelf);
        Game.Run(2);
        // 6 is 4 with half as many again.
        Assert.Equal(("2", "6"), (spawner.waveCounter.text, spawner.enemyCounter.text));
        Assert.False(spawner.WaveClear.gameObject.activeSelf);
        Input.keysDown.Add(KeyCode.Space);
        Game.Run(2.1f);
        Assert.Equal(("3", "15"), (spawner.waveCounter.text, spawner.enemyCounter.text));
    }

    [Fact]
    public void BlitzerRunsRoundItsPointsAndHurtsThePlayerWhileTouching()
    {
        Play();
        var runner = GameObject.FindGameObjectsWithTag("Enemies")[0];
        Game.Run(1);
        // The runner runs along z = 20, from its corner at x = -20 toward the one at x = 20.
        Assert.Equal(new Vector3(-15.92f, 0, 20).ToString(), runner.transform.position.ToString());
        var blitzer = Spawn(Game.spawner.Enemy3, 0, 0, 0);
        Hp(blitzer).walkSpeed = 0;
        Game.Run(2.1f);
        // 100 - 15 after 2.1 s of touching; once the player is moved 5 away, it takes no more.
        Assert.Equal(85, Hp(Player.gameObject)._Health);
        Player.transform.position = new Vector3(5, 0, 0);
        Game.Run(2);
        Assert.Equal(85, Hp(Player.gameObject)._Health);
    }

    [Fact]
    public void ZwergWalksToThePlayerFacingItAndHurtsItWhileTouching()
    {
        Play();
        var far = Spawn(Game.spawner.Enemy1, 0, 0, 10);
        Spawn(Game.spawner.Enemy1, 0, 0, -0.5f);
        Game.Run(3.1f);
        // The Zwerg at z = -0.5 overlaps the player from the start and takes 60 of its 100.
        Assert.Equal(40, Hp(Player.gameObject)._Health);
        // 10 - 1.5 × 3.1 = 5.35 at the Zwerg's walk speed, inside 5 to 6.
        Assert.InRange(far.transform.position.z, 5, 6);
        // Facing the player at the origin means its forward points along -z.
        Assert.Equal(-1, far.transform.TransformDirection(Vector3.forward).z, 3);
    }

    [Fact]
    public void BulletFliesTowardWhereThePlayerWas()
    {
        Play();
        var bullet = new GameObject("Bullet").AddComponent<Bullet>();
        bullet.transform.position = new Vector3(0, 0, 10);
        Game.Run(0.02f);
        // The player is moved only after the first frame, so the bullet has already taken the
        // origin as its goal.
        Player.transform.position = new Vector3(10, 0, 0);
        Game.Run(0.5f);
        // 10 - 4.8 = 5.2 over 26 frames, which is 0.2 a frame.
        Assert.Equal(new Vector3(0, 0, 4.8f).ToString(), bullet.transform.position.ToString());
    }
}
