using System;

/// <summary>
/// One saved game: what GameManager writes on pause, quit and game over, and keeps as undo
/// snapshots. Decks and columns are comma lists that start with a comma.
/// </summary>
[Serializable]
public class MainSave
{
    public int Version;
    public int score;
    public int multiplier = 1;
    public int hCCounter;
    public int discard;
    public int UndoCount;
    public int CurrentLevel = 1;
    public int XPCount;
    public int PowerupPoints;
    // One entry per spawn deck.
    public string[] spawn = { "" };
    public string SpawnCardTypes = "";
    // One entry per column.
    public string[] slots = { "", "", "", "" };
    public string[] SlotsCardTypes = { "", "", "", "" };

    /// <summary>
    /// A save with no game in progress: Start reads a negative score at level 1 as a fresh board.
    /// </summary>
    public static MainSave GetEmptySave()
    {
        return new MainSave { score = -1 };
    }
}
