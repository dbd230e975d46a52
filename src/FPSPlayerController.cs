/*
 * Drives the first-person player: Update turns input into moveDirection and fires the current
 * weapon, and FixedUpdate applies that movement through the CharacterController and falls back to
 * the default weapon once ammo runs out. WeaponPickup swaps currentWeapon and ammo from outside.
 * Projectiles come from ammoType, indexed by weaponIndex. The lightning weapon instead raycasts
 * against the Enemies layer each frame and spends rayAmmo as time. Walk speed and health live in
 * the HpScript on the same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterController))]
public class FPSPlayerController : MonoBehaviour
{



    //Movement

    public float jumpPower = 7f;
    public float gravity = 10f;
    Vector3 moveDirection = Vector3.zero;
    public bool canMove = true;

    //Movement Script stuff
    public Button currentWepBtn;
    public TextMeshProUGUI currentWepUI;
    private HpScript _hp;
    public WeaponConfig currentWeapon, defaultWeapon;

    /// <summary>
    /// Camera forward, refreshed in MoveFunction before ShootFunction reads it in the same Update,
    /// so shots follow the current view.
    /// </summary>
    private Vector3 forward;
    LineRenderer lineRend;
    /// <summary>
    /// Seconds of beam left; WeaponPickup fills it from startAmmoCount for the lightning weapon.
    /// </summary>
    public float rayAmmo;
    //Weapon
    public int currentAmmoCount;
    public Transform holdingHand;
    private float curCooldown;
    public int currentWeaponIndex;

    //Movement

    public Camera playerCamera;
    float rotationX;

    //Weapon
    public GameObject[] ammoType;
    CharacterController characterController;
    HpScript hpScript;
    SpawnManager spawner;
    public LayerMask Enemies;
    GameObject closestEnemy;

    void Awake()
    {
        //Movement
        characterController = GetComponent<CharacterController>();


        //player
        hpScript = GetComponent<HpScript>();

        //Laser
        lineRend = GetComponentInChildren<LineRenderer>();
    }

    void Start()
    {

        //Movement

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        

        currentWepUI.text = "Slingshot";

        
        spawner = FindObjectOfType<SpawnManager>();
        if(closestEnemy!= null)
        closestEnemy = spawner.enemiesAlive[0];

        //weapon
        curCooldown = defaultWeapon.shootCooldown;
        currentAmmoCount = defaultWeapon.startAmmoCount;
        currentWeapon = defaultWeapon;
        currentWeaponIndex = defaultWeapon.weaponIndex;


    }

    void Update()
    {

        //Movement
        MoveFunction();




        //Weapon
        ShootFunction();

    }

    void ShootFunction()
    {
        
        // The cooldown keeps falling between shots; a shot needs the button held and a negative
        // value, and resets it to the weapon's shootCooldown.
        curCooldown -= Time.deltaTime;
        if(Input.GetMouseButton(0) && curCooldown<0)
        {
            
            if (currentAmmoCount > 0)
            {
                
                if(currentWeapon.weaponType != WeaponConfig.WeaponType.LightningStrike)
                ShootProjectile();
                else
                {
                    lineRend.enabled = true;
                    ShootLightning();   
                } 

            }

            
        } 
        else {
            // The beam is hidden whenever the button is up or the cooldown has not expired.
            lineRend.enabled = false;
        }




    }

    void ShootProjectile()
    {
        GameObject _projectile = Instantiate(ammoType[currentWeaponIndex],holdingHand.position,playerCamera.transform.rotation);
        // Force is camera forward times the projectile config's travelSpeed, applied once as it
        // spawns.
        _projectile.GetComponent<ProjectileScript>().rb.AddForce(forward * _projectile.GetComponent<ProjectileScript>().config.travelSpeed);
        // The default weapon never spends ammo.
        if(currentWeapon != defaultWeapon)
        currentAmmoCount -= 1;
        curCooldown = currentWeapon.shootCooldown;

    }
    void ShootLightning()
    {
        
        // Casts from the player's position up to 30 units against the Enemies mask only, taking
        // damageOutput on each frame the beam hits.
        if (Physics.Raycast(transform.position,forward, out RaycastHit hit, 30, Enemies))
        {
            hit.transform.GetComponent<HpScript>()._Health -= currentWeapon.damageOutput;
            lineRend.SetPosition(0, holdingHand.position);
            lineRend.SetPosition(1, hit.transform.position);
        }
        else
        {
            lineRend.SetPosition(0, holdingHand.position);
            // With no hit the beam ends one unit in front of the camera.
            lineRend.SetPosition(1, playerCamera.transform.position + forward);
        }

        // rayAmmo drains by elapsed time, so 5 gives five seconds of beam; at zero the ammo count
        // is cleared and FixedUpdate restores the default weapon.
        rayAmmo -= Time.deltaTime;
        if(rayAmmo <= 0) currentAmmoCount = 0;
    }



    void MoveFunction()
    {

        Vector3 right = playerCamera.transform.TransformDirection(Vector3.right);

        forward = playerCamera.transform.TransformDirection(Vector3.forward);

        float curSpeedX = Input.GetAxis("Vertical");
        float curSpeedY = Input.GetAxis("Horizontal");
        // The recalculation below rebuilds the whole vector, so the old vertical speed is saved to
        // carry gravity across frames.
        float movementDirectionY = moveDirection.y;

        moveDirection = (curSpeedX * forward) * hpScript.walkSpeed + (curSpeedY * right) * hpScript.walkSpeed;


        if (Input.GetButton("Jump") && canMove && characterController.isGrounded)
        {
            // Jumping needs canMove and ground contact; canMove gates only the jump here.
            moveDirection.y = jumpPower;
        }
        else
        {
            moveDirection.y = movementDirectionY;
        }

        if (!characterController.isGrounded)
        {
            // Gravity builds up while airborne, e.g. gravity 10 at 60 fps lowers y by about 0.17
            // each frame.
            moveDirection.y -= gravity * Time.deltaTime;
        }
    }
    void FixedUpdate()
    {
        // Velocity stored in Update is applied at the physics step, scaled by the fixed step.
        characterController.Move(moveDirection * Time.fixedDeltaTime);

        // When a picked-up weapon's ammo runs out, the slingshot default is restored with its
        // start ammo and label; otherwise the index follows the current weapon for
        // ShootProjectile.
        if(currentAmmoCount <= 0 && currentWeapon != defaultWeapon)
        {
            currentWeapon = defaultWeapon;
            currentWeaponIndex = defaultWeapon.weaponIndex;
            currentAmmoCount = defaultWeapon.startAmmoCount;
            currentWepUI.text = "Slingshot";
            
        }
        else currentWeaponIndex = currentWeapon.weaponIndex;
    }






}
