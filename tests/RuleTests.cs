/*
 * Checks game rules end to end by setting up a saved board, starting the game, driving input
 * through scripted steps and reading back columns, deck, points and counters. Random rules are
 * sampled many times so the asserted ranges hold however the draws fall.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: merge points, spawning, power-up cards, loading saves.</summary>
public class RuleTests : GameTest
{
    [Theory]
    [InlineData(",4,3,2", 8 + 16 * 2 + 32 * 3, ",5")]
    [InlineData(",5,3,2", 8 + 16 * 2, ",5,4")]
    public void MergePointsFollowTheChainUntilACardDoesNotMatch(string column, int points, string after)
    {
        Board(",2,1", new[] { column });
        Start();
        Do("drag deck column 1", "wait 2");
        Assert.Equal(after, Column(1));
        Assert.Equal(points, Game.lvlSys.XPCount);
    }

    [Fact]
    public void WeightedSpawnsReachHigherValuesAsTheHighestCardGrows()
    {
        Start();
        int[] low = Spawned(300);
        Assert.Equal(new[] { 1, 2, 3 }, low.Distinct().OrderBy(v => v));
        GameManager.highestValue = 5;
        int[] high = Spawned(300);
        // With the highest value at 5, at least one of 300 draws must go above 3, and none above
        // 8.
        Assert.True(high.Max() > 3 && high.Max() <= 8);
        // A new game's first deal comes from the fresh odds again.
        GameManager.highestValue = 10;
        LoadGameScene(1);
        // Skip(1) drops the empty entry before the leading comma of the deck string.
        Assert.All(Deck.GetCards().Split(',').Skip(1), v => Assert.InRange(int.Parse(v), 1, 3));
    }

    [Fact]
    public void EqualSpawnsRunToTheLimitOrSevenForTheCohort()
    {
        Start();
        Game.spawnEqual = 4;
        Assert.Equal(new[] { 1, 2, 3, 4 }, Spawned(200).Distinct().OrderBy(v => v));
        VoodooSauce.cohort = "7CardsSpawned";
        // The cohort raises the equal-odds range to 1 through 7 even though the limit stays at 4.
        Assert.Equal(Enumerable.Range(1, 7), Spawned(300).Distinct().OrderBy(v => v));
    }

    [Theory]
    [InlineData(9, 7, 8)]
    [InlineData(12, 7, 9)]
    [InlineData(5, 1, 8)]
    public void EveryFourthPlayDealsAHighCardInTheRange(int highest, int min, int max)
    {
        Start();
        GameManager.highestValue = highest;
        // Each pass sets the counter to 3 so that the next check deals a high card, and each dealt
        // value is checked against the range.
        for (int i = 0; i < 20; i++)
        {
            Game.hCCounter = 3;
            Game.PlayCardSpawnCheck(Deck);
            int value = int.Parse(Deck.GetCards().Split(',').Last());
            Assert.InRange(value, min, max);
        }
        // The check sets the counter back to 0 after it deals.
        Assert.Equal(0, Game.hCCounter);
    }

    [Fact]
    public void PowerUpPointsDealAnUndoCardThenWildCardsWhileItIsInPlay()
    {
        Board(",5,5", new[] { ",5", ",5" }, s => s.PowerupPoints = 100);
        Start();
        Do("drag deck column 1");
        // Both deck cards are typed after 100 power-up points: the new one gets type 1.
        Assert.Equal(",1,0", Deck.GetCardTypes());
        Game.lvlSys.SetPowerupPoints(100);
        Do("drag deck column 2");
        // With the type 1 card still in play, the next card gets type 2 instead.
        Assert.Equal(",0,2", Deck.GetCardTypes());
    }

    [Fact]
    public void AVideoThatFreesASlotOpensAFullClickablePileAgain()
    {
        Board(",2,3", null, s => { s.CurrentLevel = 2; s.discard = 1; });
        Start(desktop: true);
        Discard.clickable = true;
        // One click discards the next card, filling the pile, and its video frees a slot.
        Do("tap discard");
        Assert.Equal(1, Discard.GetCount());
        Do("drag deck discard");
        Assert.Equal(2, Discard.GetCount());
    }

    [Fact]
    public void UndosStopAtTheMaximum()
    {
        Board(",2,1", new[] { ",2" }, s => { s.SpawnCardTypes = ",0,1"; s.UndoCount = 2; });
        Start();
        Do("drag deck column 1");
        // The save already holds 2 undos, so playing the type 1 card leaves the count at 2.
        Assert.Equal(2, Game.GetAvailableUndo());
    }

    [Fact]
    public void UndoAfterAPlayOnAnEmptyColumnLeavesTheColumnOpen()
    {
        Board(",2,3", null, s => s.UndoCount = 1);
        Start();
        Do("drag deck column 1", "tap undo");
        Assert.Equal("", Column(1));
        Do("drag deck column 1");
        // The column must still take a card after the undo emptied it.
        Assert.Equal(",2", Column(1));
    }

    [Fact]
    public void AnUndoWithNoSnapshotLeftIsRefusedAndKept()
    {
        Board(",2,3", new[] { ",5" }, s => s.UndoCount = 2);
        Start();
        Do("drag deck column 2", "tap undo");
        Assert.Equal("", Column(2));
        Assert.Equal(1, Game.GetAvailableUndo());
        // One undo is still counted, but no snapshot remains, so the board and deck stay as they
        // are and the count stays 1.
        Do("tap undo");
        Assert.Equal(",5", Column(1));
        Assert.Equal(",2,3", Deck.GetCards());
        Assert.Equal(1, Game.GetAvailableUndo());
    }

    [Fact]
    public void ASavedBoardLoadsWithItsCardTypes()
    {
        Board(",2,3", new[] { ",4,1", ",3" }, s => { s.SlotsCardTypes[0] = ",1,0"; s.SlotsCardTypes[1] = ",2"; s.SpawnCardTypes = ",1,2"; });
        Start();
        Assert.Equal(",4,1", Column(1));
        Assert.Equal(",1,0", ColumnTypes(1));
        Assert.Equal(",2", ColumnTypes(2));
        Assert.Equal(",1,2", Deck.GetCardTypes());
        Assert.True(Game.lvlSys.UndoSpawned);
        // A column size of 2 matches the two loaded cards in ",4,1".
        Assert.Equal(2, Game.ColumnSize[0]);
    }

    [Fact]
    public void AnOlderSaveVersionStartsFresh()
    {
        Board(",2,3", new[] { ",4" }, s => { s.Version = 0; s.CurrentLevel = 3; s.score = 50; });
        Start();
        Assert.Equal("", Column(1));
        Assert.Equal(1, Game.lvlSys.CurrentLevel);
        // A save with version 0 is dropped, so the cards, the level and the score all start fresh.
        Assert.Equal("0", Game.scoreText[0].text);
    }

    /// <summary>Values of cards the game deals through its own spawn rule.</summary>
    static int[] Spawned(int count)
    {
        // Each call appends to the deck. TakeLast keeps only the values from this run, and Skip(1)
        // drops the empty leading entry.
        for (int i = 0; i < count; i++) Game.SpawnCard(0, -1);
        return Deck.GetCards().Split(',').Skip(1).Select(int.Parse).TakeLast(count).ToArray();
    }
}
