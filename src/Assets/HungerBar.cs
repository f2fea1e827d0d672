/*
 * Shows hunger on a UI slider. CharacterBehaviour calls SetMaxHunger once and SetHunger every
 * frame. Normally the fill colour comes from the gradient at the fill fraction. While drunk is
 * set, the colour instead jumps to a random rainbow colour every colorChangeInterval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HungerBar : MonoBehaviour
{
    public Slider slider;
    public Gradient gradient;
    public Image fill;
    [Header("Rainbow Settings")]
    public float colorChangeInterval = 0.01f;
    private Color[] rainbowColors =
    {
        Color.red,
        Color.yellow,
        Color.green,
        Color.cyan,
        Color.blue,
        Color.magenta
    };
    public bool drunk;
    private float colorTimer;
    private Color currentRainbowColor;

    public void SetMaxHunger(float hunger)
    {
        slider.maxValue = hunger;
        slider.value = hunger;
        fill.color = gradient.Evaluate(1f);
    }

    public void SetHunger(float hunger)
    {
        slider.value = hunger;
        if (drunk == false)
        {
            // Example: hunger 25 of 100 gives normalizedValue 0.25, so the colour is taken a
            // quarter of the way along the gradient.
            fill.color = gradient.Evaluate(slider.normalizedValue);
        }
        else
        {
            // This timer advances only when SetHunger is called, which happens once per frame.
            colorTimer -= Time.deltaTime;
            if (colorTimer <= 0f)
            {
                colorTimer = colorChangeInterval;
                currentRainbowColor = rainbowColors[Random.Range(0, rainbowColors.Length)];
            }

            fill.color = currentRainbowColor;
        }
       
    }
}
