/*
 * Runs a crop that starts already planted at a mid-growth sprite, advances one sprite every
 * _growthTime seconds, becomes harvestable at the second-to-last sprite and spoils at the last.
 * Spoiled crops are destroyed when the GameManager's day-end event fires, and disabling or
 * destroying a crop that is ripe but not spoiled spawns its drop. While resting on the farm
 * tilemap and not carried, it snaps to the centre of its cell.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class StarterCrop : MonoBehaviour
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
    private GameManager _gameManager;
    private GameObject _gm;
    public Tilemap tilemap;
    private CharacterBehaviour characterBehaviour;
    private GameObject _player;
    public bool _growFinished;

    private void OnEnable()
    {
        // Relies on Awake having already set _gameManager, since Awake runs before OnEnable.
        _gameManager._dayEnds += GotBad;
    }

    private void OnDisable()
    {
        _gameManager._dayEnds -= GotBad;
        // Update clears _drop once the crop is bad, so only a ripe, unspoiled crop spawns its drop
        // here.
        if(_currentState >= _states.Length - 2 && _drop != null)
        {
            Instantiate(_drop, transform.position, Quaternion.identity);
        }
    }

    void Awake()
    {
        _sr = GetComponent<SpriteRenderer>();
        _gm = FindFirstObjectByType<GameManager>().gameObject;
        _gameManager = _gm.GetComponent<GameManager>();
        _player = FindFirstObjectByType<CharacterBehaviour>().gameObject;
        characterBehaviour = _player.GetComponent<CharacterBehaviour>();
    }

    void Start()
    {
        // Begins at sprite index 3, so _states needs at least four entries.
        _currentState = 3;
        _wasPlanted = true;
        gameObject.tag = "Harvest";
        _currentImage = _states[_currentState];
        _sr.sprite = _currentImage;
        GameObject farms = GameObject.FindGameObjectWithTag("Farm");
        tilemap = farms.GetComponent<Tilemap>();
    }

    void Update()
    {
        if(_wasPlanted == true)
        {
            _timePassed += Time.deltaTime;
            if (_timePassed > _growthTime && _isBad == false)
            {
                _currentState++;
                _currentImage = _states[_currentState];
                _sr.sprite = _currentImage;
                _timePassed = 0;
                // Example with six sprites: index 3 moves to 4 after _growthTime and is ripe, then
                // after twice that time reaches 5 and is bad, so the ripe window lasts twice as
                // long as one growth step.
                if (_currentState == _states.Length - 2)
                {
                    _growthTime *= 2;
                    gameObject.tag = "Harvest";
                    _growFinished = true;
                }
                else if (_currentState == _states.Length - 1)
                {
                    _isBad = true;
                }
            }
            else if (_isBad == true)
            {
                _drop = null;
            }
        }
    }
    public void GotBad()
    {
        if(_isBad == true)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Farm"))
        {
            if (characterBehaviour._isHoldingItem == false)
            {
                Vector3 position = transform.position;
                Vector3Int cellPosition = tilemap.WorldToCell(position);
                transform.position = tilemap.GetCellCenterWorld(cellPosition);
                transform.rotation = new Quaternion(0, 0, 0, 0);

                if (collision.gameObject.CompareTag("Farm") && _growFinished == false)
                {
                    _wasPlanted = true;
                }
            }
        }
    }
}
