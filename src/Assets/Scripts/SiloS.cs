/*
 * Stores one kind of crop in a silo that stays locked until a matching key item touches it.
 * Trigger callbacks drive everything: a carried drop whose name matches _takesIn is absorbed and
 * counted, a ShopItem with the needed ID unlocks the silo, and overlap with the player's
 * PickUpZone sets the flag that Update reads to release one crop per Q press. The GameManager's
 * day-end event is subscribed in OnEnable to refresh the cached key reference.
 */
using UnityEngine;

public class SiloS : MonoBehaviour
{
    private CharacterBehaviour characterBehaviour;
    private GameObject _player;
    public string _takesIn;
    public int _storageSize;
    /// <summary>
    /// Only decremented while above zero and only incremented while below _storageSize.
    /// </summary>
    [SerializeField] private int _stored;
    public GameObject _takenCrop;
    public bool _takeOut;

    public GameObject _key;
    public ShopItem keyScript;
    public string _neededId;
    public bool _canBeUsed;

    public SpriteRenderer _spriteRenderer;
    public GameManager _gameManager;
    public GameObject _gm;

    public bool _couldTakeOut;

    public AudioSource _siloAudio;
    private void Start()
    {
        _player = FindFirstObjectByType<CharacterBehaviour>().gameObject;
        characterBehaviour = _player.GetComponent<CharacterBehaviour>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _siloAudio = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        // Looked up here rather than in Start because OnEnable runs before Start and needs the
        // reference to subscribe.
        _gm = FindFirstObjectByType<GameManager>().gameObject;
        _gameManager = _gm.GetComponent<GameManager>();
        _gameManager._dayEnds += SearchKey;
    }

    private void OnDisable()
    {
        _gameManager._dayEnds -= SearchKey;
    }

    private void Update()
    {
        if (_couldTakeOut && Input.GetKeyDown(KeyCode.Q) && _stored > 0)
        {
            // Spawns the crop two units to the right of the silo, one per Q press.
            Instantiate(_takenCrop, transform.position + new Vector3(2f, 0f), Quaternion.identity);
            _stored = _stored - 1;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(_canBeUsed == true)
        {
            Drops drop = collision.GetComponent<Drops>();

            // The parent check accepts only a drop the player is currently carrying, not one lying
            // loose.
            if (drop != null && drop._name == _takesIn && collision.transform.parent == _player.transform)
            {
                if (_stored < _storageSize)
                {
                    _stored = _stored + 1;
                    // Clears the player's holding flag because the carried object is destroyed
                    // next.
                    characterBehaviour._isHoldingItem = false;
                    Destroy(collision.gameObject);
                }
            }
        }
        
        ShopItem key = collision.gameObject.GetComponent<ShopItem>();

        if (key != null)
        {
            if(key.uniqueID == _neededId)
            {
                _canBeUsed = true;
                _spriteRenderer.color = Color.white;
                Destroy(gameObject.transform.GetChild(0).gameObject);
                Destroy(collision.gameObject);
                characterBehaviour._isHoldingItem = false;
                _siloAudio.Play();
            }
        }

    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(_canBeUsed == true)
        {
            if (collision.CompareTag("PickUpZone"))
            {
                _couldTakeOut = true;
            }
        }
        
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PickUpZone"))
        {
            _couldTakeOut = false;
        }
    }

    public void SearchKey()
    {
        _key = FindAnyObjectByType<ShopItem>().gameObject;
        keyScript = _key.GetComponent<ShopItem>();
    }
}
