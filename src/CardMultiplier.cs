/*
 * Shows the score multiplier as a card. A value above 1 reveals the colored body and hides the
 * Inactive sprite, while 1 or less does the reverse. UpdateValue saves every value above 0 to
 * PlayerPrefsManager; IncrementMultiplier calls it only for values above 1.
 */
using UnityEngine;

public class CardMultiplier : MonoBehaviour
{

    public Color[] cardColors;
    [HideInInspector]
    public int multiplier = 1;

    public SpriteRenderer cardDropGlow;
    [HideInInspector]
    public bool activated = false;
    [HideInInspector]
    public Card cardAbove = null;

    public SpriteRenderer Inactive;
    public SpriteRenderer body;
    public SpriteRenderer border;
    public SpriteRenderer text;
    public TextMesh score;

    public void SetMultiplier(int m)
    {
        multiplier = m;
        if(multiplier > 1)
        {
            Inactive.enabled = false;
            body.gameObject.SetActive(true);
        }
        else
        {
            Inactive.enabled = true;
            body.gameObject.SetActive(false);
        }
        UpdateValue();
    }

    public void IncrementMultiplier()
    {
        multiplier++;
        if(multiplier > 1)
        {
            Inactive.enabled = false;
            body.gameObject.SetActive(true);
            UpdateValue();
        }
    }

    public void UpdateValue()
    {
        if (multiplier > 0)
        {
            // Colors wrap every 11 steps, so 12 uses the same color as 1; cardColors needs 11
            // entries.
            body.color = cardColors[multiplier % 11];
            score.text = multiplier + " x";
            PlayerPrefsManager.SetMultiplier(multiplier);
        }
    }

    void RemoveCard()
    {
        Destroy(this.gameObject);

    }
}
