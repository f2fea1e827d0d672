/*
 * A seed that grows through a sprite sequence and then spoils. Dropped onto a Farm-tagged collider
 * while the player's hands are empty, it snaps to the tile centre and starts growing. At the
 * second-to-last sprite it is tagged Harvest so the hoe can destroy it, and at the last sprite it
 * is marked bad. When disabled at a ripe stage it spawns its drop. A bad seed has its drop removed
 * and is destroyed at the next day end.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Seed : MonoBehaviour
{
    public string _name;
    public Sprite[] _states;
    public Sprite _currentImage;
    public int _currentState;
    public float _growthTime;
    public float _timePassed;
    public bool _isBad;
    public bool _wasPlanted;
    public GameObject _drop;
    public SpriteRenderer _sr;
    GameManager _gameManager;
    GameObject _gm;
    public Tilemap tilemap;
    CharacterBehaviour characterBehaviour;
    GameObject _player;
    public bool _growFinished;
    public bool _canIt;
    public AudioSource _audioSource;
    void OnEnable()
    {
        _gameManager._dayEnds += GotBad;
    }
    void OnDisable()
    {
        _gameManager._dayEnds -= GotBad;
        // Example: with 5 sprites, states 3 and 4 count as ripe, but a bad seed has already
        // cleared _drop.
        if (_currentState >= _states.Length - 2 && _drop != null)
        {
            Instantiate(_drop, transform.position, Quaternion.identity);
        }
    }
    private void Awake()
    {
        _sr = GetComponent<SpriteRenderer>();
        _gm = FindFirstObjectByType<GameManager>().gameObject;
        _gameManager = _gm.GetComponent<GameManager>();
        _player = FindFirstObjectByType<CharacterBehaviour>().gameObject;
        characterBehaviour = _player.GetComponent<CharacterBehaviour>();
        _audioSource = _player.GetComponent<AudioSource>();
    }
    void Start()
    {
        _currentState = 0;
        _currentImage = _states[_currentState];
        _sr.sprite = _currentImage;
        _canIt = true;
        // The tilemap is looked up by the Farm tag so snapping uses the farm grid.
        GameObject farms = GameObject.FindGameObjectWithTag("Farm");
        tilemap = farms.GetComponent<Tilemap>();
    }
    void Update()
    {
        // prosses of growing
        if (_wasPlanted)
        {
            // On the first planted frame the sprite moves from state 0 to state 1 at once.
            if (_canIt)
            {
                _currentState++;
                _currentImage = _states[_currentState];
                _sr.sprite = _currentImage;
                _canIt = false;
            }
            _timePassed += Time.deltaTime;
            if (_timePassed > _growthTime && !_isBad)
            {

                _currentState++;
                _currentImage = _states[_currentState];
                _sr.sprite = _currentImage;
                _timePassed = 0;
                // Ripe: growth time doubles, so it stays harvestable twice as long before it
                // spoils. Example with 5 sprites: 1 to 2 to 3 (ripe), then 4 (bad).
                if (_currentState == _states.Length - 2)
                {
                    _growthTime *= 2;
                    gameObject.tag = "Harvest";
                    _growFinished = true;
                    return;
                }
                if (_currentState == _states.Length - 1)
                {
                    _isBad = true;
                    return;
                }
            }
            else if (_isBad)
            {
                // A bad seed leaves nothing behind when it is destroyed.
                _drop = null;
            }
        }
    }
    public void GotBad()
    {
        if (_isBad)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // could be planted
        if (collision.gameObject.CompareTag("Farm") && characterBehaviour._isHoldingItem == false)
        {
            Vector3 pos = transform.position;
            Vector3Int cellPos = tilemap.WorldToCell(pos);
            transform.position = tilemap.GetCellCenterWorld(cellPos);
            transform.rotation = new Quaternion(0, 0, 0, 0);
            // Planting happens only once, and never after the seed is fully grown. Untagging it
            // stops PickupTrigger from offering it for pickup.
            if(collision.gameObject.CompareTag("Farm") && _growFinished == false && _wasPlanted == false)
            {
                _wasPlanted = true;
                _audioSource.Play();
                gameObject.tag = "Untagged";
            }
        }
    }
}
