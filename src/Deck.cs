/*
 * Spawns cards with a flip animation, keeps them in a list and slides each new one out along
 * pushDir until limit cards are shown. A spawned card is parked off-screen with its collider off,
 * StartFlip plays the deck clip, CallSpawnCard flips the card, and the card's SpawnDeckReset calls
 * Reset to push it into place. GetCards and GetCardTypes write the list as comma-led strings that
 * LoadCard reads back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Deck : MonoBehaviour
{

    public Transform body;

    [Header("Spawning Controls")]
    [Tooltip("How many Cards to spawn")]
    public int limit = 2;
    [HideInInspector]
    public int count = 0;
    [Tooltip("Which direction to move newly spawned cards in")]
    public Vector3 pushDir = new Vector3(1.5f, 0, 0);

    Animator anim;
    Card lastCard = null;
    /// <summary>
    /// The front entry is the card offered for discard; SpawnCard() drops it.
    /// </summary>
    List<Card> cards = new List<Card>();

    public void Init()
    {
        anim = GetComponent<Animator>();
    }

    public void StartFlip()
    {
        GameManager.instance.IsSpawnDeckAnimating = true;
        anim.Play("Flip Spawn");
    }

    public void CallSpawnCard()
    {
        lastCard.SpawnFlip();
    }

    /// <summary>
    /// Restores the deck's scale. While fewer than limit cards are out, it pushes the newest one
    /// and lets GameManager decide on further spawns.
    /// </summary>
    public void Reset()
    {
        body.localScale = new Vector3(1, 1, 1);
        if (cards.Count < limit)
        {
            PushCard();
            GameManager.instance.DeckSpawnCheck(this);
        }
    }

    /// <summary>
    /// Slides the newest card by pushDir times its list position plus one, so with the default
    /// pushDir the second card moves 3 units. ChangeOrder with its own order lifts it 3 sorting
    /// layers.
    /// </summary>
    public void PushCard()
    {
        lastCard.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        lastCard.Translate(pushDir * (cards.IndexOf(lastCard) + 1));
        lastCard.ChangeOrder(lastCard.order);
    }

    /// <summary>
    /// After the front card leaves, the newest card is pushed along.
    /// </summary>
    public void SpawnCard()
    {
        cards.RemoveAt(0);
        PushCard();
    }

    public void SpawnCard(GameObject cardPrefab, int val)
    {
        GameObject go = Instantiate(cardPrefab, transform.position, Quaternion.identity);
        lastCard = go.GetComponent<Card>();
        lastCard.InitValue(val, this, Singleton<LevelSystem>.Instance.GetCardTypeToSpawn());
        cards.Add(lastCard);
        // Parked far to the right with its collider off until the flip brings it in.
        go.transform.position = new Vector3(100, 1, 1);
        go.GetComponent<BoxCollider2D>().enabled = false;
        StartFlip();
    }

    //   Used to Load Saved Cards
    public void LoadCard(GameObject cardPrefab, string[] vals, int index, string[] types = null, int typeIndex = 1)
    {
        GameObject go = Instantiate(cardPrefab, transform.position, Quaternion.identity);
        lastCard = go.GetComponent<Card>();
        int cardType;
        // Reading starts at index 1 because GetCardTypes output begins with a comma, so element 0
        // of the split is empty. Each call loads one card and recurses until limit, and only the
        // last card is left without a collider.
        int.TryParse(types[typeIndex], out cardType);
        lastCard.InitValue(int.Parse(vals[index]), this, (CardType)cardType);
        cards.Add(lastCard);
        if (cards.Count < limit)
        {
            PushCard();
            LoadCard(cardPrefab, vals, index + 1, types, typeIndex + 1);
        }
        else
        {
            go.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    public void ClearCardsList()
    {
        cards.Clear();
    }

    public Transform Discard()
    {
        return cards[0].transform;
    }


    public int GetCardValue()
    {
        if (lastCard != null)
        {
            return lastCard.value;
        }
        else
        {
            return 1;
        }
    }

    public string GetCards()
    {
        if (cards.Count > 0)
        {
            string bigString = string.Empty;
            for (int i = 0; i < cards.Count; i++)
            {
                bigString += "," + cards[i].value;
            }
            return bigString;
        }
        // An empty deck saves as "1" for values and ",-1,-1" for types.
        return "1";
    }

    public string GetCardTypes()
    {
        if (cards.Count > 0)
        {
            string bigString = string.Empty;
            for (int i = 0; i < cards.Count; i++)
            {
                bigString += "," + ((int)cards[i].Type);
            }
            return bigString;
        }
        return ",-1,-1";
    }
}
