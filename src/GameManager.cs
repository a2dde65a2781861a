/*
 * Runs one game of a column card-merging game from a single scene component. Start restores a
 * saved board or deals a fresh one. Each frame, Update turns mouse or touch drags into card drops,
 * and writes the board back on pause or quit. An accepted drop calls Advance, which pushes a board
 * snapshot into a two-deep undo history. Merge points, level XP and a deck refill follow the drop.
 * Spawned card values come from weighted thresholds scaled by the static highestValue. When every
 * column count reaches MaxColumnSize, the game either offers one video-rewarded second chance or
 * runs the explode-and-lose sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Awake assigns this on every load, so the component that wakes last is the one other code
    /// reaches.
    /// </summary>
    public static GameManager instance { get; set; }

    // Level System
    public LevelSystem lvlSys;
    /// <summary>
    /// Only RestartGame uses this, calling its LoadGame after the save has been blanked.
    /// </summary>
    public LevelManager LvlMan;
    /// <summary>
    /// Start ignores a loaded save whose Version is below this value and begins fresh at level 1.
    /// Every save written here is stamped with this value.
    /// </summary>
    public int SaveFileVersion;

    // UI
    [Header("UI Components")]
    public Text[] scoreText;
    /// <summary>
    /// UpdateScore rewrites every label in scoreText and highScoreText, so more labels only need
    /// adding to these arrays.
    /// </summary>
    public Text[] highScoreText;

    // Panels
    public RectTransform gamePanel;
    public RectTransform pausePanel;
    /// <summary>
    /// Start hides this panel, and ShowSecondChanceUI is the only place here that toggles it.
    /// </summary>
    public RectTransform secondChance;

    // Objects
    public GameObject cardPrefab;
    /// <summary>
    /// SpawnMultiplier instantiates this prefab and activates its Multiplier with the merge count.
    /// </summary>
    public GameObject multiplierPrefab;

    /// <summary>
    /// Holds the live multiplier that GetMultiplier returns. Start sets it from the multiplier
    /// stored through PlayerPrefsManager.
    /// </summary>
    public CardMultiplier cardMultiplierSlot;
    /// <summary>
    /// Each entry is the card that new cards in that column are placed from, starting at the
    /// column's root. LoadCards, CollectCards and SecondChanceReset all begin from these entries,
    /// and Undo rewinds them to defaultSlots.
    /// </summary>
    public Transform[] slots = new Transform[4];

    // Undo
    public UndoButton UndoButton;
    public Sprite UndoIcon;
    public Sprite RockyIcon;
    public Sprite BombyIcon;
    public Sprite CardSprite;
    public Sprite WildCardSprite;

    /// <summary>
    /// With moveCards on, an already activated card can be picked up again, and its TrueValue times
    /// the multiplier is taken off the score. With it off, only unplayed cards, or cards whose
    /// cardAbove is tagged Hold, can be dragged.
    /// </summary>
    [Header("Game Controls")]
    [Tooltip("Determines if cards can be moved once they've been set down")]
    public bool moveCards;
    /// <summary>
    /// Update eases the shown score by deltaTime times this factor. At 0.5 and 60 fps, each frame
    /// closes about 0.8% of the remaining gap, and the score snaps to the target once within 1.
    /// </summary>
    [Tooltip("This is used to determine how quickly the score ticks up to it's desired value")]
    public float scoreSmoothDamp = 0.5f;
    /// <summary>
    /// When set, every accepted drop also calls SpawnCardBoard, which drops a weighted random card
    /// onto a random column.
    /// </summary>
    [Tooltip("Determines if a card will spawn on a random column when a card is moved from column to column")]
    public bool spawnCards;

    [Header("iPhoneX adjustments")]
    [Tooltip("How much to offset the bottom of the game panel")]
    public float bottom = -20f;
    [Tooltip("How much to offset the top of the game panel")]
    public float top = -36f;
    [Tooltip("When to trigger game loss, atm the order is jumped by 3 for every card, so card 10 comes out to a little above -10")]
    public int loseOrder = -10;
    public bool MergeExplosions = true;
    /// <summary>
    /// MaxColumnSize is also the fallback index for a drop that hits nothing on layer 8. Such an
    /// index fails the index &lt; MaxColumnSize test unless values match.
    /// </summary>
    [Tooltip("Sets the max number of cards on each column")]
    public int MaxColumnSize = 10;
    /// <summary>
    /// CheckGameOver ends the game only once every entry is at least MaxColumnSize.
    /// SecondChanceReset subtracts secondChanceDestroyNo from each entry.
    /// </summary>
    public int[] ColumnSize = new int[4];

    /// <summary>
    /// timeRange[0] and timeRange[1] are the minimum and maximum seconds waited between explosions
    /// in RandomExplode and DestroyCards.
    /// </summary>
    [Header("Game Over Controls")]
    [Tooltip("The range to use when determining the random time between cards exploding")]
    public float[] timeRange = new float[2];
    /// <summary>
    /// Added once after the last explosion delay, before the lose scene loads.
    /// </summary>
    [Tooltip("How long to wait after the last card has started exploding before switching to Lose Scene")]
    public float waitTime = 2f;

    // High card spawning
    [Header("Spawn Controls")]
    [Tooltip("Determines if a high card will spawn every given number of cards")]
    public bool spawnHighCards;
    /// <summary>
    /// PlayCardSpawnCheck counts refills in hCCounter across all decks. When the count reaches this
    /// value, the counter resets and that refill may be forced into highCardsRange; with 4, every
    /// fourth refill is a candidate.
    /// </summary>
    [Tooltip("How many cards need to spawn before a high card spawn triggers")]
    public int highCardsTrigger = 4;
    /// <summary>
    /// Element [0] is the lowest forced value and element [1] the cap. With highestValue 8, integer
    /// Random.Range(7, 8) gives 7. With highestValue 12, which is above the cap, it gives 7 to 9.
    /// Below 7, the refill stays weighted random.
    /// </summary>
    [Tooltip("Which range of cards to consider when spawning high cards")]
    public int[] highCardsRange = new int[] { 7, 10 };
    /// <summary>
    /// Saved and restored with the game, so the count toward the next high card survives a
    /// relaunch.
    /// </summary>
    [HideInInspector]
    public int hCCounter;
    /// <summary>
    /// Static, so it outlives scene loads. Only CheckHighestValue raises it and Start puts it back
    /// to 1. Spawn rolls range over highestValue × 100.
    /// </summary>
    public static int highestValue = 1;

    // Spawn Prob
    [Header("Spawn Probabilities")]
    [Tooltip("Used to spawn the numbers with equal chance between them, this number determines the limit up to which numbers can go, setting it to -1 will enable the other spawning method")]
    public int spawnEqual = -1;
    /// <summary>
    /// Ascending roll thresholds: the value is one more than the index of the last threshold the
    /// roll exceeds. With thresholds 0, 100, 200, a roll of 150 exceeds indices 0 and 1 and gives
    /// value 2. A roll of 0 exceeds none and keeps the default of 1.
    /// </summary>
    public int[] spawnChances = new int[11];

    // Power up
    [Tooltip("Max number of Undo power ups that can be collected")]
    public int MaxUndo = 2;

    /// <summary>
    /// AddUndo caps this at MaxUndo, Undo spends it, and it is saved as UndoCount.
    /// </summary>
    [HideInInspector]
    public int undoAvailable;
    /// <summary>
    /// Set back to false whenever a drop is refused and the card is reset.
    /// </summary>
    [HideInInspector]
    public bool lockCard;
    /// <summary>
    /// Once true, CheckGameOver returns true at once, which makes both input methods exit early.
    /// DestroyCards clears it at the end of a second chance.
    /// </summary>
    [HideInInspector]
    public bool endGame;
    /// <summary>
    /// A column's flag is set when a card is activated on it. A later drop whose overlap hits a
    /// card in a flagged column is refused.
    /// </summary>
    public bool[] lockCards = new bool[4];

    // card movement private vars
    private Deck[] deckCardSlot;
    /// <summary>
    /// Holds the card LoadCards most recently instantiated while it rebuilds a column.
    /// </summary>
    private Card lastCard;
    /// <summary>
    /// Only x is used: the displayed score, which Update moves toward targetScore.
    /// </summary>
    private Vector2 score = new Vector2(0, 0);
    /// <summary>
    /// Drag state shared by DesktopInput and AndroidInput. A press on a draggable card sets it, and
    /// every release clears all four fields.
    /// </summary>
    private bool isDragging = false;
    private Transform targetShape;
    private Card targetScript;
    private GameObject targetObject;
    /// <summary>
    /// Seconds held since the press. The card follows the pointer, and a release places it, only
    /// after this exceeds holdTime; an earlier release skips the drop checks.
    /// </summary>
    private float lastTime;
    /// <summary>
    /// World units added above the pointer, so the dragged card is drawn above the touch point
    /// rather than under it.
    /// </summary>
    public float pointerOffset = 2f;

    /// <summary>
    /// Loaded from PlayerPrefsManager in Start. ChangeScore raises and stores it whenever the
    /// running total passes it.
    /// </summary>
    private int highScore;

    /// <summary>
    /// The real running score. ChangeScore adds to it and stores it at once, while score only
    /// catches up on screen. Only x is read.
    /// </summary>
    private Vector3 targetScore;
    /// <summary>
    /// Set by ChangeScore and cleared by Update once the shown score snaps to the target.
    /// </summary>
    private bool runScore;

    private DiscardButton discardB;

    /// <summary>
    /// Scratch array refilled by FindGameObjectsWithTag in InitSpawnCards and RandomExplode.
    /// </summary>
    private GameObject[] cardStore;

    /// <summary>
    /// Two-deep undo history. Advance shifts firstUndoMove into secondUndoMove and records a new
    /// first. Undo restores the first and promotes the second, leaving the second slot null.
    /// SaveGame writes both to PlayerPrefs as JSON.
    /// </summary>
    private MainSave firstUndoMove;
    private MainSave secondUndoMove;

    /// <summary>
    /// While true, Update skips all input handling but still animates the score.
    /// </summary>
    public bool BlockInput;

    /// <summary>
    /// Once set, a later full board in CheckGameOver goes straight to EndGame instead of offering
    /// the panel again.
    /// </summary>
    private bool hadSecondChance;

    /// <summary>
    /// Invoked without a null check by ResetGame and SecondChanceReset, so a handler must be
    /// attached before either runs.
    /// </summary>
    public Action onGameReset;

    /// <summary>
    /// Column roots copied from slots in Awake, so that Undo can rebuild every column from the
    /// bottom.
    /// </summary>
    [SerializeField]
    private Transform[] defaultSlots = new Transform[4];

    // Ad
    [Header("Ad")]
    public int gameRelaunchAdLimit = 3;

    // Second Chance
    [Header("Second Chance")]
    public int secondChanceDestroyNo = 3;

    /// <summary>
    /// While true, unplayed cards cannot be picked up; pickups allowed by moveCards or a Hold
    /// cardAbove are not affected.
    /// </summary>
    bool spawnDeckAnimating;
    public bool IsSpawnDeckAnimating { get => spawnDeckAnimating; set => spawnDeckAnimating = value; }

    /// <summary>
    /// Copies as many entries as defaultSlots holds, so slots must have at least that many; both
    /// arrays start with 4.
    /// </summary>
    void Awake()
    {
        instance = this;
        for(int i=0;i<defaultSlots.Length; i++)
        {
            defaultSlots[i] = slots[i];
        }
    }

    // Use this for initialization
    void Start()
    {

        // Set Camera Size to fit Aspect Ratios
        SetCameraSize();

        // Hidden at start, so the panel appears only when CheckGameOver offers a second chance.
        secondChance.gameObject.SetActive(false);

        // A static launch counter shared across scene loads. Once it passes gameRelaunchAdLimit,
        // the check below shows an interstitial and sets it back to 0; with a limit of 3, the
        // fourth Start after a reset shows the ad.
        Global.gameRelaunch += 1;
        VoodooSauce.OnGameStarted();

        // deckCardSlot[i] pairs with save.spawn[i] in LoadSpawnCards and SaveGame, and deck 0 is
        // the one fed to the discard button on a click.
        deckCardSlot = FindObjectsOfType<Deck>();
        discardB = FindObjectOfType<DiscardButton>();

        // highestValue is static, so it is reset here, before the deal, to stop the previous
        // game's value from skewing the spawn odds.
        highestValue = 1;

        // The branches below lead to four outcomes. A current-version save with a score of 0 or
        // more, or a level above 1, restores everything. A current-version save that fails that
        // test keeps level, XP and undos but starts a new board. An older save, a thrown exception
        // or no save at all starts over at level 1.
        if (SaveGameSystem.DoesSaveGameExist("MainSave"))
        {
            MainSave loadedData = SaveGameSystem.LoadGame("MainSave");
            try
            {
                Debug.Log("LoadSave level : " + loadedData.CurrentLevel);
                if (loadedData.Version >= SaveFileVersion)
                {
                    if (loadedData.score >= 0 || loadedData.CurrentLevel > 1)
                    {
                        // load data
                        score = new Vector2(loadedData.score, 0);
                        targetScore = new Vector3(loadedData.score, 0, 0);
                        hCCounter = loadedData.hCCounter;
                        discardB.LoadIn(loadedData.discard);

                        Singleton<LevelSystem>.Instance.XPCount = loadedData.XPCount;
                        Singleton<LevelSystem>.Instance.SetCurrentLevel(loadedData.CurrentLevel);
                        Singleton<LevelSystem>.Instance.SetPowerupPoints(loadedData.PowerupPoints);

                        undoAvailable = loadedData.UndoCount;
                        UndoButton.UpdateUI(undoAvailable);
                        PlayerPrefsManager.SetScore(loadedData.score);
                        PlayerPrefsManager.SetMultiplier(loadedData.multiplier);

                        // If the board fails to load, InitSpawnCards destroys every object tagged
                        // Card and deals again, while the restored score, level and undos stay.
                        try
                        {
                            LoadSpawnCards(loadedData);
                            LoadCards(loadedData);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.Message + "  " + e.StackTrace);
                            InitSpawnCards();
                        }

                        // cardMultiplierSlot is set from the multiplier stored through
                        // PlayerPrefsManager a few lines above.
                        cardMultiplierSlot.SetMultiplier(PlayerPrefsManager.GetMultiplier());

                        try
                        {
                            // The undo history is read back from the PlayerPrefs JSON that
                            // SaveGame writes. A parse error clears both slots, so Undo is refused
                            // until Advance records a move.
                            firstUndoMove = JsonUtility.FromJson<MainSave>(PlayerPrefs.GetString("FirstUndo", string.Empty));
                            secondUndoMove = JsonUtility.FromJson<MainSave>(PlayerPrefs.GetString("SecondUndo", string.Empty));
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.Message + "  " + e.StackTrace);
                            firstUndoMove = null;
                            secondUndoMove = null;
                        }
                    }
                    else
                    {
                        score = new Vector2(0, 0);
                        targetScore = new Vector3(0, 0, 0);
                        hCCounter = 0;

                        Singleton<LevelSystem>.Instance.XPCount = loadedData.XPCount;
                        Singleton<LevelSystem>.Instance.SetCurrentLevel(loadedData.CurrentLevel);

                        undoAvailable = loadedData.UndoCount;
                        UndoButton.UpdateUI(undoAvailable);
                        PlayerPrefsManager.SetScore(0);
                        PlayerPrefsManager.SetMultiplier(1);

                        InitSpawnCards();
                    }
                }
                else
                {
                    // Older save versions are not migrated. Score, level, XP and undos all start
                    // over.
                    score = new Vector2(0, 0);
                    targetScore = new Vector3(0, 0, 0);
                    hCCounter = 0;

                    Singleton<LevelSystem>.Instance.XPCount = 0;
                    Singleton<LevelSystem>.Instance.SetCurrentLevel(1);

                    undoAvailable = 0;
                    UndoButton.UpdateUI(undoAvailable);
                    PlayerPrefsManager.SetScore(0);
                    PlayerPrefsManager.SetMultiplier(1);

                    InitSpawnCards();
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "  " + e.StackTrace);
                score = new Vector2(0, 0);
                targetScore = new Vector3(0, 0, 0);
                hCCounter = 0;

                Singleton<LevelSystem>.Instance.XPCount = 0;
                Singleton<LevelSystem>.Instance.SetCurrentLevel(1);

                undoAvailable = 0;
                UndoButton.UpdateUI(undoAvailable);
                PlayerPrefsManager.SetScore(0);
                PlayerPrefsManager.SetMultiplier(1);
                InitSpawnCards();
            }

        }
        else
        {
            score = new Vector2(0, 0);
            targetScore = new Vector3(0, 0, 0);
            hCCounter = 0;

            Singleton<LevelSystem>.Instance.XPCount = 0;
            Singleton<LevelSystem>.Instance.SetCurrentLevel(1);


            undoAvailable = 0;
            UndoButton.UpdateUI(undoAvailable);
            PlayerPrefsManager.SetScore(0);
            PlayerPrefsManager.SetMultiplier(1);
            InitSpawnCards();
            Debug.Log("5");
        }
        // Read after every branch has run, so that the UpdateScore call below shows both the
        // loaded score and the high score.
        highScore = PlayerPrefsManager.GetHighScore();
        UpdateScore();

        // Checked on each Start against the counter raised above. The counter returns to 0 only
        // when the ad is shown.
        if (Global.gameRelaunch > gameRelaunchAdLimit)
        {
            Debug.Log("GameRelaunch Ad Showing");
            Global.gameRelaunch = 0;

            VoodooSauce.ShowInterstitial(() =>
            {
                Debug.Log("Displayed GameRelaunch ad");
            });
        }
        else
        {
            Debug.Log("GameRelaunch : " + Global.gameRelaunch);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (!BlockInput)
        {
            // Desktop devices use the mouse path; every other device type reported by SystemInfo
            // takes the touch path.
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                DesktopInput();
            }
            else
            {
                AndroidInput();
            }
        }

        if (runScore)
        {
            // Exponential easing: from 0 toward 100 at deltaTime 1/60 and damp 0.5, the first
            // frame moves about 0.83. Each step closes the same fraction of what is left.
            score = new Vector2(Mathf.Lerp(score.x, targetScore.x, Time.deltaTime * scoreSmoothDamp), 0);
            // Without this snap the lerp would approach the target without ever landing on it, and
            // runScore would never turn off.
            if (Vector2.Distance(score, targetScore) < 1)
            {
                runScore = false;
                score = targetScore;
            }
            UpdateScore();
        }
    }

    /// <summary>
    /// Based on the aspect ratio, set the orthographic size of the camera
    /// Added Aspect Ratio -> 
    /// Aspect9by19 : 11.9f,
    /// Aspect9by18 : 11.3f,
    /// default : 10f"
    /// </summary>
    private void SetCameraSize()
    {
        // A taller screen gets a larger orthographic size, which is half the visible world height.
        // The board then still fits vertically.
        float OrthoSize = 10f;
        switch (AspectRatioX.GetAspectRatio(Camera.main.aspect))
        {
            case AspectRatioX.AspectRatio.Aspect9by19: OrthoSize = 11.9f; break;
            case AspectRatioX.AspectRatio.Aspect9by18: OrthoSize = 11.3f; break;
            default: OrthoSize = 10; break;
        }
        Camera.main.orthographicSize = OrthoSize;
    }

    /// <summary>
    /// Functions that move card on mouse click
    /// </summary>
    float holdTime = 0.2f;
    /// <summary>
    /// Called each frame from Update. The mouse press picks a card or presses the discard button.
    /// While the button is held past holdTime, the card follows the pointer. On release, the card's
    /// overlaps decide whether it is placed, merged, discarded or reset.
    /// </summary>
    void DesktopInput()
    {
        // check for if game is over
        if (CheckGameOver())
        {
            return;
        }

        // some snip that deals with left mouse click
        if (Input.GetMouseButtonDown(0))
        {
            if (!isDragging)
            {
                // A zero-direction raycast acts as a point query at the cursor's world position.
                RaycastHit2D _hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100);
                if (_hit.collider != null)
                {
                    if (_hit.collider.transform.GetComponent<Card>())
                    {
                        targetScript = _hit.collider.transform.GetComponent<Card>();
                        // A played card may be picked up only under moveCards or a Hold cardAbove.
                        // Picking it up takes its TrueValue, times the multiplier, back off the
                        // score.
                        if (moveCards || (targetScript.cardAbove && targetScript.cardAbove.tag == "Hold"))
                        {
                            targetScript.ReactivateAboveBox();
                            isDragging = true;
                            targetShape = targetScript.transform;
                            // Unparented, so the card moves freely under the pointer instead of
                            // with its column or deck.
                            targetShape.transform.parent = null;
                            if (targetScript.activated)
                            {
                                ChangeScore(-targetScript.TrueValue());
                            }
                        }
                        else if (!targetScript.activated && !IsSpawnDeckAnimating)
                        {
                            isDragging = true;
                            targetShape = targetScript.transform;
                            targetShape.transform.parent = null;
                        }
                    }
                    else if (_hit.collider.transform.GetComponent<DiscardButton>())
                    {
                        DiscardButton discard = _hit.collider.transform.GetComponent<DiscardButton>();
                        if (discard.clickable)
                        {
                            // Deck 0's card goes to the discard pile, and deck 0 is refilled only
                            // if the button accepts it.
                            if (discard.Discard(deckCardSlot[0].Discard()))
                            {
                                PlayCardSpawnCheck(deckCardSlot[0]);
                            }
                        }
                        // On this path the video offer is checked even after a click discard; the
                        // touch path checks it only when the button is not clickable.
                        if (discard.GetCount() > 0 && discard.CanWatchAdVideo())
                        {
                            discard.WatchRewardVideo();
                        }
                    }
                }
            }
        }

        // if there's no card currently being dragged then just return
        if (targetShape == null)
        {
            return;
        }
        // increment the last time counter by deltaTime
        lastTime += Time.deltaTime;

        // if the mouse is held down and a card is being dragged then move the card that was chosen
        if (isDragging)
        {
            if (lastTime > holdTime)
            {
                // The z value gives ScreenToWorldPoint a depth, so the pointer maps to a world
                // position on the card plane.
                Vector3 screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 40);
                targetShape.position = Camera.main.ScreenToWorldPoint(screenPoint) + (Vector3.up * pointerOffset);
            }
        }

        // triggers when player lets go of mouse click
        if (Input.GetMouseButtonUp(0))
        {
            if (lastTime > holdTime && isDragging)
            {
                // OverlapCollider fills at most 9 hits. Only results[0] is examined, and it stays
                // null when nothing overlaps.
                Collider2D[] results = new Collider2D[9];
                int amount = targetShape.GetComponent<BoxCollider2D>().OverlapCollider(targetScript.collideLayers, results);

                // placing' card on column
                int index = 0;
                bool valuesMatch = false;
                if (results[0] != null)
                {
                    // Only a layer 8 hit is a drop target. valuesMatch lets a card land on a full
                    // column when values are equal or the dragged card is Wild. For example, with
                    // MaxColumnSize 10, a dragged 5 onto a 5 whose Index is 10 passes, but a
                    // dragged 6 is reset.
                    if (results[0].gameObject.layer == 8)
                    {
                        Card cardOnColumn = results[0].GetComponent<Card>();
                        if (cardOnColumn != null)
                        {
                            index = cardOnColumn.Index;
                            if (cardOnColumn.value == targetScript.value || targetScript.Type == CardType.Wild)
                                valuesMatch = true;
                        }
                    }
                    else
                    {
                        index = MaxColumnSize;
                        valuesMatch = false;
                    }
                }
                else
                {
                    index = MaxColumnSize;
                    valuesMatch = false;
                }

                // check to see if card is locked
                bool CanDropCard = true;
                // Dropping onto any card in a column whose lockCards flag is set is refused.
                if (amount > 0 && results[0] != null)
                {
                    Card card = results[0].GetComponent<Card>();
                    if (card != null)
                    {
                        if (lockCards[card.column])
                        {
                            CanDropCard = false;
                        }
                    }
                }

                if (CanDropCard && amount > 0 && results[0].gameObject.layer == 8)
                {
                    if (index < MaxColumnSize || valuesMatch)
                    {
                        Card card = results[0].GetComponent<Card>();
                        bool discardRefused = false;
                        // A Discard target never activates the card. It is either handed to the
                        // pile or reset, depending on the pile's state.
                        if (results[0].tag == "Discard")
                        {
                            // refused while the pile is full or its cooldown runs: reset card
                            if (results[0].gameObject.GetComponent<DiscardButton>().IsDeplete() || !results[0].gameObject.GetComponent<DiscardButton>().IsDiscardable)
                            {
                                lockCard = false;
                                discardRefused = true;
                                targetScript.Reset();
                            }
                            else
                            {
                                // other card removal things
                                if (Global.instance != null)
                                {
                                    Global.instance.vibration.VibrateDiscard();
                                    Global.instance.sound.Discard();
                                }
                                // Advance takes its undo snapshot before the pile receives the
                                // card.
                                Advance();
                                results[0].gameObject.GetComponent<DiscardButton>().Discard(targetScript.gameObject.transform);
                            }
                        }
                        else if (results[0].tag != "Hold")
                        {
                            if (card != null)
                            {
                                lockCards[card.column] = true;
                            }
                            targetScript.Activate();
                        }
                        // Merge points are computed after CheckMergeCard has resolved the merge,
                        // and they go to the level system as XP rather than to the score.
                        if (results[0].transform.GetComponent<Card>())
                        {
                            Advance();
                            targetScript.CheckMergeCard(results[0].transform.GetComponent<Card>(), true);
                            int MergeValue = GetMergePoints(targetScript, results[0].GetComponent<Card>());
                            Singleton<LevelSystem>.Instance.AddScore(MergeValue);
                        }
                        // A refused discard returns the card to its place, so its deck needs no
                        // refill.
                        if (!discardRefused)
                        {
                            PlayCardSpawnCheck(targetScript.GetSpawnDeck());
                            if (spawnCards)
                            {
                                SpawnCardBoard();
                            }
                        }
                    }
                    else
                    {
                        lockCard = false;
                        targetScript.Reset();
                    }

                }
                else
                {
                    lockCard = false;
                    targetScript.Reset();
                }
            }

            // Runs on every release, even a quick tap or a refused drop, so the next press starts
            // clean.
            isDragging = false;
            targetShape = null;
            targetScript = null;
            targetObject = null;
            lastTime = 0;
        }
    }

    /// <summary>
    /// Function that moves card to gesture position
    /// </summary>
    void AndroidInput()
    {
        // Touch counterpart of DesktopInput, with the same pick, drag and drop rules applied per
        // touch.
        if (CheckGameOver())
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            // Each touch runs the whole sequence. Only a Began touch with no drag active can
            // select a card, but any touch's position and end phase move or drop the dragged card.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch _touch = Input.GetTouch(i);
                if (_touch.phase == TouchPhase.Began && !isDragging)
                {
                    RaycastHit2D _hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(_touch.position), Vector2.zero, 100);
                    if (_hit.collider != null)
                    {
                        if (_hit.collider.transform.GetComponent<Card>())
                        {
                            targetScript = _hit.collider.transform.GetComponent<Card>();
                            targetObject = _hit.transform.gameObject;
                            if (moveCards || (targetScript.cardAbove && targetScript.cardAbove.tag == "Hold"))
                            {
                                targetScript.ReactivateAboveBox();
                                isDragging = true;
                                targetShape = targetScript.transform;
                                targetShape.transform.parent = null;
                                if (targetScript.activated)
                                {
                                    ChangeScore(-targetScript.TrueValue());
                                }
                            }
                            else if (!targetScript.activated && !IsSpawnDeckAnimating)
                            {
                                isDragging = true;
                                targetShape = targetScript.transform;
                                targetShape.transform.parent = null;
                            }
                        }
                        else if (_hit.collider.transform.GetComponent<DiscardButton>())
                        {
                            DiscardButton discard = _hit.collider.transform.GetComponent<DiscardButton>();
                            if (discard.clickable)
                            {
                                if (discard.Discard(deckCardSlot[0].Discard()))
                                {
                                    PlayCardSpawnCheck(deckCardSlot[0]);
                                }
                            }
                            else if (discard.GetCount() > 0 && discard.CanWatchAdVideo())
                            {
                                discard.WatchRewardVideo();
                            }
                        }
                    }
                }

                // if there's no card currently being dragged then just return
                if (targetShape == null)
                {
                    // Leaves the loop as well, so touches after this one are not examined this
                    // frame.
                    return;
                }

                // Added once for each touch processed in a frame.
                lastTime += Time.deltaTime;

                // if the mouse is held down and a card is being dragged then move the card that was chosen
                if (isDragging)
                {
                    if (lastTime > holdTime)
                    {
                        Vector3 screenPoint = new Vector3(_touch.position.x, _touch.position.y, 40);
                        targetShape.position = Camera.main.ScreenToWorldPoint(screenPoint) + (Vector3.up * pointerOffset);
                    }
                }

                if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
                {
                    // Release handling follows the desktop path: locked-column check, index or
                    // value test, then discard, Hold or activation, merge scoring and refill.
                    if (lastTime > holdTime && isDragging)
                    {
                        Collider2D[] results = new Collider2D[9];
                        int amount = targetShape.GetComponent<BoxCollider2D>().OverlapCollider(targetScript.collideLayers, results);

                        // checking card merge column
                        int index = 0;
                        bool valuesMatch = false;
                        if (results[0] != null)
                        {
                            if (results[0].gameObject.layer == 8)
                            {
                                Card cardOnColumn = results[0].GetComponent<Card>();
                                if (cardOnColumn != null)
                                {
                                    index = cardOnColumn.Index;
                                    if (cardOnColumn.value == targetScript.value || targetScript.Type == CardType.Wild)
                                        valuesMatch = true;
                                }
                            }
                            else
                            {
                                index = MaxColumnSize;
                                valuesMatch = false;
                            }
                        }
                        else
                        {
                            index = MaxColumnSize;
                            valuesMatch = false;
                        }

                        bool CanDropCard = true;
                        if (amount > 0)
                        {
                            Card card = results[0].GetComponent<Card>();
                            if (card != null)
                            {
                                if (lockCards[card.column])
                                {
                                    CanDropCard = false;
                                }
                            }
                        }

                        if (CanDropCard && amount > 0 && results[0].gameObject.layer == 8)
                        {
                            if (index < MaxColumnSize || valuesMatch)
                            {
                                Card card = results[0].GetComponent<Card>();
                                bool discardRefused = false;
                                if (results[0].tag == "Discard")
                                {
                                    // refused while the pile is full or its cooldown runs: reset card
                                    if (results[0].gameObject.GetComponent<DiscardButton>().IsDeplete() || !results[0].gameObject.GetComponent<DiscardButton>().IsDiscardable)
                                    {
                                        lockCard = false;
                                        discardRefused = true;
                                        targetScript.Reset();
                                    }
                                    else
                                    {
                                        // other card removal things
                                        if (Global.instance != null)
                                        {
                                            Global.instance.vibration.VibrateDiscard();
                                            Global.instance.sound.Discard();
                                        }
                                        Advance();
                                        results[0].gameObject.GetComponent<DiscardButton>().Discard(targetScript.gameObject.transform);
                                    }
                                }
                                else if (results[0].tag != "Hold")
                                {
                                    if (card != null)
                                    {
                                        lockCards[card.column] = true;
                                    }
                                    targetScript.Activate();
                                }

                                if (results[0].transform.GetComponent<Card>())
                                {
                                    Advance();
                                    targetScript.CheckMergeCard(results[0].transform.GetComponent<Card>(), true);
                                    int MergeValue = GetMergePoints(targetScript, results[0].GetComponent<Card>());
                                    Singleton<LevelSystem>.Instance.AddScore(MergeValue);
                                }
                                if (!discardRefused)
                                {
                                    PlayCardSpawnCheck(targetScript.GetSpawnDeck());
                                    if (spawnCards)
                                    {
                                        SpawnCardBoard();
                                    }
                                }
                            }
                            else
                            {
                                lockCard = false;
                                targetScript.Reset();
                            }
                        }
                        else
                        {
                            lockCard = false;
                            targetScript.Reset();
                        }
                    }

                    isDragging = false;
                    targetShape = null;
                    targetScript = null;
                    targetObject = null;
                    lastTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Initializes all of the 4 spawn cards
    /// </summary>
    public void InitSpawnCards()
    {

        // destroy all existing cards
        cardStore = GameObject.FindGameObjectsWithTag("Card");
        // Clears every Card-tagged object, including cards already in columns, before each deck is
        // re-initialised and dealt one weighted random card.
        if (cardStore != null && cardStore.Length > 0)
        {
            for (int i = 0; i < cardStore.Length; i++)
            {
                Destroy(cardStore[i]);
            }
        }

        for (int i = 0; i < deckCardSlot.Length; i++)
        {
            // init the card deck and spawn a card
            deckCardSlot[i].Init();
            SpawnCard(i, -1);
        }
    }

    /// <summary>
    /// To clear out all available deck cards
    /// </summary>
    public void ClearSpawnCards()
    {
        for (int i = 0; i < deckCardSlot.Length; i++)
        {
            deckCardSlot[i].ClearCardsList();
        }
    }


    /// <summary>
    /// Loads spawn cards based on Save File
    /// </summary>
    public void LoadSpawnCards(MainSave save)
    {
        // An empty first spawn entry means the save holds no deck data, so a fresh deal is made
        // instead.
        string[] spawnCs = save.spawn;
        if (!spawnCs[0].Equals(string.Empty))
        {
            // Where this deck's types start in SpawnCardTypes, past the earlier decks' cards.
            int typeIndex = 1;
            for (int i = 0; i < deckCardSlot.Length; i++)
            {
                // clear all existing spawn cards
                deckCardSlot[i].Init();

                // collect undo power up
                string[] strTypes = save.SpawnCardTypes.Split(new char[] { ',' });
                // Any type entry equal to 0 sets UndoSpawned, and entries that fail to parse are
                // ignored. The whole type list is scanned once per deck.
                foreach (string strT in strTypes)
                {
                    try
                    {
                        if (int.Parse(strT) == 0)
                        {
                            Singleton<LevelSystem>.Instance.UndoSpawned = true;
                        }
                    }
                    catch (Exception) { }
                }

                deckCardSlot[i].ClearCardsList();
                deckCardSlot[i].LoadCard(cardPrefab, spawnCs[i].Split(new char[] { ',' }), 1, save.SpawnCardTypes.Split(new char[] { ',' }),typeIndex);
                typeIndex += spawnCs[i].Split(new char[] { ',' }).Length - 1;
            }
        }
        else
        {
            InitSpawnCards();
        }
    }

    /// <summary>
    /// Spawn a single card in a specific spawn deck
    /// </summary>
    /// <param name="index">Index of spawn deck</param>
    /// <param name="overrideVal">overrideVal is the card value, -1 picks a random value</param>
    public void SpawnCard(int index, int overrideVal)
    {
        // Passing -1 asks for a random value; any other value is dealt as given.
        int value = overrideVal;
        if (overrideVal == -1)
        {
            value = 1;
            if (spawnEqual < 0)
            {
                // Both arguments are ints, so the roll is an integer from 0 to highestValue × 100
                // − 1. With highestValue 3, that is 0 to 299, checked against the thresholds in
                // spawnChances.
                float rand = UnityEngine.Random.Range(0, highestValue * 100);
                for (int i = 0; i < spawnChances.Length; i++)
                {
                    if (rand > spawnChances[i])
                    {
                        value = i + 1;
                    }
                }
            }
            else
            {
                // Uniform mode: the integer Random.Range excludes its maximum, so adding 1 gives 1
                // to limit; spawnEqual 5 yields 1 to 5. A player in the listed A/B cohort gets a
                // limit of 7.
                int limit = spawnEqual;
                if (Global.instance.enableVoodooAB && VoodooSauce.GetPlayerCohort() == "7CardsSpawned")
                {
                    limit = 7;
                }
                value = UnityEngine.Random.Range(0, limit) + 1;
            }
        }
        deckCardSlot[index].SpawnCard(cardPrefab, value);
    }

    /// <summary>
    /// To trigger spawning of card in a deck
    /// </summary>
    /// <param name="d">Deck to spawn</param>
    public void DeckSpawnCheck(Deck d)
    {
        // Finds the deck's index by reference and deals one weighted card into it. A deck not in
        // deckCardSlot gets nothing.
        for (int i = 0; i < deckCardSlot.Length; i++)
        {
            if (deckCardSlot[i] == d)
            {
                SpawnCard(i, -1);
            }
        }
    }

    /// <summary>
    /// Trigger a spawn when player plays a card
    /// </summary>
    /// <param name="d">Deck to spawn</param>
    public void PlayCardSpawnCheck(Deck d)
    {
        for (int i = 0; i < deckCardSlot.Length; i++)
        {
            if (deckCardSlot[i] == d)
            {
                // The deck's own SpawnCard runs first, then exactly one SpawnCard(index, value)
                // follows below for that deck.
                deckCardSlot[i].SpawnCard();
                if (spawnHighCards)
                {
                    hCCounter += 1;
                    // A value of -1 means a weighted random card. It stays -1 when the trigger is
                    // not reached or when highestValue is below highCardsRange[0].
                    float val = -1;
                    if (hCCounter >= highCardsTrigger)
                    {
                        hCCounter = 0;
                        if (highestValue >= highCardsRange[0] && highestValue <= highCardsRange[1])
                        {
                            val = UnityEngine.Random.Range(highCardsRange[0], highestValue);
                        }
                        else if (highestValue > highCardsRange[1])
                        {
                            val = UnityEngine.Random.Range(highCardsRange[0], highCardsRange[1]);
                        }
                    }
                    // Both Random.Range calls above take ints, so the float holds a whole number
                    // and the cast loses nothing.
                    SpawnCard(i, (int)val);
                }
                else
                {
                    SpawnCard(i, -1);
                }
            }
        }
    }

    /// <summary>
    /// add a random card to a certain position
    /// </summary>
    public void SpawnCardBoard()
    {
        // Uses the same weighted thresholds as SpawnCard. The integer Random.Range excludes its
        // upper bound, so slots.Length lets the pick reach every column.
        float rand = UnityEngine.Random.Range(0, highestValue * 100);
        int val = 1;
        for (int i = 0; i < spawnChances.Length; i++)
        {
            if (rand > spawnChances[i])
            {
                val = i + 1;
            }
        }

        // The card appears at a random column's current slot, and it is activated and merged only
        // if it overlaps something there.
        GameObject newCard = Instantiate(cardPrefab, slots[UnityEngine.Random.Range(0, slots.Length)].position, Quaternion.identity);
        Card newScript = newCard.GetComponent<Card>();
        newScript.SetValue(val);
        Collider2D[] results = new Collider2D[9];
        int amount = newCard.GetComponent<BoxCollider2D>().OverlapCollider(newScript.collideLayers, results);
        if (amount > 0)
        {
            newScript.Activate();
            newScript.CheckMergeCard(results[0].transform.GetComponent<Card>(), true);
        }
    }

    /// <summary>
    /// Function for checking new card value against global high card
    /// </summary>
    /// <param name="value">The card value</param>
    public static void CheckHighestValue(int value)
    {
        // Only raises the value, so spawn rolls never shrink during a game.
        if (value > highestValue)
        {
            highestValue = value;
        }
    }

    /// <summary>
    /// Get the number of points resulting from a merge between two cards
    /// </summary>
    /// <param name="placedCard">The card that was played</param>
    /// <param name="above">The card object that's in the same column as the played card</param>
    /// <returns>number of points resulting from a merge between two cards</returns>
    public int GetMergePoints(Card placedCard, Card above)
    {
        // Gathers every Card-tagged card in the target card's column, sorted by order from high to
        // low, and skips the placed card. It walks down while cards match a rising value chain.
        // The nth match adds TrueValue × 2 × n. For example, placing a 3 over cards valued 3 and 4
        // with TrueValues 8 and 16 gives 16 + 64 = 80.
        int result = 0;
        int mergeCount = 1;
        int chkValue = 0;

        GameObject[] objs = GameObject.FindGameObjectsWithTag("Card");
        List<Card> collection = new List<Card>();

        // No cards at all means no merge, so the method scores 0.
        if (objs == null)
        {
            Debug.Log("Objs was null");
            return 0;
        }

        if (objs.Length == 0)
        {
            Debug.Log("Objs was empty");
            return 0;
        }

        for (int i = 0; i < objs.Length; i++)
        {
            Card newScript = objs[i].GetComponent<Card>();
            if (newScript != null)
            {
                if (newScript.column == above.column)
                {
                    collection.Add(newScript);
                }
            }
        }

        if (collection.Count > 1)
        {
            collection = collection.OrderByDescending(card => card.order).ToList();
        }

        chkValue = placedCard.value;
        for (int i = 0; i < collection.Count; i++)
        {
            // The placed card is identified by equal order and skipped, so it never scores itself.
            if (placedCard.order == collection[i].order)
            {
                continue;
            }
            else if (collection[i].value == chkValue || collection[i].Type == CardType.Wild || (placedCard.Type == CardType.Wild && collection[i].value > 0))
            {
                result += collection[i].TrueValue() * 2 * mergeCount;
                mergeCount += 1;
                chkValue += 1;
            }
            else
            {
                // The chain stops at the first card that does not match, so cards further down
                // never score.
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Function to update player's score and trigger UI in GameManager
    /// </summary>
    /// <param name="s">Score</param>
    public void ChangeScore(int s)
    {
        // Scaled by the current multiplier: picking up a card with TrueValue 8 at multiplier 2
        // passes s = −8 and removes 16.
        int val = s * PlayerPrefsManager.GetMultiplier();

        targetScore = new Vector2(targetScore.x + val, 0);
        // Stored at once from the target, not from the shown value, so a save mid-animation keeps
        // the full score.
        PlayerPrefsManager.SetScore((int)targetScore.x);

        // high score logic here
        if ((int)targetScore.x > highScore)
        {
            highScore = (int)targetScore.x;
            PlayerPrefsManager.SetHighScore(highScore);
        }

        runScore = true;
    }

    /// <summary>
    /// Function to update all score UI to be displayed
    /// </summary>
    public void UpdateScore()
    {
        for (int i = 0; i < scoreText.Length; i++)
        {
            // Shows the eased value, so the labels count toward the target over several frames.
            scoreText[i].text = score.x.ToDisplay();
        }
        for (int i = 0; i < highScoreText.Length; i++)
        {
            highScoreText[i].text = highScore.ToDisplay();
        }
    }

    /// <summary>
    /// When cards are merged in multiple, spawn a multiplier
    /// </summary>
    /// <param name="value">The multiplier number</param>
    /// <param name="position">The position of the multiplier</param>
    public void SpawnMultiplier(int value, Vector3 position)
    {
        GameObject mult = Instantiate(multiplierPrefab, position, Quaternion.identity);
        mult.GetComponent<Multiplier>().Activate(value);
    }

    /// <summary>
    /// When a new highest card is achieved, add a multiplier && give player free discard
    /// </summary>
    public void IncrementMultiplier()
    {
        // A new highest card refills the discard pile completely and raises the multiplier.
        discardB.FullReplenish();
        cardMultiplierSlot.IncrementMultiplier();
        if (Global.instance != null)
        {
            Global.instance.vibration.Vibrate2048();
            Global.instance.sound.Merge2048();
        }
    }

    /// <summary>
    /// Checking if game is over
    /// </summary>
    /// <returns>Is game over</returns>
    public bool CheckGameOver()
    {
        // Once set, endGame makes this return true immediately, so the end-of-game flow runs only
        // once per fill.
        if (endGame)
        {
            return endGame;
        }
        // The game ends only when every column has reached MaxColumnSize; a single shorter column
        // keeps it going.
        bool colFilled = true;
        for (int i = 0; i < ColumnSize.Length; i++)
        {
            if (ColumnSize[i] < MaxColumnSize)
            {
                colFilled = false;
            }
        }
        if (colFilled)
        {
            endGame = true;
            // The second chance is offered once, and only when a rewarded video is ready.
            // Otherwise the game ends right away.
            if (!hadSecondChance && VoodooSauce.IsRewardedVideoAvailable())
            {
                hadSecondChance = true;
                ShowSecondChanceUI(true);
            }
            else
            {
                EndGame();
            }
            // The game-over sound plays in both cases, before the player has chosen.
            Global.instance.sound.GameOver();
        }
        else
        {
            endGame = false;
        }
        return endGame;
    }

    /// <summary>
    /// End the Game
    /// </summary>
    public void EndGame()
    {
        // Hides the panel because EndGame can also follow a video that was closed early.
        ShowSecondChanceUI(false);
        VoodooSauce.OnGameFinished((int)targetScore.x);
        Global.instance.socialMan.UploadHighScore((long)targetScore.x);

        Singleton<LevelSystem>.Instance.SetCurrentLevel(Singleton<LevelSystem>.Instance.CurrentLevel);
        // Writes the blank save, keeping the current level, and fires onGameReset before the cards
        // start exploding.
        ResetGame();
        StartCoroutine(RandomExplode(0));
    }

    /// <summary>
    /// Explodes all cards one after another, then loads the lose scene
    /// </summary>
    /// <param name="i">Loop count</param>
    /// <returns></returns>
    IEnumerator RandomExplode(int i)
    {
        yield return new WaitForEndOfFrame();
        cardStore = GameObject.FindGameObjectsWithTag("Card");
        // Each card explodes after a random wait. For example, 20 cards at 0.1 to 0.3 seconds each
        // take about 4 seconds, then waitTime follows.
        for (int i2 = 0; i2 < cardStore.Length; i2++)
        {
            if (cardStore[i2] != null)
            {
                Card card = cardStore[i2].GetComponent<Card>();
                if (card != null)
                {
                    card.GameOver();
                }
            }
            // The wait happens even for an entry destroyed in the meantime, so total time still
            // depends on how many cards were found.
            yield return new WaitForSeconds(UnityEngine.Random.Range(timeRange[0], timeRange[1]));
        }
        yield return new WaitForSeconds(waitTime);
        LevelManager.SLoadScene("3_Lose_Menu");
        VoodooSauce.ShowInterstitial(() =>
        {
            
        });
    }

    #region Second Chance

    #region UI
    /// <summary>
    /// Show the Second chance dialog which provides either Second chance or End Game options
    /// </summary>
    /// <param name="show">the boolean indicating whether to show or hide</param>
    public void ShowSecondChanceUI(bool show)
    {
        secondChance.gameObject.SetActive(show);
    }

    /// <summary>
    /// The second chance panel's watch button: hides the panel and shows the rewarded video.
    /// </summary>
    public void WatchSecondChanceVideo()
    {
        ShowSecondChanceUI(false);
        // The video's close callback decides between a second chance and ending the game.
        VoodooSauce.ShowRewardedVideo(OnSecondChanceVideoClosed);
    }

    /// <summary>
    /// Called when the second chance rewarded video closes
    /// </summary>
    /// <param name="watchedFullVideo">Whether the video was watched to the end</param>
    private void OnSecondChanceVideoClosed(bool watchedFullVideo)
    {
        // Only a fully watched video earns the second chance; anything else ends the game.
        if (watchedFullVideo)
        {
            SecondChanceReset();
        }
        else
        {
            Debug.Log("User didn't complete RV");
            EndGame();
        }
    }

    /// <summary>
    /// Resets the save file and loads the game scene again
    /// </summary>
    private void RestartGame()
    {
        // Blanks the save before loading the scene, so the reload begins a fresh board.
        ResetGame();
        LvlMan.LoadGame();
    }
    #endregion

    #region Reset

    /// <summary>
    /// Function to recreate the second chance state -> destroy all the 3 cards in each column and unset the game over state
    /// </summary>
    public void SecondChanceReset()
    {
        // Collects secondChanceDestroyNo cards from every column. With 3 cards and 4 columns, that
        // makes 12 entries.
        Card[] cards = new Card[secondChanceDestroyNo * slots.Length];
        int cardindex = 0;
        for (int col = 0; col < slots.Length; col++)
        {
            for (int i = 0; i < secondChanceDestroyNo; i++)
            {
                // Each pass takes the card at slots[col], then moves slots[col] to its cardAbove.
                // The column must hold at least secondChanceDestroyNo cards, which a full board
                // does.
                Card topCard = slots[col].GetComponent<Card>();
                slots[col] = topCard.cardAbove.transform; // move the card below it up
                cards[cardindex++] = topCard;
                topCard.DeactivateBox();
                topCard.ReactivateAboveBox();
            }
            // With MaxColumnSize 10, each count drops from 10 to 7, so CheckGameOver stops seeing
            // a full board once endGame is cleared.
            ColumnSize[col] -= secondChanceDestroyNo;
        }

        onGameReset();

        // The cards are already detached from their columns, and the coroutine only plays their
        // explosions.
        StartCoroutine(DestroyCards(cards));
    }

    /// <summary>
    /// Coroutine to asynchronously call the destroy function after a random interval of time (Gives the feel that it is an animation)
    /// </summary>
    /// <param name="cards">The cards in which the destroy has to pe performed</param>
    /// <returns></returns>
    IEnumerator DestroyCards(Card[] cards)
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != null)
            {
                cards[i].GameOver();
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(timeRange[0], timeRange[1]));
        }
        // Cleared only after the last explosion, so input stays blocked through the whole
        // animation.
        endGame = false;
    }

    /// <summary>
    /// Reset the save file to blank state and generate a new Save file
    /// </summary>
    public void ResetGame()
    {
        // Keeps the current level but zeroes XP, score, undos and discards for the next game.
        MainSave save = new MainSave
        {
            score = 0,
            multiplier = 1,
            hCCounter = 0,
            discard = 0,
            UndoCount = 0,
            CurrentLevel = Singleton<LevelSystem>.Instance.CurrentLevel,
            XPCount = 0,
            Version = SaveFileVersion
        };
        for (int i = 0; i < save.spawn.Length; i++)
        {
            // A one-entry deck string, so LoadSpawnCards sees a non-empty first entry and loads
            // decks instead of dealing fresh.
            save.spawn[i] = "1";
        }
        for (int i = 0; i < save.slots.Length; i++)
        {
            // "," stands for an empty column: splitting it gives two empty entries, and LoadCards
            // skips both.
            save.slots[i] = ",";
        }
        SaveGameSystem.SaveGame(save, "MainSave");
        onGameReset();
    }
    #endregion

    #endregion

    public void WipeData()
    {
        // Deletes every PlayerPrefs key, including the high score and the saved undo history, then
        // writes a level 1 save.
        PlayerPrefs.DeleteAll();
        // wiping everything, prep for game over
        MainSave save = new MainSave
        {
            score = 0,
            multiplier = 1,
            hCCounter = 0,
            discard = 0,
            UndoCount = 0,
            CurrentLevel = 1,
            XPCount = 0,
            Version = SaveFileVersion
        };
        for (int i = 0; i < save.spawn.Length; i++)
        {
            save.spawn[i] = "1";
        }
        for (int i = 0; i < save.slots.Length; i++)
        {
            save.slots[i] = ",";
        }
        SaveGameSystem.SaveGame(save, "MainSave");
    }

    private void CollectCards(MainSave save)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            // Each column's state is read from its current slots entry, and only when that object
            // carries a Card.
            if (slots[i].gameObject != null)
            {
                Card topCard = slots[i].gameObject.GetComponent<Card>();
                if (topCard != null)
                {
                    save.slots[i] = topCard.CollectColumn();
                    save.SlotsCardTypes[i] = topCard.CollectColumnTypes();
                }
            }
        }
    }

    private void LoadCards(MainSave save)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            // Entry 0 of each column string is skipped and empty entries are ignored. The types
            // string is read at the same index, so it must have at least as many entries as the
            // values string.
            string[] columnValues = save.slots[i].Split(new char[] { ',' });
            string[] columnType = save.SlotsCardTypes[i].Split(new char[] { ',' });

            for (int y = 1; y < columnValues.Length; y++)
            {
                if (columnValues[y] == string.Empty)
                {
                    continue;
                }
                // Every card is created at the column's current slot position, and its
                // CheckMergeCard call receives that slot's card.
                GameObject newCard = Instantiate(cardPrefab, slots[i].position, Quaternion.identity);

                // Initialize card
                lastCard = newCard.GetComponent<Card>();
                lastCard.SetValue(int.Parse(columnValues[y]));
                // An empty type entry leaves the prefab's own type in place.
                if (!string.IsNullOrEmpty(columnType[y]))
                {
                    lastCard.Type = (CardType)int.Parse(columnType[y]);
                    if (lastCard.Type == CardType.Undo)
                    {
                        Singleton<LevelSystem>.Instance.UndoSpawned = true;
                    }
                }
                lastCard.Activate();
                lastCard.CheckMergeCard(slots[i].gameObject.GetComponent<Card>(), false);
            }
        }
    }

    // save the game
    private void SaveGame(MainSave save)
    {
        // Fills everything except the board columns, which CollectCards adds.
        save.score = (int)targetScore.x;
        save.multiplier = PlayerPrefsManager.GetMultiplier();
        save.XPCount = Singleton<LevelSystem>.Instance.XPCount;
        save.CurrentLevel = Singleton<LevelSystem>.Instance.CurrentLevel;
        save.hCCounter = hCCounter;
        save.discard = discardB.GetCount();
        save.PowerupPoints = Singleton<LevelSystem>.Instance.GetPowerupPoints();
        save.UndoCount = undoAvailable;


        // One spawn entry per deck; the decks' types follow each other in SpawnCardTypes.
        save.spawn = new string[deckCardSlot.Length];
        for (int i = 0; i < deckCardSlot.Length; i++)
        {
            save.spawn[i] = deckCardSlot[i].GetCards();
            // Deck types are appended in deck order, which is the layout LoadSpawnCards walks with
            // typeIndex.
            save.SpawnCardTypes += deckCardSlot[i].GetCardTypes();
        }
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    private void OnApplicationPause(bool pause)
    {
        // Saves only when the app is paused, not when it resumes.
        if (pause)
        {
            SaveGame();
        }
    }

    private void SaveGame()
    {
        string scene = SceneManager.GetActiveScene().name;
        // Only the three game scenes save, so leaving a menu does not overwrite the board save.
        if (scene == "2_Game_Phone" || scene == "2_Game_X" || scene == "2_Game_Pad")
        {
            Debug.Log("App Paused");
            MainSave save = MainSave.GetEmptySave();
            // After game over, only the level is kept, and the next Start deals a new board.
            if (endGame)
            {
                save.CurrentLevel = Singleton<LevelSystem>.Instance.CurrentLevel;
            }
            else
            {
                // The level, XP and undo count set after these calls are the same values
                // SaveGame(save) already wrote.
                SaveGame(save);
                CollectCards(save);

                save.CurrentLevel = Singleton<LevelSystem>.Instance.CurrentLevel;
                save.XPCount = Singleton<LevelSystem>.Instance.XPCount;
                save.UndoCount = undoAvailable;
            }
            save.Version = SaveFileVersion;
            // Both undo slots are saved on every exit from a game scene, and Start reads them
            // back.
            PlayerPrefs.SetString("FirstUndo", JsonUtility.ToJson(firstUndoMove));
            PlayerPrefs.SetString("SecondUndo", JsonUtility.ToJson(secondUndoMove));
            SaveGameSystem.SaveGame(save, "MainSave");
            Debug.Log("game progress saved");
        }
    }

    #region Power Ups

    // power ups
    public void AddUndo()
    {
        // Extra undos beyond MaxUndo are dropped; with MaxUndo 2, a third pickup leaves the count
        // at 2.
        if (undoAvailable < MaxUndo)
        {
            undoAvailable += 1;
        }
        UndoButton.UpdateUI(undoAvailable);
    }

    public void Undo()
    {
        // firstUndoMove is null after a failed load or after two undos in a row; the undo is then
        // refused and kept.
        if (undoAvailable > 0 && firstUndoMove != null)
        {
            // The undo is spent before the load. A load that throws is only logged, and the undo
            // is not returned.
            undoAvailable -= 1;

            // destroy all existing cards
            GameObject[] cards = GameObject.FindGameObjectsWithTag("Card");

            foreach (GameObject card in cards)
            {
                Destroy(card);
            }

            // Columns are rebuilt from their roots, so slots must point back at defaultSlots
            // before LoadCards runs.
            for (int i = 0; i < defaultSlots.Length; i++)
            {
                slots[i] = defaultSlots[i];
                // The root's box went off when a card was put on it; LoadCards turns it off again
                // where the column is not empty.
                slots[i].GetComponent<Card>().ReactivateBox();
            }

            // load data into first undo object
            hCCounter = firstUndoMove.hCCounter;
            // If the button's count has grown since the snapshot, Replenish is called once.
            if (discardB.GetCount() > firstUndoMove.discard)
            {
                discardB.Replenish();
            }

            try
            {
                // Columns load before decks. LoadSpawnCards re-initialises every deck from the
                // snapshot.
                LoadCards(firstUndoMove);
                LoadSpawnCards(firstUndoMove);
            }
            catch (Exception e)
            {
                Debug.Log("Error : " + e);
            }

            // promote the 2nd undo slot to 1st slot
            firstUndoMove = secondUndoMove;
            secondUndoMove = null;
        }
        UndoButton.UpdateUI(undoAvailable);
    }

    public void Advance()
    {
        // No snapshot is taken once the game is over, which keeps the last playable board in the
        // history.
        if (!CheckGameOver())
        {
            // The old first slot becomes the second and the oldest one is discarded, so at most
            // two moves can be undone.
            secondUndoMove = firstUndoMove;
            firstUndoMove = new MainSave();
            // SaveGame(firstUndoMove) records the score, level and decks, and CollectCards adds
            // the columns.
            SaveGame(firstUndoMove);
            CollectCards(firstUndoMove);
        }
    }
    #endregion

    // functions
    public int GetMultiplier()
    {
        return cardMultiplierSlot.multiplier;
    }

    public int GetAvailableUndo()
    {
        return undoAvailable;
    }
}
