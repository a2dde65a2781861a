/*
 * Card is one playing card that is dragged onto columns, merges with matching cards and clears its
 * column once its value passes 10. Cards form a chain through cardAbove, which holds the card this
 * one was attached onto, so a column can be walked card by card from its top. Merging runs as a
 * sequence of animations. CheckMergeCard moves the dropped card onto its target and plays the move
 * clip, PassToCardAbove shrinks the target and removes this card, FinishMerge raises the value,
 * and CheckMergeAbove repeats the check one step further along the chain. Column locks, slot
 * transforms and column sizes live in GameManager and are updated along the way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Card : MonoBehaviour
{

    /// <summary>
    /// Indexed by value - 1, so it needs an entry for every value a card can reach.
    /// </summary>
    public Color[] cardColors;
    public Sprite[] cardNumbers;
    public CardType Type = CardType.Normal;

    public int value = 1;

    [Header("Coding values, do not modify")]
    public ContactFilter2D collideLayers;

    [Header("Animation Controls")]
    [Tooltip("How much the increase the anim speed for each card merged, note, some animations are longer and will not show too much change")]
    public float animSpeedUp = 0.4f;

    [Tooltip("Where to move the cards when putting them on top")]
    public Vector3 attachOffset;

    [Header("Explosion Controls")]
    public bool enableExplode = true;
    [Tooltip("How long to wait between each card when doing a Column clear")]
    public float clearWaitTime = 0.5f;

    [Tooltip("What size to shrink the box to, used so that you need to have most of the card over another to place down")]
    public Vector2 boxSize;
    /// <summary>
    /// Sorting order of the body sprite; the border sits one above it and the text two above it.
    /// </summary>
    public int order = 0;
    public int baseNumber = 2;

    /// <summary>
    /// Position in the column; a card attached onto one at Index n gets n + 1.
    /// </summary>
    public int Index = 0;
    /// <summary>
    /// -1 while the card is not in any column; it also gates the drop glow and the column index
    /// bookkeeping.
    /// </summary>
    public int column = -1;
    [HideInInspector]
    public int multiplier = 1;
    [HideInInspector]
    public bool activated = false;
    public SpriteRenderer cardDropGlow;
    public GameObject cardBack;
    public GameObject Explosion;
    [HideInInspector]
    public Card cardAbove = null;
    public Deck spawnDeck = null;
    int loseOrder = -10;

    public SpriteRenderer WildCardSprite;
    public SpriteRenderer PowerUpIcon;
    public CardType MergingCardType = CardType.Normal;
    public SpriteRenderer body;
    public SpriteRenderer border;
    public SpriteRenderer text;

    /// <summary>
    /// The card this one is merging into, kept between CheckMergeCard and PassToCardAbove.
    /// </summary>
    Card passCard;
    /// <summary>
    /// Where Reset returns the card; updated on placement and by Translate.
    /// </summary>
    Vector3 defaultPosition;
    Animator anim;

    void Awake()
    {
        defaultPosition = transform.localPosition;
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        // Refreshes sprites and colors for a card placed in the scene with its serialized value.
        SetValue(value);
    }

    public void InitValue(int v, Deck d, CardType type = CardType.Normal)
    {
        anim = GetComponent<Animator>();
        Type = type;
        SetValue(v);
        spawnDeck = d;
    }

    public void SetValue(int v)
    {
        value = v;
        UpdateValue();
        loseOrder = GameManager.instance.loseOrder;
    }

    public void SpawnFlip()
    {
        anim.Play("Card Flip Spawn");
    }   

    /// <summary>
    /// Ends the spawn flip: ResetAnim clears GameManager.IsSpawnDeckAnimating, and the spawning
    /// deck then pushes and refills.
    /// </summary>
    public void SpawnDeckReset()
    {
        ResetAnim();
        if(spawnDeck != null)
        {
            spawnDeck.Reset();
        }
    }

    public void StartMerge()
    {
        anim.Play("Card Move Up");
    }

    /// <summary>
    /// Removes this card once its merge animation ends, after telling the target to shrink.
    /// </summary>
    public void PassToCardAbove()
    {
        passCard.Meld();
        RemoveCard();
    }

    public void Meld()
    {
        if(anim != null)
        {
            anim.Play("Card Shrink");
        }
    }

    public void FinishMerge()
    {
        // IncrementValue runs before the grow clip so the grown card already shows the new value.
        IncrementValue();
        anim.Play("Card Grow");
    }

    public void ResetAnim()
    {
        GameManager.instance.IsSpawnDeckAnimating = false;
        anim.Play("Card Idle");
    }

    /// <summary>
    /// Continues a chain after a merge: the next card gets a faster animation and a multiplier one
    /// higher, then this card is checked for a merge into it. With no next card the column is
    /// unlocked. Example: with animSpeedUp 0.4, a card at speed 1.4 and multiplier 2 gives the next
    /// card speed 1.8 and multiplier 3.
    /// </summary>
    public void CheckMergeAbove()
    {
        if(cardAbove != null)
        {
            if(cardAbove.anim)
            {
                cardAbove.anim.speed = anim.speed + animSpeedUp;
            }
            cardAbove.multiplier = multiplier + 1;
            CheckMergeCard(cardAbove, false);

            // Only this card is reset; the chain's count has already moved on to cardAbove.
            multiplier = 1;
            if(anim)
            {
                anim.speed = 1.0f;
            }
        }
        else
        {
            GameManager.instance.lockCards[column] = false;
        }

        CheckFlip();
    }

    public void GameOver()
    {
        StartFlipCard();
    }

    void CheckFlip()
    {
        // With baseNumber 2, value 11 is 2048; reaching it clears the whole column, starting with
        // this card.
        if (value > 10)
        {
            if (cardAbove != null)
            {
                cardAbove.ReactivateBox();
                cardAbove.cardDropGlow.enabled = false;
            }
            // Zero so the first card flips at once; the cards below keep their own wait times.
            clearWaitTime = 0.0f;
            StartClearRow();
            StartFlipCard();
        }
    }

    void StartFlipCard()
    {
        anim.Play("Card Flip");
    }

    /// <summary>
    /// Replaces the card with a card back that plays the explosion at the same sorting order and in
    /// the same color. Cards of value 10 or more also unlock the column and raise the multiplier,
    /// unless the game has ended.
    /// </summary>
    void FlipCard()
    {
        GameObject go = Instantiate(cardBack, transform.position, Quaternion.identity);
        go.GetComponent<CardBack>().StartExplode(order, body.color);
        if (value > 9 && !GameManager.instance.endGame)
        {
            GameManager.instance.lockCards[column] = false;
            GameManager.instance.IncrementMultiplier();
        }
        RemoveCard();
    }

    public void StartClearRow()
    {
        StartCoroutine(ClearRow());
    }

    /// <summary>
    /// Flips this card after the wait and then starts the same step on the next card down the
    /// chain, so the column empties one card per clearWaitTime. A card without an Animator ends the
    /// walk by turning its collider back on and hiding its glow.
    /// </summary>
    IEnumerator ClearRow()
    {
        yield return new WaitForSeconds(clearWaitTime);
        if (anim)
        {
            StartFlipCard();
            cardAbove.StartClearRow();
        } else{
            ReactivateBox();
            cardDropGlow.enabled = false;
        }
        
    }

    /// <summary>
    /// Adds baseNumber^value × multiplier to the score. Example: baseNumber 2, value going from 4
    /// to 5, multiplier 2 gives 32 × 2 = 64. At 12 and above the value still rises, but the score
    /// and sprites are left alone. An Undo card, or a merge with one, turns Normal. A Wild card
    /// takes the type of the card merged into it. The multiplier popup appears only when the
    /// multiplier is above 1.
    /// </summary>
    public void IncrementValue()
    {
        if (multiplier > 1)
        {
            GameManager.instance.SpawnMultiplier(multiplier, transform.position);
        }
        value++;
        if (value < 12)
        {
            GameManager.CheckHighestValue(value);
            GameManager.instance.ChangeScore(TrueValue() * multiplier);
            if (Type == CardType.Undo || MergingCardType == CardType.Undo)
            {
                Type = CardType.Normal;
            }
            if (Type == CardType.Wild)
            {
                Type = MergingCardType;
            }
            UpdateValue();
            ReactivateBox();
        }
    }

    public void UpdateValue()
    {
        // Zero or negative values leave the visuals untouched.
        if (value > 0)
        {
            // Wild cards hide the number by setting the text alpha to 0.
            if (Type == CardType.Wild)
            {
                body.sprite = GameManager.instance.WildCardSprite;
                text.color = new Color(1, 1, 1, 0);
                body.color = Color.white;
            }
            else
            {
                body.sprite = GameManager.instance.CardSprite;
                text.color = new Color(1, 1, 1, 1);
                body.color = cardColors[(value - 1)];
                text.sprite = cardNumbers[(value - 1)];
            }

            if (Type == CardType.Normal)
            {
                PowerUpIcon.sprite = null;
            }
            if (Type == CardType.Undo)
            {
                PowerUpIcon.sprite = GameManager.instance.UndoIcon;
            }
            if (Type == CardType.Rocky)
            {
                PowerUpIcon.sprite = GameManager.instance.RockyIcon;
            }
            if (Type == CardType.Bomby)
            {
                PowerUpIcon.sprite = GameManager.instance.BombyIcon;
            }

            // Shifts the number sprite by face value: 32 moves to x -0.6, 256 to -0.4 and 2048 to
            // -0.2, while 10 and below keep their x.
            if (TrueValue() > 1000)
            {
                text.transform.localPosition = new Vector3(-0.2f, text.transform.localPosition.y, text.transform.localPosition.z);
            }
            else if (TrueValue() > 100)
            {
                text.transform.localPosition = new Vector3(-0.4f, text.transform.localPosition.y, text.transform.localPosition.z);
            }
            else if (TrueValue() > 10)
            {
                text.transform.localPosition = new Vector3(-0.6f, text.transform.localPosition.y, text.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Called on the dropped card with the card it lands on. It merges when the values match, when
    /// the target is Wild, or when this card is Wild and the target has a value above 0; a Wild
    /// target first copies this card's value. Otherwise this card attaches onto the target at
    /// attachOffset, disables the target's collider and becomes the column's slot.
    /// </summary>
    public void CheckMergeCard(Card card, bool animate)
    {
        if (card.value == value || card.Type == CardType.Wild || (Type == CardType.Wild && card.value > 0))
        {
            if (Global.instance != null) Global.instance.vibration.VibrateMerge();
            if (card.value == value)
            {
                if (Global.instance != null) Global.instance.sound.MergeDefault();
                Debug.Log("PLayed Card");
            }
            // Merging an Undo card grants an undo and lets the level system spawn another one.
            if (card.Type == CardType.Undo || Type == CardType.Undo)
            {
                Singleton<LevelSystem>.Instance.UndoSpawned = false;
                GameManager.instance.AddUndo();
            }
            if (card.Type == CardType.Wild)
            {
                card.value = value;
            }
            if (Type == CardType.Wild)
            {
                if (Global.instance != null) Global.instance.sound.MergeWildCard();
            }
            passCard = card;
            ReactivateAboveBox();
            // Jumps onto the target so the merge animation plays from there.
            transform.position = card.transform.position;
            // IncrementValue reads this to settle a Wild target's new type.
            card.MergingCardType = Type;
            if (GameManager.instance.MergeExplosions)
            {
                GameObject go = Instantiate(Explosion, transform.position, Quaternion.identity);
                go.GetComponent<Explosion>().Explode(cardColors[(value - 1)]);
            }
            StartMerge();
        }
        else
        {
            ReactivateAboveBox();
            cardAbove = card;
            card.DeactivateBox();
            // A Discard-tagged target puts the card at index 1 with order 0 and skips the column
            // bookkeeping.
            if (cardAbove.tag != "Discard")
            {
                if (Global.instance != null)
                {
                    Global.instance.vibration.VibrateNoMerge();
                    Global.instance.sound.NoMerge();
                }
                // Sorting order steps by 3 per card: on a card of order 6 this one gets 9, with
                // its border at 10 and its text at 11.
                UpdateOrder(card.order);
                this.column = card.column;
                // May trigger CheckGameOver when the column reaches MaxColumnSize.
                SetColumnIndex(card.Index + 1);
                GetComponent<BoxCollider2D>().size = boxSize;
                GameManager.instance.slots[this.column] = this.transform;
            }
            else
            {
                SetColumnIndex(1);
                ChangeOrder(-3);
            }
            transform.position = card.transform.position + card.attachOffset;
            // Sets the spot Reset returns the card to.
            defaultPosition = transform.position;
            multiplier = 1;
            if (column >= 0) GameManager.instance.lockCards[column] = false;
            if (animate)
            {
                anim.SetTrigger("Place");
            }
        }
    }

    /// <summary>
    /// Records the column's height in GameManager.ColumnSize and asks for a game-over check once
    /// Index reaches MaxColumnSize; cards outside a column are ignored.
    /// </summary>
    public void SetColumnIndex(int index)
    {
        if (column < 0) return;
        Index = index;
        GameManager.instance.ColumnSize[column] = Index;
        if (Index >= GameManager.instance.MaxColumnSize)
        {
            GameManager.instance.CheckGameOver();
        }
    }

    public void UpdateOrder(int o)
    {
        ChangeOrder(o);
    }

    /// <summary>
    /// Body, border and text take order, order + 1 and order + 2, and the wild sprite stays fixed
    /// at 6.
    /// </summary>
    public void ChangeOrder(int o)
    {
        order = o + 3;
        body.sortingOrder = order;
        border.sortingOrder = order + 1;
        text.sortingOrder = order + 2;
        PowerUpIcon.sortingOrder = order + 2;
        cardDropGlow.sortingOrder = order + 2;
        WildCardSprite.sortingOrder = 6;
    }

    public void Activate()
    {
        activated = true;
        gameObject.layer = 8;
    }

    /// <summary>
    /// Puts a card back where it was and turns off the linked card's collider and glow.
    /// </summary>
    public void Reset()
    {
        transform.position = defaultPosition;

        activated = false;
        cardDropGlow.enabled = false;

        if (cardAbove)
        {
            cardAbove.DeactivateBox();
            cardAbove.cardDropGlow.enabled = false;
        }
    }

    public Deck GetSpawnDeck()
    {
        return spawnDeck;
    }

    /// <summary>
    /// Also restores the reduced boxSize that later drop tests use.
    /// </summary>
    public void DeactivateBox()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<BoxCollider2D>().size = boxSize;
    }

    /// <summary>
    /// Needs a valid column, because it registers this card as that column's slot.
    /// </summary>
    public void ReactivateBox()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        GameManager.instance.slots[this.column] = this.transform;
    }

    public void ReactivateAboveBox()
    {
        if (cardAbove != null)
        {
            cardAbove.ReactivateBox();
        }
    }

    /// <summary>
    /// baseNumber raised to value; for base 2, a card of value 6 is worth 64.
    /// </summary>
    public int TrueValue()
    {
        return (int)Mathf.Pow(baseNumber, value);
    }

    /// <summary>
    /// defaultPosition moves at once, so a Reset during the glide targets the final spot.
    /// </summary>
    public void Translate(Vector3 dir)
    {
        StartCoroutine(Lerper(this.transform.position + dir));
        defaultPosition += dir;
    }

    /// <summary>
    /// Each fixed step covers 8 × deltaTime of the remaining gap, and a new coroutine continues
    /// until the card is within 0.1 units. It stops there rather than snapping onto the target.
    /// </summary>
    IEnumerator Lerper(Vector3 targetPosition)
    {
        bool run = true;
        this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, Time.deltaTime * 8.0f);
        if (Vector3.Distance(this.transform.position, targetPosition) < (0.1f))
        {
            run = false;
        }
        yield return new WaitForFixedUpdate();
        if (run)
        {
            StartCoroutine(Lerper(targetPosition));
        }
    }

    public Vector3 GetDefaultPosition()
    {
        return defaultPosition;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Only cards already in a column light up when something touches them.
        if (column != -1)
        {
            cardDropGlow.enabled = true;
            if (Global.instance != null)
            {
                Global.instance.vibration.VibrateOuterGlow();//button feeling feedback
                Global.instance.sound.OuterGlow();
            }
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        cardDropGlow.enabled = false;
    }

    void RemoveCard()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Walks the chain recursively and lists values from the deepest card up, each after a comma.
    /// The card at the end of the chain, which has no link, adds nothing. Example: with A unlinked,
    /// B on A and C on B, C returns ",B,C".
    /// </summary>
    public string CollectColumn()
    {
        string bigString = string.Empty;
        if (cardAbove != null)
        {
            bigString = cardAbove.CollectColumn() + "," + value;
        }
        return bigString;
    }
    /// <summary>
    /// Same walk as CollectColumn, but writes each card's type as its enum integer.
    /// </summary>
    public string CollectColumnTypes()
    {
        string bigString = string.Empty;
        if (cardAbove != null)
        {
            bigString = cardAbove.CollectColumnTypes() + "," + ((int)Type);
        }
        return bigString;
    }
}
