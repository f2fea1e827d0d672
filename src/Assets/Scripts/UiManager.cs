/*
 * Shows money and day count on the HUD and death screen, counting days through the GameManager's
 * day-end event and reloading the first scene on request.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class UiManager : MonoBehaviour
{
    public int moneyCount;
    public Text moneyText;
    public int dayCount;
    public Text dayText;
    private GameManager gameManager;
    public TextMeshProUGUI deathText;

    private void OnEnable()
    {
        gameManager._dayEnds += UpdateDayCounter;
    }

    private void OnDisable()
    {
        gameManager._dayEnds -= UpdateDayCounter;
    }
    private void Awake()
    {
        gameManager = FindAnyObjectByType<GameManager>();
    }

    private void Update()
    {
        moneyText.text = " : " + moneyCount.ToString();
        dayText.text = "Day: " + dayCount.ToString();
        deathText.text = "Days Survived: " + dayCount.ToString();
    }

    private void UpdateDayCounter()
    {
        dayCount++;
    }

    public void ReloadMenu()
    {
        // Time.timeScale persists across scene loads, so it is reset to normal first.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
