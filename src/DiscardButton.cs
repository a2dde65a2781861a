/*
 * A discard pile with limit slots. Dropping a card on it destroys the card, marks the next slot as
 * used and starts a short cooldown. Once slots are spent, a rewarded or interstitial ad from the
 * ad SDK can free one. Ads per level are capped at half the current level unless the player's
 * cohort removes the cap. The watched count is stored in PlayerPrefs and cleared on level up and
 * on game reset, and a polling timer refreshes which slot icons offer a video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiscardButton : MonoBehaviour
{
    [Tooltip("The sprites that need to be changed")]
    public SpriteRenderer[] sR;
    public SpriteRenderer[] sRIcons;
    [Tooltip("Whether the play can click this to discard a card, if this is false, only dragging a card will work")]
    public bool clickable = false;

    [SerializeField]
    private int limit = 2;
    public SpriteRenderer cardDropGlow;
    private int count = 0;
    BoxCollider2D box;

    [Header("Reward Video")]
    public Sprite xSprite;
    public Sprite videoSprite;

      [Tooltip("Amount of time, in seconds, before the player can press the discard button again. WARNING: DO NOT PUT BELOW 0.5")]
    public float discardTime = 1f;
    bool discardable = true;
    public bool IsDiscardable { get => discardable; }
    public float networkCheckTimer = 1f;
    private float _networkCheckTimer;
    public bool limitRewardVideo = true;
    int rewardAdWatchLimit = 0;
    int rewardAdWatched = 0;
    string rewardAdWatchedID = "DiscardCount";

    void Start()
    {
        box = GetComponent<BoxCollider2D>();
        _networkCheckTimer = networkCheckTimer;
        sRIcons = new SpriteRenderer[sR.Length];
        for (int i = 0; i < sR.Length; i++)
        {
            // Index 1 takes the first child renderer, since GetComponentsInChildren lists the
            // slot's own renderer first.
            sRIcons[i] = sR[i].GetComponentsInChildren<SpriteRenderer>()[1];
        }
        // Subscribed here and removed in OnDestroy.
        GameManager.instance.lvlSys.onLevelUp += OnLevelUp;
        GameManager.instance.onGameReset += OnGameReset;

        // Carries the ad count over between sessions.
        if(PlayerPrefs.HasKey(rewardAdWatchedID))
        {
            rewardAdWatched = PlayerPrefs.GetInt(rewardAdWatchedID);
        }

        if(VoodooSauce.GetPlayerCohort() == "UnlimitedDiscardRewards") // Unlimited Reward Video Rule
        {
            limitRewardVideo = false;
        }

        RewardLimitCheck();
    }

    void OnDestroy()
    {
        GameManager.instance.lvlSys.onLevelUp -= OnLevelUp;
        GameManager.instance.onGameReset -= OnGameReset;
    }

    public void OnGameReset()
    {
        rewardAdWatched = 0; // Reset the rewardsWatched function.
        PlayerPrefs.SetInt(rewardAdWatchedID, rewardAdWatched);
    }

    void Update()
    {
        // networkCheckTimer counts down, while _networkCheckTimer keeps the configured interval to
        // reload it.
        networkCheckTimer -= Time.deltaTime;
        if(networkCheckTimer <= 0f)
        {
            networkCheckTimer = _networkCheckTimer;
            RewardVideoSpriteCheck();
        } 
    }

    public void OnLevelUp()
    {
        rewardAdWatched = 0;
        PlayerPrefs.SetInt(rewardAdWatchedID, rewardAdWatched);
        RewardLimitCheck();
    }

    public void RewardLimitCheck()
    {
        int level = GameManager.instance.lvlSys.CurrentLevel;
        // Integer half of the level: level 5 allows 2 ads, and levels 0 and 1 allow none.
        rewardAdWatchLimit =  level >= 2 ? level / 2 : 0;
    }

    public bool CanWatchAdVideo()
    {

          // No network, a reached cap or an unavailable ad each return false; the interstitial
          // cohort checks interstitial availability instead of rewarded video.
          if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (limitRewardVideo && rewardAdWatched >= rewardAdWatchLimit) {
            return false;
        }

        if(Global.instance.enableVoodooAB && VoodooSauce.GetPlayerCohort() == "FSinsteadofRV") { // Override AB Test
            Debug.Log("Interstital Available for Undo : " + VoodooSauce.IsInterstitialAvailable());
            return VoodooSauce.IsInterstitialAvailable();
        }
        Debug.Log("Reward Available Check for Undo : " + VoodooSauce.IsRewardedVideoAvailable());
        return VoodooSauce.IsRewardedVideoAvailable();
    }

    /// <summary>
    /// Every icon first returns to xSprite. When an ad can be watched, the first used slots show
    /// videoSprite, no more than the cap when capped. Example: a cap of 1 with 2 used slots marks
    /// only slot 0.
    /// </summary>
    public void RewardVideoSpriteCheck()
    {
            for (int i = 0; i < sR.Length; i++)
            {
                sRIcons[i].sprite = xSprite;
            }
            
            if (CanWatchAdVideo())
            {
                int videoRewardCount = 0;
                if(limitRewardVideo) {
                    videoRewardCount = (rewardAdWatchLimit < count) ? rewardAdWatchLimit : count;
                }
                else
                {
                    videoRewardCount = count;
                }

                for (int i = 0; i < videoRewardCount; i++)
                {
                    sRIcons[i].sprite = videoSprite;
                }
            }
    }

    /// <summary>
    /// Frees the highest used slot and opens a pile that was full. This assumes count is above 0
    /// when the ad finishes.
    /// </summary>
    private void OnAdComplete() {
        count--;
        rewardAdWatched++;
        PlayerPrefs.SetInt(rewardAdWatchedID, rewardAdWatched);
        // Alpha 0 hides the freed slot, and the collider comes back in case Deplete turned it off.
        sR[count].color = new Color(sR[count].color.r,sR[count].color.g,sR[count].color.b, 0f);
        sRIcons[count].sprite = xSprite;
        box.enabled = true;
    }

    private void OnRewardedVideoFinished(bool watchedFullVideo) {
        if(watchedFullVideo) {
            OnAdComplete();    
        }
        
    }

    /// <summary>
    /// Shows the video that frees a slot: an interstitial for the FSinsteadofRV cohort, as
    /// CanWatchAdVideo decides, else a rewarded video.
    /// </summary>
    public void WatchRewardVideo()
    {
        if (Global.instance.enableVoodooAB && VoodooSauce.GetPlayerCohort() == "FSinsteadofRV")
        {
            // The interstitial callback always reports a full view, so closing it frees a slot.
            VoodooSauce.ShowInterstitial(() => OnRewardedVideoFinished(true));
        }
        else
        {
            VoodooSauce.ShowRewardedVideo(OnRewardedVideoFinished);
        }
    }

    private void DebugVoodooRewardVideo() {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        Debug.Log("RewardVideoIssue : Internet connectivity issue");
        
        if(!VoodooSauce.IsRewardedVideoAvailable()) 
        Debug.Log("RewardVideoIssue : Voodoo Reward Video not available");

        if(!CanWatchAdVideo())
        Debug.Log("RewardVideoIssue : Reward video limit reached for level " + GameManager.instance.lvlSys.CurrentLevel + ". Current Limit : " + rewardAdWatchLimit + ", Videos Watched : " + rewardAdWatched);
    }

    /// <summary>
    /// Logs ad diagnostics first. A card is destroyed only if the cooldown has ended and a slot is
    /// free; returning false leaves the card alone.
    /// </summary>
    public bool Discard(Transform trans)
    {
        DebugVoodooRewardVideo();

        if (discardable && Deplete())
        {
            RewardLimitCheck();
            discardable = false;
            Destroy(trans.gameObject);
            StartCoroutine(Timer());
            return true;
        }
        else
        {
            return false;
        }
    }

    //  Used to Discard a card
    public bool Deplete()
    {
        // Marks slot count as used by raising its alpha, then advances count. Only a clickable
        // button turns its collider off when full. It also releases GameManager.lockCard.
        if (count < limit)
        {
            sR[count].color = new Color(sR[count].color.r, sR[count].color.g, sR[count].color.b, 255f);
            count++;
            if (count >= limit && clickable)
            {
                box.enabled = false;
            }
            GameManager.instance.lockCard = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsDeplete()
    {
        return count >= limit;
    }
    //  Used to replenish discard pile after removing a card from it
    public void Replenish()
    {
        // Frees the most recently used slot; does nothing when no slot is used.
        if (count > 0)
        {
            count--;
            sR[count].color = new Color(sR[count].color.r, sR[count].color.g, sR[count].color.b, 0f);
            box.enabled = true;
        }
    }

    /// <summary>
    /// Empties every slot from the top down and turns the collider back on.
    /// </summary>
    public void FullReplenish()
    {
        while (count > 0)
        {
            count--;
            sR[count].color = new Color(sR[count].color.r, sR[count].color.g, sR[count].color.b, 0f);
        }
        box.enabled = true;
    }

    //  Used during Loading a new level
    public void LoadIn(int c)
    {
        // Fetches the collider here as well, since Deplete needs it and Start may not have run
        // yet. c must be at most limit, because Deplete stops advancing count there.
        box = GetComponent<BoxCollider2D>();
        while (count < c)
        {
            Deplete();
        }
    }

    public int GetCount()
    {
        return count;
    }

    //  Used to glide the card into the discard pile, this is not used at the moment
    IEnumerator Lerper(Transform targetTransform, Vector3 targetPosition)
    {
        Debug.Log("1");
        if (targetTransform != null)
        {
            while (Vector3.Distance(targetTransform.position, targetPosition) > 0.1f)
            {
                Debug.Log("2");
                targetTransform.position = Vector3.Lerp(targetTransform.position, targetPosition, Time.deltaTime);
                if (Vector3.Distance(targetTransform.position, targetPosition) < (0.1f))
                {
                    Destroy(targetTransform.gameObject);
                    Debug.Log("destroyed");
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    IEnumerator Timer()
    {
        // Cooldown that reopens Discard after discardTime seconds.
        yield return new WaitForSeconds(discardTime);
        discardable = true;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Glows only while a slot is free.
        if (count < limit)
        {
            cardDropGlow.enabled = true;
            Global.instance.sound.OuterGlow();
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        cardDropGlow.enabled = false;
    }

    //  Used to print out necessary information for error checking
    public void TestPrintout()
    {
        Debug.Log("SR count: " + sR);
        for (int i = 0; i < sR.Length; i++)
        {
            Debug.Log("SR i: " + i + ", contains: " + sR[i]);
        }
        Debug.Log("Count: " + count);
        Debug.Log("Card glow: " + cardDropGlow);
        Debug.Log("Box: " + box);
    }
}
