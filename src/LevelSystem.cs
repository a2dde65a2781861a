using System;
using UnityEngine;

/// <summary>
/// The player's level and XP, fed by merge points, and the power-up points that decide when the
/// deck deals an Undo or a Wild card.
/// </summary>
public class LevelSystem : MonoBehaviour
{
    [Tooltip("XP needed to go from one level to the next")]
    public int xpPerLevel = 500;
    [Tooltip("Power-up points needed before a power-up card is dealt")]
    public int powerupThreshold = 150;

    public Action onLevelUp;

    private int currentLevel = 1;
    private int powerupPoints;

    public int CurrentLevel { get => currentLevel; }
    public int XPCount { get; set; }
    /// <summary>
    /// True while an Undo card is in play, so no second one is dealt.
    /// </summary>
    public bool UndoSpawned { get; set; }

    public void SetCurrentLevel(int level)
    {
        currentLevel = level;
    }

    public int GetPowerupPoints()
    {
        return powerupPoints;
    }

    public void SetPowerupPoints(int points)
    {
        powerupPoints = points;
    }

    /// <summary>
    /// Merge points count as XP and as power-up points. XP past what a level needs carries over.
    /// </summary>
    public void AddScore(int points)
    {
        powerupPoints += points;
        XPCount += points;
        while (XPCount >= xpPerLevel)
        {
            XPCount -= xpPerLevel;
            currentLevel++;
            if (onLevelUp != null)
            {
                onLevelUp();
            }
            if (Global.instance != null)
            {
                Global.instance.sound.LevelUp();
            }
        }
    }

    /// <summary>
    /// Normal until the power-up points reach their threshold; then they start over and the card is
    /// an Undo, or a Wild while an Undo is still in play.
    /// </summary>
    public CardType GetCardTypeToSpawn()
    {
        if (powerupPoints < powerupThreshold)
        {
            return CardType.Normal;
        }
        powerupPoints = 0;
        if (UndoSpawned)
        {
            return CardType.Wild;
        }
        UndoSpawned = true;
        return CardType.Undo;
    }
}
