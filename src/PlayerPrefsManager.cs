/*
 * Reads and writes three PlayerPrefs int keys. A missing multiplier reads as 1 and a missing high
 * score as 0. The score is written here, but this class has no method to read it back.
 */
using UnityEngine;

/// <summary>
/// The score, global multiplier and high score, kept in PlayerPrefs.
/// </summary>
public static class PlayerPrefsManager
{
    public static void SetScore(int score)
    {
        PlayerPrefs.SetInt("Score", score);
    }

    public static void SetMultiplier(int multiplier)
    {
        PlayerPrefs.SetInt("Multiplier", multiplier);
    }

    public static int GetMultiplier()
    {
        return PlayerPrefs.GetInt("Multiplier", 1);
    }

    public static int GetHighScore()
    {
        return PlayerPrefs.GetInt("HighScore", 0);
    }

    public static void SetHighScore(int highScore)
    {
        PlayerPrefs.SetInt("HighScore", highScore);
    }
}
