/*
 * Implements a machine that starts locked. Touching it with a ShopItem whose uniqueID equals
 * _neededId unlocks it: the sprite turns white, the first child and the key are destroyed, and a
 * sound plays. Once unlocked, a carried Drops object whose _name equals _takesIn is marked when it
 * enters the trigger. Update then destroys it and runs a timer, and after _timeItWillTake seconds
 * it spawns _drop two units to the right.
 */
using UnityEngine;

public class Converters : MonoBehaviour
{
    CharacterBehaviour characterBehaviour;
    GameObject _player;
    public string _takesIn;
    public bool _startTimer;
    public float _timer;
    public float _timeItWillTake;
    public GameObject _drop;
    public bool _couldProsses;
    public GameObject _possible;
    public GameObject _key;
    public ShopItem keyScript;
    public string _neededId;
    public bool _canBeUsed = false;
    public SpriteRenderer _spriteRenderer;
    public GameManager _gameManager;
    public GameObject _gm;
    public AudioSource _converterAudio;
    private void Start()
    {
        _player = FindFirstObjectByType<CharacterBehaviour>().gameObject;
        characterBehaviour = _player.GetComponent<CharacterBehaviour>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _converterAudio = GetComponent<AudioSource>();
    }
    private void Update()
    {
        if (_canBeUsed)
        {
            // Consumes the marked item and clears the player's holding flag so the hands count as
            // empty.
            if (_couldProsses == true && characterBehaviour._isHoldingItem == true)
            {
                _startTimer = true;
                _couldProsses = false;
                Destroy(_possible);
                characterBehaviour._isHoldingItem = false;
            }
            if (_startTimer == true)
            {
                _timer += Time.deltaTime;
                if (_timer >= _timeItWillTake)
                {
                    Instantiate(_drop, transform.position + new Vector3(2, 0, 0), Quaternion.identity);
                    _startTimer = false;
                    _timer = 0;
                }
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (_canBeUsed)
    {   
        Drops drop = collision.GetComponent<Drops>();
        // The item must be carried (a child of the player) and no conversion may be running. Any
        // other collider entering clears the pending item.
        if (drop != null && drop._name == _takesIn && _startTimer == false && collision.transform.parent == _player.transform)
        {
                _couldProsses = true;
                _possible = collision.gameObject;
            }
        else
        {
                _couldProsses = false;
                _possible = null;
            }
        }
        // The key check runs whether or not the machine is already unlocked.
        ShopItem key = collision.gameObject.GetComponent<ShopItem>();
        if (key != null && key.uniqueID == _neededId)
        {
            _canBeUsed = true;
            _spriteRenderer.color = Color.white;
            Destroy(gameObject.transform.GetChild(0).gameObject);
            Destroy(collision.gameObject);
            characterBehaviour._isHoldingItem = false;
            _converterAudio.Play();
        }
    }
}
