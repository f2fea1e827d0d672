/*
 * Counts day time and raises _dayEnds after _dayEndsAfter seconds, or early when Space is pressed
 * after 30 seconds. Listeners raise hunger, spoil items and restock the shop.
 */
using UnityEngine;
using System;

public class GameManager : MonoBehaviour
{
    public float _dayEndsAfter;
    public float _currentDayTime;
    public event Action _dayEnds;
    void Start()
    {

    }

    void Update()
    {
        _currentDayTime += Time.deltaTime;
        if (_currentDayTime >= _dayEndsAfter)
        {
            _currentDayTime = 0f;
            _dayEnds?.Invoke();
        }
        if (Input.GetKeyDown(KeyCode.Space) && _currentDayTime >= 30)
        {
            _currentDayTime = 0;
            _dayEnds?.Invoke();
        }
    }

}
