// The board played through the host as a player plays it, then the rules it rests on, played in-process on small boards.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests run in two ways. Some start a separate host process through HostSession and drive it with
/// text commands, parsing what it prints. The rest load a level built from board text in this
/// process and step frames through Engine. The in-process helpers share static state through
/// The.gameLogic and the registered flag, so each Play call tears down the previous level first.
/// </summary>
public class BoardTests
{
    // Level 2 (jelly): one lucky swap can win level 1 (a score level) with its cascade, never level 2.
    const string ToLevel2 = "wait 1;click playButton;wait 2;click LevelFirstCampaign2;wait 2;click PlayButton;wait 1;show";

    [Fact]
    public void ALevelFromTheMapBurnsRefillsAndScoresAMatchAndRefusesASwapThatDoesNotMatch()
    {
        // Prefs writes a save with level 2 unlocked into a fresh directory, and the host is
        // started on that directory.
        using (HostSession host = new HostSession(Prefs(p => p.GetCampaignProgress(Campaign.FirstCampaign).UnlockLevel(2))))
        {
            string screen = host.Do(ToLevel2);
            Assert.Contains("movesLabel: 25", screen);
            string[][] board = ParseBoard(screen);
            // FindSwap(board, false) picks a swap that forms no line of three. The game must
            // refuse it, so the move count stays at 25 and the board is unchanged.
            screen = host.Do("swap " + string.Join(" ", FindSwap(board, false)) + ";wait 1;show");
            Assert.Contains("movesLabel: 25", screen);
            Assert.Equal(Flat(board), Flat(ParseBoard(screen)));
            // After ten idle seconds the output is expected to carry a line starting with "hint ".
            Assert.Matches("(?m)^hint ", host.Do("wait 10;show"));
            // The board parsed before the refused swap is still valid here, because the assertions
            // above showed it did not change.
            screen = host.Do("swap " + string.Join(" ", FindSwap(board, true)) + ";wait 3;show");
            Assert.Contains("movesLabel: 24", screen);
            Assert.DoesNotMatch("(?m)^hint ", screen);
            // Carriage returns are stripped so that the "\n" in the pattern also matches output
            // with Windows line endings.
            Assert.DoesNotContain("scoreLabel: 0\n", screen.Replace("\r", ""));
            Assert.NotEqual(Flat(board), Flat(ParseBoard(screen)));
            // No parsed cell may read ".", so every cell burned by the match has been refilled.
            Assert.DoesNotContain(".", ParseBoard(screen).SelectMany(r => r));
        }
    }

    [Fact]
    public void OutOfMovesTheOwnedAddMovesIsOfferedAndClosingItLosesTheLevel()
    {
        using (HostSession host = new HostSession(Prefs(p =>
        {
            p.GetCampaignProgress(Campaign.FirstCampaign).UnlockLevel(2);
            p.Boosters[SpellKind.AddMoves] = 1;
        })))
        {
            string screen = host.Do(ToLevel2);
            // The assertions below expect this single matching swap, sent after the key command,
            // to leave the level out of moves.
            screen = host.Do("key F11 alt;swap " + string.Join(" ", FindSwap(ParseBoard(screen), true)) + ";wait 4;show");
            Assert.Contains("popup SpellPopup", screen);
            Assert.Contains("SpellName: Extra moves", screen);
            Assert.Contains("/UseButton", screen);
            // Declining the owned Extra moves booster has to end the level as lost, with "No moves
            // left" as the reason.
            screen = host.Do("click CloseButton;wait 2;show");
            Assert.Contains("popup LiveLostPopup", screen);
            Assert.Contains("Reason: No moves left", screen);
        }
    }

    [Fact]
    public void EachBoosterOfThePanelIsCast()
    {
        // Each of the five boosters is granted once. The final loop checks that every count is 0,
        // which proves each one was spent.
        SpellKind[] boosters = { SpellKind.AddMoves, SpellKind.Shuffle, SpellKind.Joker, SpellKind.Killer, SpellKind.Mega };
        using (HostSession host = new HostSession(Prefs(p =>
        {
            p.GetCampaignProgress(Campaign.FirstCampaign).UnlockLevel(2);
            Array.ForEach(boosters, b => p.Boosters[b] = 1);
        })))
        {
            host.Do(ToLevel2);
            // Extra moves takes the counter from 25 to 35. Killer is used on a cell without
            // spending a move, so 35 still holds after the Mega click.
            string screen = host.Do("click BoosterAddMoves;wait 1;click BoosterKiller;swap 0 0 0 1;wait 3;click BoosterMega;wait 1;show");
            Assert.Contains("movesLabel: 35", screen);
            // Parsed cells are cut to six characters, so a Mega candy is matched through the
            // prefix "Meg" rather than its full name.
            Assert.Contains("Meg", string.Join(" ", Flat(ParseBoard(screen))));
            string log = host.Do("click BoosterShuffle;wait 6");
            // The shuffle can run longer than six seconds. This polls for up to 20 more seconds
            // until the accumulated output shows "ShuffleCoroutine-", so the Joker click does not
            // land mid-shuffle.
            for (int second = 0; second < 20 && !log.Contains("ShuffleCoroutine-"); second++)
            {
                log += host.Do("wait 1");
            }
            screen = host.Do("click BoosterJoker;wait 4;show");
            foreach (SpellKind booster in boosters)
            {
                Assert.Contains("Booster" + booster + "/count: 0", screen);
            }
        }
    }

    [Fact]
    public void TheWaterOfTheWaterLevelReachesTheGateOnceTheDummyRowIsBroken()
    {
        using (HostSession host = new HostSession(Prefs(p =>
        {
            p.GetCampaignProgress(Campaign.SecondCampaign).UnlockLevel(8);
            p.Boosters[SpellKind.Killer] = 1;
        })))
        {
            // This navigates through the menus into the unlocked level of the second campaign.
            string screen = host.Do("wait 1;click playButton;wait 2;click PlayButton;wait 2;click PlayButton;wait 5;show");
            Assert.Contains("Lead the water to the exit", screen);
            Assert.DoesNotContain("popup WinLevelPopup", screen);
            // The level is not yet won. After Killer is used and the swap is made, thirty seconds
            // are allowed for the win popup to appear.
            screen = host.Do("click BoosterKiller;swap 3 3 3 4;wait 30;show");
            Assert.Contains("popup WinLevelPopup", screen);
        }
    }

    [Fact]
    public void MatchesBurnAndScoreAndTheirShapeMakesTheSpecial()
    {
        string[] boards =
        {
            "g b r y g\nb r y g b\ny g r r b\nr b g y g\ng y b g y",
            "g b r y g\nb r y g b\nr g r r y\ny b g y b\ng y b g y",
            "g b y g y\nb y r g b\nr r g r r\ny b y y b\ng y b g y",
            "g b r y g\nb y r g b\nr r g b y\ny b r y r\ng y b y g",
        };
        // Each swap is given as x, y, x2, y2, matching GetCell(x, y). In board 0, cell (1,1) holds
        // r and (1,2) holds g. Swapping them gives row 2 "y r r r b", which is three reds. Boards
        // 1 and 2 give four and five reds in a row. Board 3 gives a row of three plus a column of
        // three that meet at (2,2).
        int[][] swaps = { new[] { 1, 1, 1, 2 }, new[] { 1, 1, 1, 2 }, new[] { 2, 1, 2, 2 }, new[] { 2, 3, 2, 2 } };
        // This is the kind expected at the destination cell of the swap: a plain candy for three,
        // a line candy for four in a row, Mega for five in a row, and Fantik for the corner shape.
        ItemKind[] made = { ItemKind.Normal, ItemKind.LineHorizontal, ItemKind.Mega, ItemKind.Fantik };
        // These scores equal 20 per burned candy in each case: 3 → 60, 4 → 80 and 5 → 100 for both
        // five-candy shapes.
        int[] scores = { 60, 80, 100, 100 };
        for (int i = 0; i < boards.Length; i++)
        {
            GameLogic logic = Play(Level(boards[i]));
            Assert.True(Swap(swaps[i][0], swaps[i][1], swaps[i][2], swaps[i][3]));
            // Run(.15f) steps 5 frames, because 0.15 × 30 = 4.5 and the loop runs while i < 4.5.
            Run(.15f);
            Assert.Equal(scores[i], (int)logic.score);
            Assert.Equal(made[i], logic.GetCell(swaps[i][2], swaps[i][3]).candy.GetKind());
        }
        // This acts on the last board loaded. Swapping (0,0) g with (1,0) b gives column 0 "b b r"
        // and column 1 "g y r", so no line forms and the swap is refused.
        Assert.False(Swap(0, 0, 1, 0));
        // The refused swap must leave the move counter where the one accepted swap left it.
        Assert.Equal(1, The.gameLogic.moves);
    }

    [Fact]
    public void SpecialsSwappedTogetherBurnTheirCombinedArea()
    {
        // Read as y × 4 + x, the expected indices are the rest of row 0 (0, 2, 3) and the rest of
        // column 1 (9, 13). The crossing line candies themselves are excluded by BurnedBySwap.
        string lines = "g Hr y g\nb Vr g b\nr g b y\ny b r g";
        HashSet<int> burned = BurnedBySwap(lines, 1, 0, 1, 1);
        Assert.Equal(new[] { 0, 2, 3, 9, 13 }, burned.OrderBy(c => c));
        string mega = "g b r y\nb M g b\ny r b y\nr b r g";
        // Swapping Mega with the red at (1,2) burns every red on the board. The reds sit at
        // indices 2, 9, 12 and 14.
        Assert.Equal(new[] { 2, 9, 12, 14 }, BurnedBySwap(mega, 1, 1, 1, 2).OrderBy(c => c));
        string wrapped = "g b r y g\nb y g b y\ny r Fg r b\nr b Fy g y\ng y b g r";
        // Two swapped Fantik candies burn all 23 other cells of the 5 × 5 board.
        Assert.Equal(25 - 2, BurnedBySwap(wrapped, 2, 2, 2, 3).Count);
    }

    [Fact]
    public void CandiesFallIntoHolesTheGeneratorsRefillAndAWallIsFilledFromTheSide()
    {
        // Golds start at (0,0) and (2,0). Row 1 holds holes "." at x = 0 to 2, which must be
        // filled by falling candies and by the generators.
        LevelConfig level = Level("G g G b y\n. . . g b\n. . . b y\ny b g y g");
        // A wall below (0,0) holds that gold in place, so (0,1) can only be filled from a
        // neighbouring column.
        level.rows[0].cells[0].wallHorizontal = true;
        // This cell takes no candy but lets candies pass through. The second gold therefore ends
        // at (2,2) and (2,1) stays empty.
        level.rows[1].cells[2].isAvalable = false;
        level.rows[1].cells[2].isPassable = true;
        GameLogic logic = Play(level);
        Run(3);
        Assert.Equal(ItemKind.Gold, logic.GetCell(0, 0).candy.GetKind());
        Assert.Equal(ItemKind.Gold, logic.GetCell(2, 2).candy.GetKind());
        Assert.Null(logic.GetCell(2, 1).candy);
        Assert.All(new[] { logic.GetCell(0, 1), logic.GetCell(0, 2), logic.GetCell(1, 0), logic.GetCell(1, 1), logic.GetCell(2, 0) }, c => Assert.NotNull(c.candy));
        Assert.True(logic.IsReady());
    }

    [Fact]
    public void AMatchHitsTheBlockersAndContentsAroundIt()
    {
        // C marks the chocolates at (0,1) and (4,4), 2 marks a Creme2 and D marks a Dummy. These
        // all sit in row 1, directly above the row that the swap turns into four reds.
        LevelConfig level = Level("g b r y g\nC 2 D g b\nr r g r y\ny b r y b\ng y b g C", "{\"WinCondition\":\"DestroyAllCreme\"}");
        level.rows[2].cells[0].cellKind = CellKind.Jelly2;
        level.rows[2].cells[1].cellKind = CellKind.MovingJelly;
        level.rows[2].cells[3].cage = true;
        GameLogic logic = Play(level);
        CandyObject caged = logic.GetCell(3, 2).candy;
        // Swapping (2,2) g with (2,3) r makes row 2 "r r r r y". This covers the Jelly2, the
        // moving jelly and the caged cell at (3,2).
        Assert.True(Swap(2, 2, 2, 3));
        Run(.7f);
        Assert.Equal(ItemKind.Creme1, logic.GetCell(1, 1).candy.GetKind());
        Assert.Equal(1, logic.TotalNoOfCreme);
        Assert.NotEqual(ItemKind.Dummy, logic.GetCell(2, 1).candy.GetKind());
        Assert.Equal(1, logic.TotalNoOfChocolate);
        Assert.Equal(CellKind.Jelly1, logic.GetCell(0, 2).content.GetCellKind());
        Assert.Equal(0, logic.TotalNoOfMovingJellies);
        Assert.False(logic.GetCell(3, 2).cage);
        // The cage absorbs the hit, so the candy under it is the same object as before, not a
        // refill.
        Assert.Same(caged, logic.GetCell(3, 2).candy);
        // With one chocolate left, CheckChocolate makes it grow into a neighbouring cell, giving a
        // count of 2.
        logic.CheckChocolate();
        Run(.1f);
        Assert.Equal(2, logic.TotalNoOfChocolate);
    }

    [Fact]
    public void ACakeLosesALifePerHitAndIsGoneAfterFour()
    {
        // K at (1,1) with "." at (2,1), (1,2) and (2,2) gives one cake covering that 2 × 2 block.
        // The identity check below relies on this.
        GameLogic logic = Play(Level("r g b y\ng K . r\nb . . g\ny r g b", "{\"WinCondition\":\"DestroyAllCakeCandy\"}"));
        Assert.Equal(1, logic.TotalNoOfCakes);
        Assert.Same(logic.GetCell(1, 1).candy, logic.GetCell(2, 2).candy);
        for (int hit = 0; hit < 4; hit++)
        {
            Assert.Equal(1, logic.TotalNoOfCakes);
            // Every Killer hit on one cell of the cake removes one life. The count stays 1 through
            // four hits and drops to 0 after the fourth.
            logic.GetCell(2, 1).ActivateKiller();
        }
        Assert.Equal(0, logic.TotalNoOfCakes);
        Assert.EndsWith(": 0", GameGui.instance.targetLabel.text);
    }

    [Fact]
    public void AGeneratedCakeLiesOnFourCellsOffTheSideAndIsCountedAtOnce()
    {
        GameLogic logic = Play(Level("r g b y g\ng b y r b\nK . r g y\n. . g b r",
            "{\"WinCondition\":\"DestroyAllCakeCandy\",\"ItemGenerator\":[{\"ItemKind\":\"Cake\",\"Count\":1}]}"));
        // The killed candy at (4,3) lets the board move. The loop runs at most 90 frames, or 3
        // seconds, and stops as soon as the cake count leaves 1.
        logic.GetCell(4, 3).ActivateKiller();
        for (int frame = 0; frame < 90 && logic.TotalNoOfCakes == 1; frame++)
        {
            Engine.RunFrame();
        }
        CandyObject cake = logic.GetCell(2, 0).candy;
        Assert.IsType<CakeCandy>(cake);
        // The generated cake must span (2,0), (3,0), (2,1) and (3,1) as a single object. The
        // target label already reads 2 while the first cake is still on the board.
        Assert.All(new[] { logic.GetCell(3, 0), logic.GetCell(2, 1), logic.GetCell(3, 1) }, c => Assert.Same(cake, c.candy));
        Assert.EndsWith(": 2", GameGui.instance.targetLabel.text);
    }

    [Fact]
    public void CellsThatFacingGravityLeavesEmptyStayEmpty()
    {
        LevelConfig level = Level("g b r y g\nb . . . b\ny g b y r");
        foreach (Row row in level.rows)
        {
            for (int x = 0; x < 5; x++)
            {
                // Columns 0 to 2 pull left and columns 3 and 4 pull right. Candies next to the
                // holes in row 1 move away from the middle, and nothing feeds that area.
                row.cells[x].gravity = x < 3 ? GravityDirection.Left : GravityDirection.Right;
            }
        }
        GameLogic logic = Play(level);
        Run(2);
        Assert.Contains(logic.visibleCells, c => c.candy == null);
    }

    [Fact]
    public void ClearingTheLastJellyWinsTheLevel()
    {
        LevelConfig level = Level("g b r y g\nb r y g b\ny g r r b\nr b g y g\ng y b g y", "{\"WinCondition\":\"DestroyAllJelly\",\"MoveLimit\":5}");
        // The only jelly is at (2,2), which the row-2 match of the swap below burns.
        level.rows[2].cells[2].cellKind = CellKind.Jelly1;
        GameLogic logic = Play(level);
        Assert.Equal(1, logic.TotalNoOfJellies);
        Swap(1, 1, 1, 2);
        // Twenty seconds cover the cascade and the end-of-level sequence up to the win popup.
        Run(20);
        Assert.True(logic.gameFinished);
        Assert.Single(Popups<WinLevelPopup>());
    }

    [Fact]
    public void WhenTheTimeRunsOutWithoutTheBoosterTheLevelIsLost()
    {
        // With MoveLimit 0 and a 2-second time limit, the clock decides the level. After five
        // seconds exactly one buy offer must be open.
        GameLogic logic = Play(Level("g b r y g\nb r y g b\ny g r r b\nr b g y g\ng y b g y", "{\"MoveLimit\":0,\"TimeLimit\":2}"));
        Run(5);
        IngamePopupGeneral offer = Popups<BuySpellPopup>().Single();
        offer.Close();
        Run(1);
        Assert.True(logic.gameFinished);
        Assert.Equal("Time is up", Popups<LiveLostPopup>().Single().Reason.text);
    }

    [Fact]
    public void RetryingALostLevelPlaysItAsShippedAgain()
    {
        // The target is nine candies of one color. The swap below burns three of the r candies, so
        // the remaining count must fall to 6 or less.
        GameLogic logic = Play(Level("g b r y g\nb r y g b\ny g r r b\nr b g y g\ng y b g y", "{\"WinCondition\":\"DestroyTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Normal\",\"Color\":\"Red2\",\"Count\":9}]}"));
        Assert.True(Swap(1, 1, 1, 2));
        Run(1);
        Assert.True(logic.winTargets[0].targetCandies[0].Count <= 6);
        logic.Lose(LostCondition.ManualLost);
        // The retry button's handler is invoked directly rather than clicked. A new GameLogic must
        // be loaded with the target back at 9.
        EventDelegate.Execute(Popups<LiveLostPopup>().Single().RetryButton.onClick);
        Run(.5f);
        Assert.NotSame(logic, The.gameLogic);
        Assert.Equal(9, The.gameLogic.winTargets[0].targetCandies[0].Count);
    }

    [Fact]
    public void AChangelingChangesAfterEachMoveAndTheLevelIsWonWhenNoneIsLeft()
    {
        LevelConfig level = Level("g b y g b\nb r g b y\ny g r r b\nr b g y g\ng y b g y", "{\"WinCondition\":\"DestroyAllChangeling\",\"MoveLimit\":5}");
        // There are two changelings: (2,2), which the swap burns, and (4,0), which the swap does
        // not touch.
        level.rows[2].cells[2].changeling = true;
        level.rows[0].cells[4].changeling = true;
        GameLogic logic = Play(level);
        CandyObject corner = logic.GetCell(4, 0).candy;
        Assert.Equal(2, logic.changelingCandies.Count);
        Assert.True(Swap(1, 1, 1, 2));
        Run(3);
        Assert.Single(logic.changelingCandies);
        // After the move the corner candy object is killed, and the cell holds a new candy that is
        // still a changeling.
        Assert.True(corner.killed);
        Assert.NotNull(logic.GetCell(4, 0).candy.changeling);
        logic.GetCell(4, 0).ActivateKiller();
        Run(20);
        Assert.True(logic.gameFinished);
        Assert.Single(Popups<WinLevelPopup>());
    }

    [Fact]
    public void HarvestIsCollectedOnlyOnACollectorAndABombAtZeroMakesItsTargetImpossible()
    {
        LevelConfig level = Level("g X b\nb y g\ny g b", "{\"WinCondition\":\"CollectTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Harvest\",\"Count\":1}]}");
        // Harvest starts at (1,0) above the empty (1,1). It falls into the collector at (1,2) and
        // is counted there.
        level.rows[2].cells[1].startItem = ItemKind.None;
        level.rows[2].cells[1].collector = true;
        level.rows[1].cells[1].startItem = ItemKind.None;
        GameLogic logic = Play(level);
        Run(1);
        Assert.Equal(0, logic.winTargets[0].targetCandies[0].Count);
        logic = Play(Level("M X b\nb y g\ny g b", "{\"WinCondition\":\"CollectTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Harvest\",\"Count\":1}]}"));
        // Swapping Mega with the harvest is refused, and the harvest target stays at 1.
        Assert.False(Swap(0, 0, 1, 0));
        Assert.Equal(1, logic.winTargets[0].targetCandies[0].Count);
        level = Level("g Br b y\nb y g b\ny r r g\nr b g y", "{\"WinCondition\":\"DestroyTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"BombDefused\",\"Count\":1}]}");
        // A red bomb with one life is set at (1,0). The swap of (0,2) y and (0,3) r gives row 2 "r
        // r r g" and is accepted.
        level.rows[0].cells[1].lives = 1;
        logic = Play(level);
        Assert.True(Swap(0, 2, 0, 3));
        Run(4);
        Assert.True(logic.gameFinished);
        // With the bomb at zero lives, the defuse target cannot be met and the level is lost with
        // this reason.
        Assert.Equal("The target can no longer be reached", Popups<LiveLostPopup>().Single().Reason.text);
    }

    [Fact]
    public void ABoardWithoutMovesIsShuffled()
    {
        // Each column alternates two colors and each row repeats one order, which the test relies
        // on to leave no swap that matches.
        GameLogic logic = Play(Level("r g b y\nb y r g\nr g b y\nb y r g"));
        List<CandyObject> candies = logic.visibleCells.Select(c => c.candy).ToList();
        // The loop runs at most 600 frames, or 20 seconds, until a hint exists. A hint means the
        // board was shuffled into one that has a move.
        for (int frame = 0; frame < 30 * 20 && logic.hint.Count == 0; frame++)
        {
            Engine.RunFrame();
        }
        Assert.False(logic.gameEnded);
        // Each original candy that was not killed must still sit on a visible cell. The shuffle
        // moves candies rather than replacing them.
        Assert.Equal(candies.Where(c => !c.killed).Count(), logic.visibleCells.Count(c => candies.Contains(c.candy)));
        Assert.NotEmpty(logic.hint);
    }

    [Fact]
    public void TheBoosterTutorialGivesAHammerAndEndsWhenItIsUsed()
    {
        GameLogic logic = Play(Level("g b r y\nb y g b\ny b r g", "{\"tutorial\":[{\"tutorialKind\":\"BoosterTutorial\"}]}"));
        Assert.True(GameLogic.IsBoosterTutorialActive());
        // The tutorial allows the Killer cast. Once the tutorial ends, CanCastNow is expected to
        // refuse the cast again.
        Assert.True(logic.CanCastNow(SpellKind.Killer));
        logic.CastBooster(SpellKind.Killer);
        CandyObject hit = logic.GetCell(2, 1).candy;
        Assert.True(logic.CustomTouch(logic.GetCell(2, 1)));
        Assert.True(hit.killed);
        Assert.False(logic.tutorial.IsActive());
        Assert.False(logic.CanCastNow(SpellKind.Killer));
    }

    [Fact]
    public void TheCheatKeysStartTheBotAndWinTheLevel()
    {
        GameLogic logic = Play(Level("g b r y g\nb r y g b\ny g r r b\nr b g y g\ng y b g y"));
        // cheats, bot and the time scale are static state shared by every later test. The finally
        // block resets all three even if an assertion fails.
        GlobalSetup.cheats = true;
        try
        {
            Key(KeyCode.F2);
            Run(2);
            // The assertions expect moves to have been made during the two seconds after F2. After
            // the second F2 and then F11, the game must be finished.
            Assert.True(logic.moves > 0);
            Key(KeyCode.F2);
            Key(KeyCode.F11);
            Assert.True(logic.gameFinished);
        }
        finally
        {
            GlobalSetup.cheats = false;
            GlobalSetup.bot = false;
            Utils.SetTimeScale(1);
        }
    }

    /// <summary>
    /// The key is held for exactly one frame so the game sees a single press. It is released before
    /// any further frame, so later frames do not see it held.
    /// </summary>
    static void Key(KeyCode key)
    {
        Engine.SetKey(key, true);
        Engine.RunFrame();
        Engine.SetKey(key, false);
    }

    /// <summary>
    /// Candies are recorded in visibleCells order before the swap. The result holds the indices of
    /// the recorded candies that were killed, leaving out line, Mega and Fantik candies, which also
    /// drops the two swapped specials.
    /// </summary>
    static HashSet<int> BurnedBySwap(string board, int x, int y, int x2, int y2)
    {
        GameLogic logic = Play(Level(board));
        List<CandyObject> candies = logic.visibleCells.Select(c => c.candy).ToList();
        Assert.True(Swap(x, y, x2, y2));
        Run(.15f);
        return new HashSet<int>(Enumerable.Range(0, candies.Count).Where(i => candies[i].killed && !(candies[i] is LineCandy || candies[i] is MegaCandy || candies[i] is FantikCandy)));
    }

    /// <summary>
    /// This searches every live object for components of type T. Callers use Single to assert that
    /// exactly one popup of that kind is open.
    /// </summary>
    static IEnumerable<T> Popups<T>() where T : IngamePopupGeneral
    {
        return Engine.Objects.SelectMany(g => g.GetComponents<T>());
    }

    /// <summary>
    /// Scenes.Register runs once per test process, because this flag is static and is never reset.
    /// </summary>
    static bool registered;

    static LevelConfig Level(string board, string json = "{}")
    {
        // DontDestroyOnLoad keeps the level object alive when LoadLevel switches scenes.
        LevelConfig level = new GameObject("TestLevel").AddComponent<LevelConfig>();
        UnityEngine.Object.DontDestroyOnLoad(level);
        string[][] tokens = board.Split('\n').Select(l => l.Split(' ')).ToArray();
        // The dimensions are set before Deserialize, and the cell grid is read only after it.
        level.numberOfRows = tokens.Length;
        level.numberOfColumns = tokens[0].Length;
        LevelConfig.Deserialize(json, level);
        for (int y = 0; y < tokens.Length; y++)
        {
            for (int x = 0; x < tokens[y].Length; x++)
            {
                CellConfig cell = level.rows[y].cells[x];
                string token = tokens[y][x];
                // The last character is looked up in "gbrypo". "Hr" gives r at index 2, so
                // startColor is (ColorKind)3 and the rest, "H", maps to LineHorizontal. "." and
                // "G" are not found, so their color is (ColorKind)0 and the whole token goes to
                // Kinds.
                int color = "gbrypo".IndexOf(token[token.Length - 1]);
                cell.startColor = (ColorKind)(color + 1);
                token = color >= 0 ? token.Substring(0, token.Length - 1) : token;
                cell.startItem = token == "" ? ItemKind.Normal : Kinds[token];
            }
        }
        return level;
    }

    /// <summary>
    /// Each token maps to an item kind. A bare color letter leaves "" and becomes Normal, and a
    /// token missing from this map throws KeyNotFoundException in Level.
    /// </summary>
    static readonly Dictionary<string, ItemKind> Kinds = new Dictionary<string, ItemKind>
    {
        { ".", ItemKind.None }, { "H", ItemKind.LineHorizontal }, { "V", ItemKind.LineVertical }, { "F", ItemKind.Fantik }, { "M", ItemKind.Mega },
        { "C", ItemKind.Chocolate }, { "2", ItemKind.Creme2 }, { "K", ItemKind.Cake }, { "D", ItemKind.Dummy }, { "B", ItemKind.Bomb }, { "X", ItemKind.Harvest }, { "G", ItemKind.Gold },
    };

    static GameLogic Play(LevelConfig level)
    {
        if (!registered)
        {
            Scenes.Register(typeof(GameLogic).Assembly);
            registered = true;
        }
        // Unity's Destroy takes effect at the end of a frame. One frame is run so the old
        // GameLogic is gone before the new level loads.
        if (The.gameLogic != null)
        {
            UnityEngine.Object.Destroy(The.gameLogic.gameObject);
            Engine.RunFrame();
        }
        GlobalLogic.ResetPause();
        The.progress = Progress.CreateDefaultSave();
        The.gameKind = GameKind.Editor;
        The.scenesLogic.LoadLevel(level);
        Engine.RunFrame();
        // A fixed random seed makes refills the same on every run. The expected scores, kinds and
        // indices in these tests depend on it.
        The.gameLogic.SetFixedRandom(1);
        // A further 6 frames, 0.2 × 30, let the level settle before the caller acts on it.
        Run(.2f);
        return The.gameLogic;
    }

    static void Run(float seconds)
    {
        // Run steps 30 frames per simulated second, rounding up: 0.7 s gives 21 frames and 3 s
        // gives 90.
        for (int i = 0; i < seconds * 30; i++)
        {
            Engine.RunFrame();
        }
    }

    static bool Swap(int x, int y, int x2, int y2)
    {
        GameLogic logic = The.gameLogic;
        // Swap returns GameLogic.Swap's result, which the tests treat as whether the swap was
        // accepted.
        return logic.Swap(logic.GetCell(x, y).candy, logic.GetCell(x2, y2).candy);
    }

    sealed class HostSession : IDisposable
    {
        readonly Process process;

        public HostSession(string prefsDir)
        {
            // The host runs as a separate dotnet process, with its standard streams redirected so
            // that text commands can be sent in and screens read back.
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            info.Environment["UNITY_PREFS_DIR"] = prefsDir;
            // Each session gets a new random device id in addition to its own prefs directory.
            info.Environment["UNITY_DEVICE_ID"] = Guid.NewGuid().ToString("N");
            process = Process.Start(info);
            // Standard error is read asynchronously so that its pipe buffer cannot fill up and
            // stall the host.
            process.BeginErrorReadLine();
        }

        public string Do(string commands)
        {
            // Each semicolon-separated command goes on its own line. The trailing "mark" is not a
            // host command, and the error line it produces marks the end of this batch's output.
            process.StandardInput.Write(commands.Replace(";", "\n") + "\nmark\n");
            process.StandardInput.Flush();
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // Reading stops at that error line or at end of stream. Everything before it,
            // including the output of wait commands, is returned.
            for (string line = process.StandardOutput.ReadLine(); line != null && line != "unknown command: mark"; line = process.StandardOutput.ReadLine())
            {
                text.AppendLine(line);
            }
            return text.ToString();
        }

        public void Dispose()
        {
            process.StandardInput.Write("quit\n");
            process.StandardInput.Close();
            // Standard output is drained before waiting, so the host is not blocked writing while
            // the test waits up to 60 seconds for it to exit.
            process.StandardOutput.ReadToEnd();
            process.WaitForExit(60000);
            process.Dispose();
        }
    }

    internal static string Prefs(Action<ProgressAbstract> setup)
    {
        ProgressAbstract progress = Progress.CreateDefaultSave();
        setup(progress);
        string hash;
        // The save text is written together with its hash and with Cheats set to 1 in prefs.json,
        // inside a new directory whose path is returned for HostSession.
        string text = Saves.GetSaveTextAndHash(progress, out hash);
        string dir = HostRun.NewPrefsDir();
        File.WriteAllText(Path.Combine(dir, "prefs.json"), JsonConvert.SerializeObject(
            new Dictionary<string, object> { { "Progress", text }, { "ProgressHash", hash }, { "Cheats", 1 } }));
        return dir;
    }

    static string[][] ParseBoard(string screen)
    {
        string[] lines = screen.Replace("\r", "").Split('\n');
        // Only the last "board " block of the screen is used. The text after the first 'x' of its
        // header is parsed as the row count.
        int at = Array.FindLastIndex(lines, l => l.StartsWith("board "));
        int rows = int.Parse(lines[at].Split('x')[1]);
        // Cells are read at a fixed width of 7 characters, taking up to 6 characters per cell and
        // trimming them. A 34-character line gives (34 + 6) / 7 = 5 cells.
        return lines.Skip(at + 1).Take(rows).Select(l => Enumerable.Range(0, (l.Length + 6) / 7).Select(i => l.Substring(i * 7, Math.Min(6, l.Length - i * 7)).Trim()).ToArray()).ToArray();
    }

    static string Flat(string[][] board)
    {
        // Joining all cells into one string lets two boards be compared with a single equality.
        return string.Join(" ", board.SelectMany(r => r));
    }

    static bool MatchAt(string[][] board, int x, int y)
    {
        // A neighbouring cell counts only if it lies inside its row and its full token text equals
        // that of (x, y).
        Func<int, int, bool> same = (cx, cy) => cy >= 0 && cy < board.Length && cx >= 0 && cx < board[cy].Length && board[cy][cx] == board[y][x];
        // d = 0 counts along the row and d = 1 along the column. Both signs extend from (x, y).
        // For example, "r r r" counted from the middle gives 1 + 1 + 1 = 3, which is a match.
        for (int d = 0; d < 2; d++)
        {
            int count = 1;
            for (int sign = -1; sign <= 1; sign += 2)
            {
                for (int i = 1; same(x + (1 - d) * i * sign, y + d * i * sign); i++)
                {
                    count++;
                }
            }
            if (count >= 3)
            {
                return true;
            }
        }
        return false;
    }

    static int[] FindSwap(string[][] board, bool match)
    {
        for (int y = 0; y < board.Length; y++)
        {
            for (int x = 0; x < board[y].Length; x++)
            {
                for (int d = 0; d < 2; d++)
                {
                    // Only the right neighbour (d = 0) and the lower neighbour (d = 1) are tried,
                    // which covers every adjacent pair exactly once.
                    int x2 = x + 1 - d, y2 = y + d;
                    if (y2 < board.Length && x2 < board[y2].Length)
                    {
                        // Each trial works on a copy of the rows, so the caller's board is never
                        // changed.
                        string[][] swapped = board.Select(r => (string[])r.Clone()).ToArray();
                        swapped[y][x] = board[y2][x2];
                        swapped[y2][x2] = board[y][x];
                        // A swap changes only these two cells, so checking lines through them is
                        // enough. The first pair in row-major order whose result equals match is
                        // returned, or null if there is none.
                        if ((MatchAt(swapped, x, y) || MatchAt(swapped, x2, y2)) == match)
                        {
                            return new[] { x, y, x2, y2 };
                        }
                    }
                }
            }
        }
        return null;
    }
}
