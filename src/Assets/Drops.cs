/*
 * Tags a produced item with _name, which Converters match against _takesIn. Every item spoils at
 * each day end: GotBad destroys it and clears the player's holding flag if it was carried.
 */
using UnityEngine;

public class Drops : MonoBehaviour
{
    GameManager _gameManager;
    public GameObject _player;
    public CharacterBehaviour characterBehaviour;
    public string _name;
    GameObject _gm;
    void OnEnable()
    {
        _gameManager._dayEnds += GotBad;
    }
    void OnDisable()
    {
        _gameManager._dayEnds -= GotBad;
    }

    private void Awake()
    {
        _gm = FindFirstObjectByType<GameManager>().gameObject;
        _gameManager = _gm.GetComponent<GameManager>();
    }
    void Start()
    {
        _player = FindFirstObjectByType<CharacterBehaviour>().gameObject;
        characterBehaviour = _player.GetComponent<CharacterBehaviour>();
    }
    public void GotBad()
    {
        Destroy(gameObject);
        // Destroy takes effect after the current frame, so the parent is still readable here.
        if (transform.parent == _player.transform)
        {
            characterBehaviour._isHoldingItem = false;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }

}
