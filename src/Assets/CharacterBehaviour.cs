/*
 * Controls the player. Update reads keyboard and mouse each frame, turns the body toward the
 * cursor, and handles eating, picking up, buying, dropping, tool use and death. FixedUpdate turns
 * the stored input into Rigidbody2D velocity. Hunger falls every frame by hungerScaling per second
 * and is pushed to HungerBar, and GameManager's day-end event raises that rate. PickupTrigger
 * feeds candidates through SetNearbyItem and ClearNearbyItem, and Converters and Drops also reset
 * _isHoldingItem, so those flags are shared state.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class CharacterBehaviour : MonoBehaviour
{
    //Deaths
    public GameObject Death0;
    public GameObject Death1;
    public GameObject Death2;
    public GameObject Death3;
    public GameObject Death4;
    public GameObject Death5;
    /// <summary>
    /// Seconds between showing one death object and the next; it is timed with unscaled time
    /// because time is frozen on death.
    /// </summary>
    public float deathChangeInterval = 0.5f;
    private float deathTimer;
    private int deathIndex;
    private bool deathStarted;

    //Alk Sachen yess
    public bool _isDrunkAtm;
    /// <summary>
    /// Seconds of drunkenness left. It counts down only while _isDrunkAtm is set and goes back to
    /// 10 when it runs out.
    /// </summary>
    private float _drunktime = 10f;

    [Header("Drop Check")]
    [SerializeField] public LayerMask obstructorLayer;
    public GameObject l_Pivot;
    public GameObject r_Pivot;
    public bool _hasEatenDF;
    public GameObject normalPos;
    public GameObject extendedPos;
    /// <summary>
    /// Radius used by CanDropItem and drawn by the editor gizmo, so the two always match.
    /// </summary>
    public float dropCheckRadius = 0.2f;
    public float maxHunger = 100f;
    public float currentHunger;
    /// <summary>
    /// Hunger lost per second. At 0.5 a full bar of 100 lasts 200 seconds, and each day end adds
    /// 0.1 (0.6 gives about 167 seconds).
    /// </summary>
    public float hungerScaling = 0.5f;
    public HungerBar hungerBar;
    Rigidbody2D _rb;
    Vector2 _input;
    public float _moveSpeed = 1f;
    //Hold Items
    public bool _isHoldingItem;
    /// <summary>
    /// The object currently parented to the player. It is cleared on eat and drop.
    /// </summary>
    Transform _holdingItem;
    /// <summary>
    /// Pickup candidate set by PickupTrigger. Harvest-tagged objects never land here.
    /// </summary>
    Transform _nearbyItem;
    Selling selling;
    public bool _isHoldingShovel;
    public bool _isHoldingHoe;
    //get value
    PickupTrigger trigger;
    int itemValue;
    UiManager uiManager;
    //for Veggie
    public Tilemap tilemap;
    public TileBase newTile;
    public bool _seedToHarvest;
    GameManager gameManager;
    Transform _harvestItem;
    public AudioSource _playerAudio;
    //sounds
    public AudioClip _seedDestroy;
    public AudioClip _eatSound;
    public AudioClip _growling;
    private bool _playonce;

    private void Awake()
    {
        gameManager = FindAnyObjectByType<GameManager>();
        _rb = GetComponent<Rigidbody2D>();
        selling = FindAnyObjectByType<Selling>();
        trigger = FindAnyObjectByType<PickupTrigger>();
        // Read once here, so later changes to the trigger's _itemValue aren't seen.
        itemValue = trigger._itemValue;
        uiManager = FindAnyObjectByType<UiManager>();
        _playerAudio = GetComponent<AudioSource>();
    }
    private void OnEnable()
    {
        // gameManager is already set because Unity runs Awake before OnEnable on the same object.
        gameManager._dayEnds += IncreaseHunger;
    }
    private void OnDisable()
    {
        gameManager._dayEnds -= IncreaseHunger;
    }
    void Start()
    {
        // Death sets the global timeScale to 0, so it is restored to 1 when this object starts.
        Time.timeScale = 1;
        //hunger at the start of the game
        currentHunger = maxHunger;
        hungerBar.SetMaxHunger(maxHunger);
        //pivots start at normal scale
        r_Pivot.transform.localScale = new Vector3(1, 1, 1);
        l_Pivot.transform.localScale = new Vector3(1, 1, 1);

    }

    void Update()
    {
        //subtracts hunger
        currentHunger -= hungerScaling * Time.deltaTime;
        hungerBar.SetHunger(currentHunger);
        //movement
        _input.x = Input.GetAxisRaw("Horizontal");
        _input.y = Input.GetAxisRaw("Vertical");
        // Keeps diagonal input from being faster: (1,1) becomes about (0.707,0.707).
        _input.Normalize();

        //pivot
        Vector3 mousePos = Input.mousePosition;
        mousePos = Camera.main.ScreenToWorldPoint(mousePos);
        Vector2 direction = new Vector2(mousePos.x - transform.position.x, mousePos.y - transform.position.y);
        // Rotates the body toward the cursor. Held items are children, so they turn with it.
        transform.up = direction;

        //Eat
        if (Input.GetMouseButtonDown(1) && !_isHoldingHoe && !_isHoldingShovel)
        {
            if (_isHoldingItem && _holdingItem != null)
            {
                FoodItem food = _holdingItem.GetComponent<FoodItem>();
                if (food != null)
                {
                    currentHunger += food.hungerRestore;
                    // Example: 90 + 20 = 110 is clamped to 100.
                    currentHunger = Mathf.Clamp(currentHunger, 0, maxHunger);
                    hungerBar.SetHunger(currentHunger);
                    if (food._isDevilFruit)
                    {
                        _hasEatenDF = true;
                    }
                    if (food._isAlk)
                    {
                        _isDrunkAtm = true;
                    }

                    // Clearing the references right after Destroy keeps the drop branch from
                    // acting on the eaten item.
                    Destroy(_holdingItem.gameObject);
                    _holdingItem = null;
                    _isHoldingItem = false;

                    _playerAudio.PlayOneShot(_eatSound);

                    Debug.Log("Essen gegessen!");
                }
            }
        }

        //Pickup Items
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (_isHoldingItem)
            {
                Vector3 dropPosition = _holdingItem.position;

                // A blocked drop returns from Update, so every later step is skipped for this
                // frame.
                if (!CanDropItem(dropPosition))
                {
                    Debug.Log("Kann hier nicht droppen");
                    return;
                }

                // Unparenting leaves the item where it is. Selling.Drop then sells any Item-tagged
                // object inside its box.
                _holdingItem.SetParent(null);
                _holdingItem = null;
                _isHoldingItem = false;
                _isHoldingHoe = false;
                _isHoldingShovel = false;
                selling.Drop();
            }
            else if (_nearbyItem != null)
            {
                // Shop items must be paid for first. Too little money returns without picking
                // anything up.
                if (_nearbyItem.CompareTag("ShopItem"))
                {
                    ShopItem item = _nearbyItem.GetComponent<ShopItem>();
                    if (item == null)
                        return;

                    if (uiManager.moneyCount >= item.price)
                    {
                        uiManager.moneyCount -= item.price;

                        // Retagging to Item stops Shop.ClearShop from destroying the bought item
                        // at the next reset.
                        _nearbyItem.gameObject.tag = "Item";

                        Shop shop = FindAnyObjectByType<Shop>();
                        if (shop != null)
                        {
                            shop.RegisterBoughtItem(_nearbyItem.gameObject);
                        }
                    }
                    else
                    {
                        Debug.Log("Nicht genug Geld!");
                        return;
                    }
                }
                // These tool flags gate eating, the shovel click and the hoe click.
                if (_nearbyItem.CompareTag("Hoe"))
                {
                    _isHoldingHoe = true;
                }
                if (_nearbyItem.CompareTag("Shovel"))
                {
                    _isHoldingShovel = true;
                }
                _holdingItem = _nearbyItem;
                // Parenting keeps the current world position, so the item keeps its offset and
                // follows the player.
                _holdingItem.SetParent(transform);
                _isHoldingItem = true;
                _nearbyItem = null; // Wir haben's aufgehoben
            }
        }
        // Eating alcohol again while already drunk doesn't restart the countdown.
        if (_isDrunkAtm)
        {
            hungerBar.drunk = true;
            _drunktime -= Time.deltaTime;
        }
        if (_drunktime <= 0)
        {
            _drunktime = 10;
            hungerBar.drunk = false;
            _isDrunkAtm = false;
        }
        // nach dem essen 
        if (_hasEatenDF)
        {
            // hands of when mousewheel scroll up
            if (Input.mouseScrollDelta.y > 0)
            {
                // Stretches both pivots 3.5 times along Y and moves the held item to the extended
                // hand point.
                r_Pivot.transform.localScale = new Vector3(1f, 3.5f, 1f);
                l_Pivot.transform.localScale = new Vector3(1f, 3.5f, 1f);
                if (_isHoldingItem)
                {
                    _holdingItem.transform.position = extendedPos.transform.position;
                }
            }
            // hands are resetted if scrolled down
            else if (Input.mouseScrollDelta.y < 0)
            {
                // Scrolling down restores normal scale and moves the held item back to the normal
                // hand point.
                r_Pivot.transform.localScale = new Vector3(1, 1, 1);
                l_Pivot.transform.localScale = new Vector3(1, 1, 1);

                if (_isHoldingItem)
                {
                    _holdingItem.transform.position = normalPos.transform.position;
                }

            }
        }

        // tilemap interactions
        // changes the tile when sphaded
        if (Input.GetKeyDown(KeyCode.Mouse0) && _isHoldingShovel)
        {
            // The shovel changes the tile under the player's own position, not under the cursor.
            Vector3 pos = transform.position;
            Vector3Int tilePosition = tilemap.WorldToCell(pos);
            tilemap.SetTile(tilePosition, null);
            tilemap.SetTile(tilePosition, newTile);
        }
        // destroys the harvestable seed
        if (Input.GetKeyDown(KeyCode.Mouse0) && _isHoldingHoe && _seedToHarvest)
        {
            // _harvestItem comes from SetNearbyItem for a Harvest-tagged seed. Destroying it
            // disables the Seed, whose OnDisable spawns its drop.
            Destroy(_harvestItem.gameObject);
            _playerAudio.PlayOneShot(_seedDestroy);
            _harvestItem = null;
        }

        //wird er tot:
        if (currentHunger <= 0f)
        {

            // Time is frozen at 0, so the animation below uses unscaledDeltaTime.
            Time.timeScale = 0f;

            // On the first frame of death all six objects are hidden and the sequence restarts at
            // index 0.
            if (!deathStarted)
            {
                deathStarted = true;
                deathTimer = deathChangeInterval;

                Death0.SetActive(false);
                Death1.SetActive(false);
                Death2.SetActive(false);
                Death3.SetActive(false);
                Death4.SetActive(false);
                Death5.SetActive(false);

                deathIndex = 0;
            }

            deathTimer -= Time.unscaledDeltaTime;

            // Objects appear one at a time. With a 0.5 interval, Death0 shows at 0.5 s and Death5
            // at 3.0 s, and the index stays at 5 after that.
            if (deathTimer <= 0f)
            {
                deathTimer = deathChangeInterval;

                if (deathIndex == 0) Death0.SetActive(true);
                if (deathIndex == 1) Death1.SetActive(true);
                if (deathIndex == 2) Death2.SetActive(true);
                if (deathIndex == 3) Death3.SetActive(true);
                if (deathIndex == 4) Death4.SetActive(true);
                if (deathIndex == 5) Death5.SetActive(true);

                deathIndex++;
                if (deathIndex > 5) deathIndex = 5;
            }
        }
        // Growls once when hunger reaches 20 or less. It is re-armed only after hunger is back to
        // 20 or more, for example after eating.
        if (currentHunger <= 20 && _playonce == false)
        {
            _playerAudio.PlayOneShot(_growling);
            _playonce = true;
        }
        else if (currentHunger >= 20)
        {
            _playonce = false;
        }
    }
    /// <summary>
    /// Physics step. It uses the input that Update stored last.
    /// </summary>
    private void FixedUpdate()
    {
        // Applies movement
        _rb.linearVelocity = _input * _moveSpeed;
    }

    // for pick up item managment
    public void SetNearbyItem(Transform item)
    {
        // Harvest objects go only to the hoe target, so E can't pick them up.
        if (item.gameObject.CompareTag("Harvest"))
        {
            _harvestItem = item;
            return;
        }
        _nearbyItem = item;
    }
    public void ClearNearbyItem(Transform item)
    {
        // Clears only when the leaving item is the current candidate, so an older item leaving
        // doesn't wipe a newer one.
        if (_nearbyItem == item)
        {
            _nearbyItem = null;
        }
    }
    // checks whether it can be droped
    bool CanDropItem(Vector3 position)
    {
        // No collider on obstructorLayer within the radius means the item can be dropped.
        return Physics2D.OverlapCircle(position, dropCheckRadius, obstructorLayer) == null;
    }
    void OnDrawGizmosSelected()
    {
        if (_holdingItem != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_holdingItem.position, dropCheckRadius);
        }
    }

    void IncreaseHunger()
    {
        // Called on each day end, so hunger drains faster every day.
        hungerScaling += 0.1f;
    }
}
