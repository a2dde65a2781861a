using System;
using System.IO;
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new run of the start (example/) on its own save folder, with the game's output
/// captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory("card-game-").FullName;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        Application.persistentDataPath = dir;
        Screen.width = 1080;
        Screen.height = 1920;
        SystemInfo.deviceModel = "Phone";
        MMVibrationManager.supported = true;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dir, true);
    }

    protected string Output { get { return output.ToString(); } }
    protected void ClearOutput() { output.GetStringBuilder().Clear(); }
    protected static GameManager Game { get { return GameManager.instance; } }
    protected static Deck Deck { get { return Object.FindObjectOfType<Deck>(); } }
    protected static DiscardButton Discard { get { return Object.FindObjectOfType<DiscardButton>(); } }
    protected static string Column(int n) { return Game.slots[n - 1].GetComponent<Card>().CollectColumn(); }
    protected static string ColumnTypes(int n) { return Game.slots[n - 1].GetComponent<Card>().CollectColumnTypes(); }
    protected static void Do(params string[] commands) { foreach (string c in commands) GameHost.Command(c); }
    protected void Start(bool desktop = false) { GameHost.Start(dir, desktop, 7); }

    /// <summary>Loads the game scene again through LevelManager, as retry does.</summary>
    protected static void LoadGameScene(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Game.LvlMan.LoadGame();
            Do("wait 1");
        }
    }

    /// <summary>A board to start from: the deck, then columns; every card Normal unless edited.</summary>
    protected void Board(string deck, string[] columns = null, Action<MainSave> edit = null)
    {
        MainSave save = new MainSave { Version = 1, score = 0 };
        save.spawn[0] = deck;
        save.SpawnCardTypes = Normal(deck);
        for (int i = 0; columns != null && i < columns.Length; i++)
        {
            save.slots[i] = columns[i];
            save.SlotsCardTypes[i] = Normal(columns[i]);
        }
        if (edit != null) edit(save);
        SaveGameSystem.SaveGame(save, "MainSave");
    }

    static string Normal(string values) { return string.Concat(values.Split(',').Skip(1).Select(v => ",1")); }

    /// <summary>Nine cards that never merge, so a tenth fills the column.</summary>
    protected static readonly string NineCards = ",1,2,1,2,1,2,1,2,1";

    protected static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
}
