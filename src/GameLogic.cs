/*
 * Runs one match-three level on a Unity board. Awake reads the level's win targets and water
 * gates. Start builds the cell grid, fills it, sets up scrolling and begins the mission, and
 * Update then drives timers, falling, post-move checks and scrolling every frame. A player swap
 * goes through Swap and MakeMove; once every visible candy reports ready, Update calls AfterMove
 * once for that move and then OnUnlock, which runs queued actions, scrolls the window, refreshes
 * hints and checks win and lose. Several counters (locked, inputIsBlocked, lockedFall, timerLock,
 * processing) gate these steps, so every Lock, BlockInput, LockFall, LockTimer or IncProcessing
 * call must be matched by its release. Win and lose run as coroutines that play bonus candies or
 * offer boosters before the result popups appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class GameLogic : GameLogicAbstract
{
    /// <summary>
    /// Edge markers for a scrolling board. PrepareScroll parents them to Board, and CalculateBounds
    /// shows each one only while rows exist beyond that side of the visible window.
    /// </summary>
    public Transform TopBorder;
    public Transform BottomBorder;

    /// <summary>
    /// Board is the static frame. CandiesHolder is the transform that ScrollLevel moves and that
    /// AddChild parents spawned objects to; Awake falls back to Board when the level fits in the
    /// window.
    /// </summary>
    public Transform Board;
    public Transform CandiesHolder;
    /// <summary>
    /// Optional water simulation. Update, SetupSectionArt, CalculateBounds and the gate helpers all
    /// check for null or IsWaterMechanics before using it.
    /// </summary>
    public WaterFlow waterFlow;
    /// <summary>
    /// Read by IsWaterPassable: output gates let water through only while this is 0, while the
    /// input gate always does.
    /// </summary>
    private int gateLockCount;

    /// <summary>
    /// Height of the visible window in rows. A level with more rows than this scrolls
    /// (IsScrollMechanics), and the same value is used to place followed items inside the window.
    /// </summary>
    internal const int MaxVerticalVisibleRows = 9;


#region LevelParams

    internal CandyObject selectedCandy;
    internal GameObject selection;

    /// <summary>
    /// Remaining jelly count. DestroyAllJelly is won when it reaches 0 or below, and Update
    /// re-syncs the GUI whenever it differs from totalNoOfJelliesPrev.
    /// </summary>
    internal pint totalNoOfJellies;
    internal int TotalNoOfJellies
    {
        get { return totalNoOfJellies; }
        set { totalNoOfJellies = value; }
    }
    internal pint totalNoOfCreme;
    internal int TotalNoOfCreme
    {
        get { return totalNoOfCreme; }
        set { totalNoOfCreme = value; }
    }
    /// <summary>
    /// Derived from the static Chocolate.Instances list, which Awake clears so that chocolate from
    /// an earlier level is not counted.
    /// </summary>
    internal int TotalNoOfChocolate
    {
        get { return Chocolate.Instances.Count; }
    }
    internal pint totalNoOfMovingJellies;
    internal int TotalNoOfMovingJellies
    {
        get { return totalNoOfMovingJellies; }
        set { totalNoOfMovingJellies = value; }
    }
    internal pint totalNoOfCakes;
    internal int TotalNoOfCakes
    {
        get { return totalNoOfCakes; }
        set { totalNoOfCakes = value; }
    }
    /// <summary>
    /// Returns the cached lastNumberOfChangeling, which Update refreshes only while the game is
    /// unlocked, so it can lag behind changelingCandies.Count during animations.
    /// </summary>
    internal int TotalNoOfChangelings
    {
        get { return lastNumberOfChangeling; }
    }
    /// <summary>
    /// Set when chocolate is destroyed; CheckChocolate clears it after every move, and if it was
    /// still false the chocolate spreads.
    /// </summary>
    internal bool anyChocolateKilled;

#endregion LevelParams

    /// <summary>
    /// Static events, so handlers stay subscribed across level instances. OnStartLevel fires at the
    /// end of StartGame and OnFinishLevel fires in LevelCompleteFinish.
    /// </summary>
    public static event OnLevelHandler OnFinishLevel;

    public static event OnLevelHandler OnStartLevel;

    public delegate void OnLevelHandler(Campaign campaign, int level);

    /// <summary>
    /// Indexed [row, column], that is [y, x]. GetCell takes (x, y) and returns null outside the
    /// board instead of throwing.
    /// </summary>
    internal Cell[,] cells;

    /// <summary>
    /// Added as a component in Awake before base.Awake runs.
    /// </summary>
    internal Tutorial tutorial;

    /// <summary>
    /// Set on the first OnUnlock so that ScheduleResetScoreMove runs once even before any move has
    /// been made.
    /// </summary>
    private bool initialReset;

    /// <summary>
    /// Time.time of the last line effect per row and per column, used by IsLineEffectAllowed; 0
    /// means no effect has been recorded yet.
    /// </summary>
    private float[] lastLineEffectAtRow;
    private float[] lastLineEffectAtColumn;

    /// <summary>
    /// ScoreMult multiplies points in AddScore and is capped at MaxCombo. ComboCount grows in step
    /// with it and feeds the line-burn sound and the GUI.
    /// </summary>
    internal int ScoreMult;
    internal int ComboCount;
    /// <summary>
    /// Deadline in passedTime seconds. When passedTime passes it, Update calls ResetScoreMult,
    /// ending the combo.
    /// </summary>
    private float resetScoreMultTime;

    /// <summary>
    /// Grows only while the game clock runs. With a time-based chocolate level, chocolate eats a
    /// neighbour each time it exceeds ChocolateSpawnDelay.
    /// </summary>
    private pfloat chocolateNextSpawnTimer;

    /// <summary>
    /// Cache of colour values that GetRandomColor may return. SetNumberOfColours sets it to null so
    /// it is rebuilt on the next call.
    /// </summary>
    private List<int> allowedColors;
    /// <summary>
    /// Per-instance copies of the level's win targets. Counts in their target lists are decreased
    /// and increased during play, and IsWin requires all of them to be met.
    /// </summary>
    internal List<WinTargetInternal> winTargets;
    private const int MaxCombo = 7;

    /// <summary>
    /// List built from the level's TargetCandies; CheckTargetCandies reads it to decide whether a
    /// collect or destroy target is still reachable.
    /// </summary>
    private List<ItemCount> targetCandies;
    [Outdated("Now we must use PopupManager and MusicManager in GuiSetttings Prefab")]
    public List<PrefabConfig> prefabConfig;

    /// <summary>
    /// Number of destroyed candies per colour, filled by OnDestroyCandy.
    /// </summary>
    internal Dictionary<ColorKind, int> collectedColorStats = new Dictionary<ColorKind, int>();
    /// <summary>
    /// The pair of candies currently hinted, with the first one moving onto the second. It is empty
    /// when no hint is shown.
    /// </summary>
    internal List<CandyObject> hint = new List<CandyObject>();
    /// <summary>
    /// Multiplies Time.deltaTime for the game clock; BoosterTimeFreeze halves it for the rest of
    /// the level.
    /// </summary>
    private float timerScale = 1f;
    private HashSet<CandyObject> scheduledActivations = new HashSet<CandyObject>();
    /// <summary>
    /// Actions deferred until the board is idle. OnUnlock runs one per ready frame and returns, so
    /// the win, lose and hint checks wait until the queue is empty.
    /// </summary>
    private Queue<System.Action> unlockActions = new Queue<System.Action>();

    /// <summary>
    /// Resets per-level counters and reads level data before Start runs. The tutorial component is
    /// added first so that anything base.Awake triggers can already find it.
    /// </summary>
    public override void Awake()
    {
        tutorial = gameObject.AddComponent<Tutorial>();
        base.Awake();
        PrefabLibrary.Add(prefabConfig);
        hintTimer = (pfloat)0;
        TotalNoOfJellies = 0;
        TotalNoOfCreme = 0;
        // Chocolate.Instances is static, so it must be emptied here or the previous level's
        // chocolate would count toward TotalNoOfChocolate.
        Chocolate.Instances.Clear();
        TotalNoOfMovingJellies = 0;
        TotalNoOfCakes = 0;
        targetCandies = new List<ItemCount>(The.level.TargetCandies);
        // Must run before PrepareWinTargets, because the WaterReachFinish case there reads
        // IsWaterMechanics, which depends on inputGate.
        PrepareWaterGates();
        PrepareWinTargets();
        if (CandiesHolder == null)
        {
            // Only a level that fits in the window may use Board as the holder. A taller level
            // needs a separate scrolling holder, and without one this only logs an error.
            if (The.level.numberOfRows <= MaxVerticalVisibleRows)
            {
                CandiesHolder = Board;
            }
            else
            {
                Debug.LogError("GameLogic.CandiesHolder not set");
            };
        }
        if (CandiesHolder != null)
        {
            // Base position that ScrollLevel adds its scroll offset to. It is captured before
            // Start moves the holder.
            originalCandiesHolderPosition = CandiesHolder.transform.localPosition;
        }
    }

    /// <summary>
    /// Builds winTargets from the level and collects the item kinds the camera must follow for
    /// scrolling. The kinds go into a HashSet, so several targets naming the same kind add it only
    /// once to follows.
    /// </summary>
    private void PrepareWinTargets()
    {
        winTargets = new List<WinTargetInternal>();
        HashSet<ItemKind> follows = new HashSet<ItemKind>();
        foreach (WinTarget winTarget in The.level.allWinTargets)
        {
            // Each target gets its own list of ItemCount entries, so IsWin and the destroy, create
            // and collect handlers can update the counts per target.
            winTargets.Add( new WinTargetInternal
            {
                targetCandies = 
                    new List<ItemCount>(winTarget.TargetCandies),
                winCondition = winTarget.WinCondition
            });
            switch (winTarget.WinCondition)
            {
                // A score target and a ShowTargetItems target add nothing to follows, so they do
                // not steer the scroll.
                case WinCondition.Scores:
                    break;
                case WinCondition.DestroyTargetItems:
                case WinCondition.CollectTargetItems:
                    foreach (ItemCount itemCount in winTarget.TargetCandies)
                    {
                        follows.Add(itemCount.ItemKind);
                    }
                    break;
                case WinCondition.DestroyAllJelly:
                    follows.Add(ItemKind.Jelly);
                    break;
                case WinCondition.DestroyAllChocolate:
                    follows.Add(ItemKind.Chocolate);
                    break;
                case WinCondition.ShowTargetItems:
                    break;
                case WinCondition.DestroyAllMovingJelly:
                    follows.Add(ItemKind.MovingJelly);
                    break;
                case WinCondition.DestroyAllCakeCandy:
                    follows.Add(ItemKind.Cake);
                    break;
                case WinCondition.DestroyAllCreme:
                    // All four creme levels are followed, because any of them still on the board
                    // keeps DestroyAllCreme from being won.
                    follows.Add(ItemKind.Creme1);
                    follows.Add(ItemKind.Creme2);
                    follows.Add(ItemKind.Creme3);
                    follows.Add(ItemKind.Creme4);
                    break;
                case WinCondition.DestroyAllChangeling:
                    follows.Add(ItemKind.AnyChangeling);
                    break;
                case WinCondition.WaterReachFinish:
                    // Water is followed only when an input gate exists. Otherwise a
                    // WaterReachFinish target adds no follow kind.
                    if (IsWaterMechanics)
                    {
                        follows.Add(ItemKind.Water_OnlyFollow);
                    }
                    break;
                default:
                    Debug.LogError("WinCondition " + winTarget.WinCondition);
                    break;
            }
        }
        // When follows ends up empty, GetTopVisibleRow returns its upper clamp and the window
        // moves as low as it can.
        this.follows = follows.ToList();
    }

    private Gate inputGate;
    private int initialSectionIndex;

    /// <summary>
    /// Picks the input gate: the last gate in the level's list whose section index is below
    /// initialSectionIndex. When none matches, inputGate stays null and the level has no water
    /// mechanics.
    /// </summary>
    private void PrepareWaterGates()
    {
        inputGate = null;
        foreach (Gate gate in The.level.gate)
        {
            if (gate.section < initialSectionIndex)
            {
                inputGate = gate;
            }
        }
    }

    /// <summary>
    /// True exactly when PrepareWaterGates found an input gate.
    /// </summary>
    public bool IsWaterMechanics
    {
        get
        {
            return inputGate != null;
        }
    }

    private int comboId;

    /// <summary>
    /// Pre-increment, so the first id handed out is 1 and each call gives a new value.
    /// KillNeighbours and WaitForCrash use these ids to group the effects of one chain.
    /// </summary>
    public int GenerateComboId()
    {
        return ++comboId;
    }

    /// <summary>
    /// Order matters: the grid must exist before CalculateBounds and scroll setup can read cell
    /// positions, and both BlockInput and Lock are released only in StartGame, after the mission
    /// popup or the delay.
    /// </summary>
    void Start()
    {
        StartLevelStat.ReportLevelStart(
            The.level.levelParameters.indexTotal,
            Wealth.Get(WealthType.LIVES),
            -1,
            Wealth.Get(WealthType.RUBIES),
            0,
            Wealth.Get(WealthType.RUBIES));

        // Campaign play spends one life when the level starts, unless the player has unlimited
        // lives.
        if (The.gameKind == GameKind.Campaign && !Wealth.HasUnlimitedLives())
        {
            Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
        }
        GameGui.instance.SetWinCondition(winTargets);
        ResetScoreMult();
        BoosterPanel.UpdateBoosterButtons();
        minVisibleRow = 0;
        // Example: a 12-row level gives min(11, 0 + 9 - 1) = 8, so rows 0 to 8 are visible; a
        // 6-row level gives min(5, 8) = 5.
        maxVisibleRow = Mathf.Min(The.level.numberOfRows - 1, minVisibleRow + MaxVerticalVisibleRows - 1);

        CreateField();
        CalculateBounds();
        if (IsScrollMechanics || IsWaterMechanics)
        {
            PrepareScroll();
        }
        else
        {
            scrollState = ScrollState.None;
        }
        // Released by the UnblockInput in StartGame.
        BlockInput();
        
        bool hideMissionPopup = true;
        if (The.config.HasFlag(Flag.SHOW_TUTORIAL))
        {
            // CreateTutorial's return value decides whether the mission popup is skipped.
            hideMissionPopup = tutorial.CreateTutorial();
        }

        // Outside test mode, a level whose targets are all None is logged as an error, but play
        // still goes on.
        if (!test)
        {
            bool winFound = false;
            foreach (WinTargetInternal wintarget in winTargets)
            {
                if (wintarget.winCondition != WinCondition.None)
                {
                    winFound = true;
                    break;
                }
            }

            if (!winFound)
            {
                Debug.LogError("No win condition");
            }
        }

        // Paired with the Unlock at the start of StartGame.
        Lock();
        if (PreloadScreen.IsShown())
        {
            // While the preload screen is up, the mission start is delayed by 1000 ms.
            UIUtils.SetTimeout(() =>
            {
                BeginMission(hideMissionPopup);
            }, 1000, "BeginMission", true, false);
        }
        else
        {
            BeginMission(hideMissionPopup);
        }

        BackgroundSettings backgroundSettings = BackgroundSettings.GetInstance();
        if (backgroundSettings != null)
        {
            backgroundSettings.SetBackground(The.level.backgroundKind);
        }
    }

    /// <summary>
    /// Places the board holder and the border markers for a scrolling or water level, then picks
    /// the first scroll state. A scroll level starts with an overview positioned past the last row,
    /// a water level with a demo shifted by initialScrollShift, and dev mode jumps straight to the
    /// follow position.
    /// </summary>
    private void PrepareScroll()
    {
        CandiesHolder.transform.localPosition = 
            new Vector3(-followColumn, followRow, 0);

        Vector3 top = Cell.GetTargetPosition(0, maxVisibleRow);
        Vector3 bottom = Cell.GetTargetPosition(0, minVisibleRow);
        if (BottomBorder != null)
        {
            // Both markers sit half a cell beyond the row positions of the window edges, so they
            // line up with cell borders rather than cell centres.
            BottomBorder.localPosition = new Vector2(0, top.y - .5f);
            BottomBorder.parent = Board;
        }

        if (TopBorder != null)
        {
            TopBorder.localPosition = new Vector2(0, bottom.y + .5f);
            TopBorder.parent = Board;
        }

        if (IsScrollMechanics)
        {
            scrollState = ScrollState.InitialOverview;
            // Example: 12 rows give GetMaxPossibleTopRow() = 3, so y = 3 + 9 / 2 + 2 = 3 + 4 + 2 =
            // 9 with integer division. ScrollLevel then moves the holder from there to the
            // computed follow position.
            CandiesHolder.transform.localPosition = new Vector3(0, GetMaxPossibleTopRow() + MaxVerticalVisibleRows / 2 + 2, 0);
        }
        else
        {
            if (IsWaterMechanics) // inital scroll
            {
                scrollState = ScrollState.WaterDemo;
                // The demo starts shifted by initialScrollShift rows from the follow row, and
                // CalculateBounds keeps that shift while the water has not reached it.
                CandiesHolder.transform.localPosition = new Vector3(-followColumn, followRow - initialScrollShift, 0);
            }
            else
            {
                scrollState = ScrollState.Default;
            }
            // A level that scrolls only because of water hides both markers.
            if (BottomBorder != null)
            {
                BottomBorder.gameObject.SetActive(false);
            }
            if (TopBorder != null)
            {
                TopBorder.gameObject.SetActive(false);
            }
        }

        if (dev)
        {
            scrollState = ScrollState.Default;
            CandiesHolder.transform.localPosition = new Vector3(-followColumn, followRow, 0);
        }
    }

    /// <summary>
    /// True when the level has more rows than the window shows.
    /// </summary>
    public bool IsScrollMechanics
    {
        get
        {
            return The.level.numberOfRows > MaxVerticalVisibleRows;
        }
    }

    /// <summary>
    /// Goes straight to StartGame in dev mode, in the editor or when the tutorial asked to hide the
    /// popup. Otherwise the mission popup appears after 1000 ms and calls StartGame when it closes.
    /// </summary>
    protected virtual void BeginMission(bool hideMissionPopup)
    {
        if (dev || The.gameKind == GameKind.Editor || hideMissionPopup)
        {
            StartGame();
        }
        else
        {
            UIUtils.SetTimeout(() => MissionPopup.ShowPopup(The.level, StartGame), 1000, "MissionPopupShowPopup", true, false);
        }
    }

    /// <summary>
    /// Builds the grid in a fixed order: cells first, then generators, then PostInitialize on each
    /// cell, then candies. Negative target counts are resolved only after filling, because they
    /// count the candies actually placed.
    /// </summary>
    private void CreateField()
    {
        lastLineEffectAtRow = new float[The.level.numberOfRows];
        lastLineEffectAtColumn = new float[The.level.numberOfColumns];
        cells = new Cell[The.level.numberOfRows, The.level.numberOfColumns];
        for (int x = 0; x < The.level.numberOfColumns; ++x)
        {
            for (int y = 0; y < The.level.numberOfRows; ++y)
            {
                // A cell is constructed with (x, y) but stored at [y, x], matching the [row,
                // column] indexing used throughout.
                cells[y, x] = new Cell(x, y);
            }
        }

        SetupCellGenerators();

        foreach (Cell cell in cells)
        {
            cell.PostInitialize();
        }

        FillCandies();

        foreach (WinTargetInternal winTargetInternal in winTargets)
            foreach (ItemCount itemCount in winTargetInternal.targetCandies)
            {
                // A negative target count means "as many as the board holds at the start". It is
                // replaced by the number of starting candies that fit the entry.
                if (itemCount.Count < 0)
                {
                    itemCount.Count = GetCandyCountOnStart(itemCount);
                }
            }

        SetupSectionArt();
    }

    /// <summary>
    /// Marks which cells spawn new candies. Cells configured as ForceEnabled always spawn. Then,
    /// for each gravity direction, every line along that direction is scanned from the edge candies
    /// enter from, and its first available cell becomes a generator when its gravity matches and it
    /// is not ForceDisabled. Unavailable but passable cells are skipped; an unavailable, impassable
    /// cell ends that line with no generator.
    /// </summary>
    private void SetupCellGenerators()
    {
        for (int x = 0; x < The.level.numberOfColumns; ++x)
            for (int y = 0; y < The.level.numberOfRows; ++y)
            {
                Cell cell = cells[y, x];
                // Resets every cell first, so only the rules below can turn a generator on again
                // after the window has moved.
                cell.IsGenerator = cell.cellConfig.generator == GeneratorState.ForceEnabled;
            }

        foreach (GravityDirection direction in Enum.GetValues(typeof(GravityDirection)))
        {
            // With dynamic border generators, only the visible rows are scanned, so candies enter
            // at the window edge; otherwise the whole board height is used.
            int minVisibleRowNow = The.level.disableDynamicBorderGenerators? 0 : Mathf.Max(0, minVisibleRow);
            int maxVisibleRowNow = The.level.disableDynamicBorderGenerators ? The.level.numberOfRows - 1 : maxVisibleRow;
            int left = 0;
            int right = The.level.numberOfColumns - 1;
            
            // For vertical gravity the outer loop walks columns and the inner loop walks rows; for
            // other directions the roles swap.
            int startGeneratorDirection = direction.Vertical() ? left : minVisibleRowNow; 
            int endGeneratorDirection = direction.Vertical() ? right : maxVisibleRowNow;
            int startGeneratorOtherDirection = direction.Vertical() ? minVisibleRowNow : left;
            int endGeneratorOtherDirection = direction.Vertical() ? maxVisibleRowNow : right;
            
            for (int B = startGeneratorDirection; B <= endGeneratorDirection; ++B)
                for (int A = startGeneratorOtherDirection; A <= endGeneratorOtherDirection; ++A)
                {
                    int x;
                    int y;
                    // Converts the loop pair (B, A) into the x and y of the cell visited for this
                    // gravity direction, using the right column and the visible row range as
                    // bounds.
                    direction.TransposeIndeces(B, A, right, minVisibleRowNow, minVisibleRowNow + maxVisibleRowNow, out x, out y);
                    Cell cell = cells[y, x];
                    if (!cell.cellConfig.isAvalable)
                    {
                        if (!cell.cellConfig.isPassable)
                        {
                            break;
                        }
                        else
                        {
                            continue;
                        } 
                    }

                    if (cell.cellConfig.gravity == direction &&
                        cell.cellConfig.generator != GeneratorState.ForceDisabled)
                    {
                        cell.IsGenerator = true;
                    }

                    // Only the first available cell of each line is considered; the scan moves on
                    // to the next line whether or not that cell became a generator.
                    break;
                }
        }
    }

    /// <summary>
    /// Adds decorative corner pieces around available cells and, for water levels, starts the water
    /// flow and places the gate objects.
    /// </summary>
    private void SetupSectionArt()
    {
        if (GamePrefabs.instance != null && GamePrefabs.instance.cornersPrefab != null)
        {
            bool invert = false;
            Corners corners = null;
            {
                corners = GamePrefabs.instance.cornersPrefab.corners;
                invert = GamePrefabs.instance.cornersPrefab.invert;
            }
            if (corners != null && corners.corners.Length > 0)
            {
                corners.FillCorners(The.level.numberOfColumns, The.level.numberOfRows,
                    (x, y) => { 
                        Cell cell = GetCell(x, y);
                        return cell != null && cell.cellConfig.isAvalable;
                    },
                    (x, y, prefab) =>
                    {
                        // Offset by half a cell left and up, so each corner piece sits on a cell
                        // corner rather than on a cell centre.
                        AddChild(prefab, Cell.GetTargetPosition(x, y) + new Vector3(-.5f, .5f));
                    },
                    invert);
            }
        }
        if (waterFlow != null && IsWaterMechanics)
        {
            // The water grid is the section enlarged by the waterAdd margins on each side, and
            // passability is asked back through IsWaterPassable.
            waterFlow.ManualStart(The.section.numberOfColumns, The.section.numberOfRows,
                waterAddXbefore, waterAddYbefore, waterAddXafter, waterAddYafter,
                (x, y) => IsWaterPassable(x, y));
            foreach (Gate gate in The.section.gate)
            {
                int fx, fy;
                // Gate coordinates are shifted by the same margins so that they match the water
                // grid.
                gate.GetShiftedCoords(The.section.numberOfColumns, The.section.numberOfRows,
                    waterAddXbefore, waterAddYbefore, out fx, out fy);
                if (IsInputGate(gate))
                {
                    // Only the input gate becomes a water source in the flow; output gates are art
                    // only here.
                    waterFlow.Add(fx, fy, inputGate.side);
                    GameObject go = AddChild(GamePrefabs.instance.inputGate, Cell.GetTargetPosition(fx, fy));
                    if (go != null)
                    {
                        go.transform.localRotation = gate.GetRotation();
                    }
                }
                else
                {
                    GameObject go = AddChild(GamePrefabs.instance.outputGate, Cell.GetTargetPosition(fx, fy));
                    if (go != null)
                    {
                        go.transform.localRotation = gate.GetRotation();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Answers water passability for the flow. A cell on the board decides for itself. A position
    /// more than one cell outside the section counts as open, so water can travel around the edge,
    /// and the ring just outside the section is closed except at gates: the input gate is always
    /// open, output gates only while gateLockCount is 0.
    /// </summary>
    private bool IsWaterPassable(int x, int y)
    {
        Cell cell = GetCell(x, y);
        if (cell != null)
        {
            return cell.CanPassWater();
        }
        else
        {
            // Example with 10 rows: y = -2 or y = 12 is open space, while y = -1, 10 or 11 falls
            // in the ring that only gates may pass.
            if (y < -1 || y > The.section.numberOfRows + 1 || x < -1 || x > The.section.numberOfColumns + 1)
                return true;
            else
            {
                foreach (Gate gate in The.section.gate)
                {
                    if (gate.FitCoords(The.section.numberOfColumns, The.section.numberOfRows, x, y))
                    {
                        return IsInputGate(gate) || gateLockCount == 0;
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// The two gate tests are exact complements: every gate other than inputGate is treated as an
    /// output gate.
    /// </summary>
    private bool IsInputGate(Gate gate)
    {
        return gate == inputGate;
    }

    private bool IsOutputGate(Gate gate)
    {
        return gate != inputGate;
    }

    /// <summary>
    /// Releases the Lock and BlockInput taken in Start, resets all clocks and notifies OnStartLevel
    /// listeners.
    /// </summary>
    protected virtual void StartGame()
    {
        Unlock();
        gameStarted = true;

        passedTime = 0;
        chocolateNextSpawnTimer = 0;
        hintTimer = 0;
        hintShow = false;

        UnblockInput();

        GameGui.instance.Sync();

        SoundUtils.PlaySound(SoundFxManager.instance.StartGame);
        if (OnStartLevel != null)
            OnStartLevel(The.level.levelParameters.campaign, The.level.levelParameters.index);
    }

    /// <summary>
    /// Ends a combo. The GUI is re-synced only when the multiplier or the combo count actually
    /// changes. The streak score is cleared every time, so the next streak starts with the first
    /// score action again.
    /// </summary>
    private void ResetScoreMult()
    {
        if (ScoreMult != 1 || ComboCount != 0)
        {
            ScoreMult = 1;
            ComboCount = 0;
            SyncCombo();
        }
        nextScoreAction = 0;
        streakScireAccumulator = 0;
    }

    private void SyncCombo()
    {
        GameGui.instance.Sync();
    }

    /// <summary>
    /// Fills every fillable cell with its configured starting item and retries the whole fill, up
    /// to 100 times, until the board offers a move. A retry happens only when the board is large
    /// enough to reshuffle meaningfully: at least 10 random-colour start items, candies actually
    /// placed, and none of them able to fall.
    /// </summary>
    private void FillCandies()
    {
        totalChangelingWeight = 0;
        foreach (CandyWeight w in The.level.ChangelingWeights)
        {
            // The sum of weights is used by GenerateNewChangelingObject; it must be known before
            // any changeling is created during the fill.
            totalChangelingWeight += w.weight;
        }

        int totalStartItemsCount = 0;
        foreach (Cell cell in cells)
        {
            if (cell.CanFill() && cell.cellConfig.startItem.HasColor() && cell.cellConfig.startColor == ColorKind.Random)
            {
                ++totalStartItemsCount;
            }
        }
        // Attempt 0 fills the empty board; each later attempt first silently removes the candies
        // from fillable cells and fills them again.
        for (int extraIterationNo = 0; extraIterationNo < 100; ++extraIterationNo)
        {
            if (extraIterationNo > 0)
            {
                Debug.Log("Retry fill " + extraIterationNo);
                foreach (Cell cell in cells)
                {
                    if (cell.candy != null && cell.CanFill())
                    {
                        cell.candy.KillSilent(true);
                    }
                }
            }
            bool found = false;
            bool anyCandyFilled = false;
            foreach (Cell cell in cells)
            {
                if (cell.CanFill())
                {
                    ColorKind? color = null;
                    // A fixed start colour is kept on every attempt; only cells set to Random get
                    // a new colour.
                    if (cell.cellConfig.startColor != ColorKind.Random)
                    {
                        color = cell.cellConfig.startColor;
                    }

                    try
		            {
                        cell.FillCandy(startItem: cell.cellConfig.startItem, startColor: color, forceMaxSimpleColorIfNormal: true, initialCellConfig: cell.cellConfig);
                        if (cell.candy != null)
                        {
                            anyCandyFilled = true;
                        }
                        if (cell.candy != null && cell.candy.CanPossiblyFallDown())
                        {
                            found = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
            List<List<CandyObject>> hints = GetPossibleMoves(false);
            // Example: a level with 8 random-colour start items stops after the first attempt even
            // without a possible move, because 8 < 10.
            if (hints.Count > 0 || !anyCandyFilled || found || totalStartItemsCount < 10 )
            {
                break;
            }
        }

        // Can end the level at once with NoPossibleHarvest if a collect or destroy target is
        // already out of reach.
        CheckTargetCandies();
        ResetHintTimer();
    }

    /// <summary>
    /// Counts the candies on the whole board, visible or not, that FitOnStart the given target
    /// entry.
    /// </summary>
    private int GetCandyCountOnStart(ItemCount itemCount)
    {
        int count = 0;

        foreach (Cell cell in cells)
        {
            if (cell.candy != null && cell.candy.FitOnStart(itemCount))
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// The shuffling flag prevents a second coroutine while one is running; the coroutine clears
    /// the flag at its end.
    /// </summary>
    private void Shuffle(bool booster)
    {
        if (!shuffling)
        {
            shuffling = true;
            StartCoroutine(ShuffleCoroutine(booster));
        }
    }

    private bool shuffling;

    /// <summary>
    /// Rearranges the movable candies in the visible window until some swap makes a combo, then
    /// animates them from their old spots to their new cells. When no arrangement works and the
    /// shuffle was not a booster, the level is lost with NoPossibleMoves. The game clock and the
    /// board stay locked for the whole shuffle.
    /// </summary>
    private IEnumerator ShuffleCoroutine(bool booster)
    {
        Debug.Log("ShuffleCoroutine+");
        BoosterPanel.DisableAllButtons();

        LockTimer();
        Lock();
        {
            bool finished = false;
            GuiBase.SpawnBigText(Localization.Get("ShuffleAction"), () => finished = true, 1);
            SoundUtils.PlaySound(SoundFxManager.instance.Shuffle);
            // Continues after 2 seconds even if the text never reports that it finished.
            Timer emergencyTimer = new Timer(2);
            while (!finished && !emergencyTimer.IsEnded())
            {
                yield return null;
            }
        }
        bool somethingToSwap = false;
        bool forceBestHint = GlobalSetup.developer || tutorial.IsActive();
        // Attempts allowed: 1 for a booster or an ended game, 50 in developer or tutorial mode,
        // 300 otherwise.
        int shuffleTimes = booster || gameEnded ? 1 : forceBestHint ? 50 : 300;
        // Read once before anything moves; it decides whether candies animate by falling and
        // flying or are placed without movement.
        bool isReadyNow = IsReady();
        Dictionary<CandyObject, Vector3> positionsInitial = new Dictionary<CandyObject, Vector3>();
        for (int shuffleI = 0; shuffleI < shuffleTimes; ++shuffleI)
        {
            if (shuffleI > 0)
            {
                Debug.Log("Shuffle " + shuffleI);
            }
            List<CandyObject> candiesToBeShuffled = new List<CandyObject>();
            List<Cell> cellsToBeFilled = new List<Cell>();
            foreach (Cell cell in visibleCells)
            {
                if (!cell.CanShuffle())
                {
                    continue;
                }

                CandyObject candy = cell.candy;
                if (candy == null)
                {
                    continue;
                }
                cellsToBeFilled.Add(cell);

                candiesToBeShuffled.Add(candy);
                // Every candy is detached from its cell before any is placed again, so no cell
                // briefly holds two candies.
                candy.ClearCell();
            }

            candiesToBeShuffled.Shuffle();
            int i = 0;
            foreach (Cell cell in cellsToBeFilled)
            {
                if (i >= candiesToBeShuffled.Count)
                    break;
                CandyObject candy = candiesToBeShuffled[i];
                // Only the first attempt's position is stored, so the final animation starts from
                // where each candy was before any attempt.
                if (!positionsInitial.ContainsKey(candy))
                {
                    positionsInitial.Add(candy, candy.transform.localPosition);
                }
                candy.SetCell(cell);
                ++i;
            }

            if (i < candiesToBeShuffled.Count)
            {
                Debug.LogError("i < candies");
            }

            foreach (Cell cell in visibleCells)
            {
                CandyObject candy1 = cell.candy;
                if (candy1 == null || !candy1.CanMove())
                {
                    continue;
                }

                // Candies are marked Ready before CanCombo is asked with checkReady set to true.
                candy1.Ready = true;
                foreach (var neighbour in Neighbours4)
                {
                    CandyObject candy2 = cell.GetNeighbour(neighbour.x, neighbour.y);
                    if (candy2 == null || !candy2.CanMove())
                    {
                        continue;
                    }

                    candy2.Ready = true;
                    if (CanCombo(candy1, candy2, true))
                    {
                        somethingToSwap = true;
                    }
                }
            }

            // The last attempt is committed even without a valid swap, so the board never stays in
            // a half-shuffled state.
            if (somethingToSwap || shuffleI == shuffleTimes - 1)
            {
                foreach (Cell cell in visibleCells)
                {
                    CandyObject candy = cell.candy;
                    if (candy == null || CandyHelper.IsMultiCellCandy(candy.GetKind()))
                        continue;

                    if (positionsInitial.ContainsKey(candy))
                    {
                        candy.transform.localPosition = positionsInitial[candy];
                    }
                    candy.TriggerAnimation("ShuffleBegin");
                    candy.NormalizePosition(() =>
                    {
                        candy.TriggerAnimation("ShuffleEnd");
                        // Parsed as (ReplaceOnShuffle && roll < 30) || changeling: a replaceable
                        // candy has a 30 in 100 chance of becoming a fresh normal candy, and a
                        // changeling always does.
                        if (candy.ReplaceOnShuffle() && RandomRange(0, 100) < 30 || IsChangeling(candy))
                        {
                            candy.KillSilent(true);
                            cell.AddNormalCandy();
                        }
                    }, isReadyNow ? CandyObject.MovementKind.Falldown | CandyObject.MovementKind.Fly : CandyObject.MovementKind.None);
                }
                break;
            }
            yield return null;
        }

        if (!somethingToSwap && !booster)
        {
            Lose(LostCondition.NoPossibleMoves);
        }
        else
        {
            // Waits until every visible candy is Ready, then one more second, before releasing the
            // locks.
            while (true)
            {
                bool ready = true;
                foreach (Cell cell in visibleCells)
                {
                    ready = ready && (cell.candy == null || cell.candy.Ready);
                }
                if (ready)
                {
                    break;
                }
                yield return null;
            }
            yield return new WaitForSeconds(1);
        }
        // Releases, in turn, the Lock and the LockTimer taken at the start.
        Unlock();
        ResetHintTimer();
        UnlockTimer();
        shuffling = false;
        Debug.Log("ShuffleCoroutine-");
        BoosterPanel.EnableAllButtons();
        if (booster)
            OnBoosterUsed(SpellKind.Shuffle);
    }

    /// <summary>
    /// Runs the lose callback only when CheckWin finds no win, so a win reached on the last move is
    /// not reported as a loss.
    /// </summary>
    private IEnumerator PreLoseCoroutine(Action onIfNotWin)
    {
        if (!CheckWin())
        {
            onIfNotWin();
        }
        yield break;
    }

    /// <summary>
    /// Pause counter for the game clock; Update advances passedTime and the other timers only while
    /// it is 0.
    /// </summary>
    private int timerLock;

    protected void LockTimer()
    {
        timerLock++;
    }

    protected void UnlockTimer()
    {
        timerLock--;
    }

    private bool IsTimerLocked()
    {
        return timerLock > 0;
    }

    /// <summary>
    /// Takes (x, y), that is (column, row), and returns null outside the board.
    /// </summary>
    public Cell GetCell(int x, int y)
    {
        if (x < 0 || x >= The.level.numberOfColumns || y < 0 || y >= The.level.numberOfRows)
        {
            return null;
        }
        return cells[y, x];
    }

    /// <summary>
    /// Toggled by the F12 cheat. It lets moves happen after the game has ended and suppresses the
    /// win and lose checks.
    /// </summary>
    bool CheatsAi;

    /// <summary>
    /// Performs a player swap when the two candies are adjacent, movable and make a combo. It
    /// counts the move, then flies each candy into the other's cell. In dev mode (except for bots),
    /// a swap that makes no combo is still carried out, without activation.
    /// </summary>
    public bool Swap(CandyObject a, CandyObject b)
    {
        if (CanCombo(a, b, true) && The.gameLogic.CanMove())
        {
            MakeMove();
            // Two locks, one per candy. Each landing callback calls CheckActivate, which releases
            // one, so the board unlocks only after both candies have arrived.
            Lock();
            Lock();

            Cell aCell = a.Cell;
            Cell bCell = b.Cell;

            // Both candies are marked not ready, so IsReady stays false and AfterMove waits for
            // the swap to finish.
            a.SetReadyFalse();
            b.SetReadyFalse();

            a.ClearCell();
            b.ClearCell();
            a.SetCell(bCell, () =>
            {
                CheckActivate(a, b);
            }, CandyObject.MovementKind.Fly);
            b.SetCell(aCell, () =>
            {
                CheckActivate(a, b);
            }, CandyObject.MovementKind.Fly);

            return true;
        }
        else
        {
            if (dev && !GlobalSetup.bot)
            {
                Cell aCell = a.Cell;
                Cell bCell = b.Cell;
                a.ClearCell();
                b.ClearCell();

                a.SetCell(bCell, null, CandyObject.MovementKind.Fly);
                b.SetCell(aCell, null, CandyObject.MovementKind.Fly);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called once by each landing candy. Activation is attempted only when both candies are
    /// unlocked and ready, so it takes effect on the callback of the later arrival.
    /// </summary>
    protected void CheckActivate(CandyObject a, CandyObject b)
    {
        Unlock();
        if (a.IsUnlockedAndReadyInProgress() && b.IsUnlockedAndReadyInProgress())
        {
            // The first candy gets the first chance to react to the swap; the second is asked only
            // if the first declines.
            if (!a.ActvateOnSwap(b))
            {
                if (b != null && a != null)
                    b.ActvateOnSwap(a);
            }
            a.CheckBurn(true);
            b.CheckBurn(true);
        } 
    }

    /// <summary>
    /// Books one player move: clears tutorial shading, settles pending neighbour hits, cancels a
    /// pending ResetScoreMult invoke, re-arms AfterMove, clears the hint, counts the move and adds
    /// the level's per-move time bonus.
    /// </summary>
    private void MakeMove()
    {
        tutorial.ClearTutorialFade();
        KillNeighbours();
        CancelInvoke("ResetScoreMult");
        // Re-arms AfterMove, which Update runs once the board is ready again.
        afterMoveCalled = false;
        CancelHint();
        moves++;
        TimeLimit += The.level.addTimeForEveryMove;
        ResetHintTimer();
        GameGui.instance.Sync();
    }

    /// <summary>
    /// Stops the hint animation on the hinted pair and then on every candy on the board, so no hint
    /// motion is left behind.
    /// </summary>
    public void CancelHint()
    {
        if (hint != null)
        {
            foreach (CandyObject candyObject in hint)
            {
                candyObject.StopAnimating();
            }
        }
        hint = new List<CandyObject>();
        foreach (Cell cell in cells)
        {
            CandyObject candyObject = cell.candy;
            if (candyObject != null)
            {
                candyObject.StopAnimating();
            }
        }
    }

    /// <summary>
    /// Marks the hint as not shown and restarts the hint timer. The next OnUnlock then computes a
    /// fresh hint through CheckHintIfUnlocked.
    /// </summary>
    public void ResetHintTimer()
    {
        hintShow = false;
        hintTimer = (pfloat)0;
    }

    public void ScheduleCheckPossibleMoves()
    {
    }

    /// <summary>
    /// Moves are allowed only between StartGame and the end of the game, unless the AI cheat is on.
    /// </summary>
    private bool CanMove()
    {
        return CheatsAi || (gameStarted && !gameEnded);
    }

    /// <summary>
    /// True for orthogonally adjacent candies not separated by a wall. A vertical wall is stored on
    /// the left cell of a pair, and a horizontal wall on the cell with the smaller row index.
    /// </summary>
    public bool AreNeighbours(CandyObject a, CandyObject b)
    {
        bool answerA = Mathf.Abs(a.Cell.column - b.Cell.column) == 1 && a.Cell.row == b.Cell.row;
        bool answerB = Mathf.Abs(a.Cell.row - b.Cell.row) == 1 && a.Cell.column == b.Cell.column;

        if (answerA)
        {
            // Example: candies at columns 3 and 4 of one row are blocked when the cell at column 3
            // has wall set.
            Cell left = a.Cell.column < b.Cell.column ? a.Cell : b.Cell;
            if (left.wall)
            {
                return false;
            }
        }

        if (answerB)
        {
            Cell top = a.Cell.row < b.Cell.row ? a.Cell : b.Cell;
            if (top.wallHorizontal)
            {
                return false;
            }
        }

        return answerB || answerA;
    }

    public struct XY
    {
        internal int x;
        internal int y;
    }

    /// <summary>
    /// Left, right, up and down offsets, used for move search, shuffling and neighbour hits.
    /// </summary>
    public static XY[] Neighbours4 = new XY[]
    {
        new XY() { x = -1, y = 0},
        new XY() { x = 1, y = 0},
        new XY() { x = 0, y = -1},
        new XY() { x = 0, y = 1},
    };

    /// <summary>
    /// The four orthogonal offsets followed by the four diagonals.
    /// </summary>
    public static XY[] Neighbours8 = new XY[]
    {
        new XY() { x = -1, y = 0},
        new XY() { x = 1, y = 0},
        new XY() { x = 0, y = -1},
        new XY() { x = 0, y = 1},
        new XY() { x = -1, y = -1},
        new XY() { x = 1, y = -1},
        new XY() { x = -1, y = 1},
        new XY() { x = 1, y = 1},
    };

    /// <summary>
    /// A pair is a valid move when the candies are neighbours and both can be moved by the player.
    /// A level flagged ignoreComboOnMove accepts any such swap; otherwise either candy must report
    /// a combo with the other.
    /// </summary>
    private bool CanCombo(CandyObject a, CandyObject b, bool checkReady)
    {
        if (!AreNeighbours(a, b))
        {
            return false;
        }
        if (!a.CanMoveUser() || !b.CanMoveUser())
        {
            return false;
        }

        if (The.level.ignoreComboOnMove)
        {
            return true;
        }

        return a.CanCombo(b, checkReady) || b.CanCombo(a, checkReady);
    }

    /// <summary>
    /// Swaps the two candies' cells in the data only, with no animation and no ready or lock
    /// changes. Calling it again with the same pair undoes it.
    /// </summary>
    public void SpawnCandyTemp(CandyObject a, CandyObject b)
    {
        Cell buf = a.Cell;
        a.Cell = b.Cell;
        b.Cell = buf;
        a.Cell.candy = a;
        b.Cell.candy = b;
    }

    /// <summary>
    /// Last values Update synced to the GUI, so a sync happens only when a count changes.
    /// </summary>
    int totalNoOfJelliesPrev;
    int totalNoOfChocolatePrev;


    /// <summary>
    /// Per-frame driver. It syncs changed counts, advances the game clock only while nothing blocks
    /// it, and runs the timed chocolate and hint refresh. It then lets candies fall and, once the
    /// board is idle, runs AfterMove once per move and OnUnlock every idle frame.
    /// </summary>
    void Update()
    {
        if (TotalNoOfJellies != totalNoOfJelliesPrev)
        {
            totalNoOfJelliesPrev = TotalNoOfJellies;
            GameGui.instance.Sync();
        }

        if (TotalNoOfChocolate != totalNoOfChocolatePrev)
        {
            totalNoOfChocolatePrev = TotalNoOfChocolate;
            GameGui.instance.Sync();
        }

        // Changelings are counted only while unlocked, so candies that change mid-animation do not
        // flicker the counter.
        if (IsUnlocked() && lastNumberOfChangeling != changelingCandies.Count)
        {
            lastNumberOfChangeling = changelingCandies.Count;
            GameGui.instance.Sync();
        }

        PintHelper.CheckHacking();

        if (!gameStarted)
        {
            return;
        }

        if (waterFlow != null)
        {
            // Water advances during the demo and in normal play, but not during the initial
            // overview scroll.
            if (scrollState == ScrollState.WaterDemo || scrollState == ScrollState.Default)
            {
                waterFlow.ManualUpdate();
            }
        }

        // The clock stops while the game is over, the timer is locked, a popup is open, input is
        // blocked or candies are still moving. Time spent animating therefore does not count
        // against a time limit.
        if (!gameEnded && gameStarted && !IsTimerLocked() && !IngamePopupGeneral.PopupsShown() && !IsInputLocked() && IsReady())
        {
            // After TimeFreeze, timerScale is 0.5, so 1 real second adds 0.5 to passedTime and the
            // other timers.
            float deltaTime = Time.deltaTime * timerScale;
            passedTime += deltaTime;

            chocolateNextSpawnTimer += deltaTime;
            hintTimer += deltaTime;
            // The combo ends once 1 second of game time passes after the last score or move, as
            // scheduled by ScheduleResetScoreMove.
            if (resetScoreMultTime < passedTime)
            {
                ResetScoreMult();
            }
        }

        if (The.level.IsChocolateTimer && chocolateNextSpawnTimer > The.level.ChocolateSpawnDelay)
        {
            // Chocolate spreads once per ChocolateSpawnDelay seconds of running clock; the timer
            // restarts at 0 rather than carrying over the excess.
            chocolateNextSpawnTimer = 0;
            Chocolate.EatNeighnour();
        }

        // After a hint has been shown for 8 clock seconds it is marked unshown, so the next idle
        // frame computes a new one.
        if (hintShow && hintTimer > GetHintShowTime())
        {
            ResetHintTimer();
        }

        Cheats();
        if (!IsFallLocked())
        {
            // Falling runs every frame unless a scroll has locked it.
            Fall();
        }
        if (!IsInputLocked() && IsReady() && !shuffling)
        {
            // afterMoveCalled starts true and is cleared only by MakeMove, so AfterMove runs once
            // per move and never before the first one.
            if (!afterMoveCalled)
            {
                afterMoveCalled = true;
                AfterMove();
            }
            if (IsReady())
            {
                OnUnlock();
            }
        }
    }

    /// <summary>
    /// Runs on every frame where the board is idle. A queued action takes the whole frame;
    /// otherwise the scroll coroutine is started, and, unless falling is locked, the hint, win,
    /// time-limit and bot checks run.
    /// </summary>
    private void OnUnlock()
    {
        if (unlockActions.Count > 0)
        {
            System.Action action = unlockActions.Dequeue();
            action();
            return;
        }

        // Started on every idle frame; the coroutine returns at once when the state is None or the
        // holder is already in place.
        StartCoroutine(ScrollLevel());
        if (!IsFallLocked())
        {
            if (!initialReset)
            {
                initialReset = true;
                // Gives the combo timer its first deadline before any move is made.
                ScheduleResetScoreMove();
            }
            CheckHintIfUnlocked();
            CheckWin();
            CheckLoseTimeLimit();
            if (GlobalSetup.bot && !IngamePopupGeneral.PopupsShown())
            {
                CheckPossibleMoves();
            }
        }
    }

    private bool afterMoveCalled = true;

    private HashSet<Cell> killedNeighbours = new HashSet<Cell>();

    private HashSet<Cell> burned = new HashSet<Cell>();

    /// <summary>
    /// Settles the results of a move once the board is idle: the due streak action, neighbour hits,
    /// burns, moving jelly, chocolate, and then the win and lose checks. It then gives each visible
    /// candy its AfterMove and starts colour changes for the changelings of this move.
    /// </summary>
    private void AfterMove()
    {
        // The streak action chosen by AddScoreNoMult runs here, once per move.
        if (scheduledstreakScireAction != null)
        {
            scheduledstreakScireAction();
            scheduledstreakScireAction = null;
        }

        KillNeighbours();
        CheckBurn();
        MovingJelly.CheckMovingJelly();
        CheckChocolate();
        CheckWin();
        CheckLose();
        ScheduleResetScoreMove();
        foreach (Cell cell in visibleCells)
        {
            if (cell.candy != null)
            {
                cell.candy.AfterMove();
            }
        }

        // The set is copied and cleared first, so changelings added while colours change start on
        // a later move.
        List<CandyObject> candies = new List<CandyObject>(changelingCandies);
        changelingCandies.Clear();

        foreach (CandyObject candyObject in candies)
        {
            if (candyObject != null && !candyObject.killed && candyObject.Cell != null)
            {
                // Each changeling that is still alive and on a cell takes one Lock.
                The.gameLogic.Lock();
                StartChangeColor(candyObject);
            }
        }

        tutorial.CheckNextOnCandyMove();
        CheckHintIfUnlocked();
        CheckTargetCandies();
    }

    /// <summary>
    /// Hints are computed only when nothing holds the lock counter.
    /// </summary>
    public void CheckHintIfUnlocked()
    {
        if (The.gameLogic.IsUnlocked())
            CheckHint();
    }

    /// <summary>
    /// Creates a changeling marker under the candy's object; a null candy is ignored.
    /// </summary>
    public void AddChangeling(CandyObject candy)
    {
        if (candy == null)
        {
            return;
        }
        Changeling changeling = NGUITools.AddChild(candy.gameObject, GamePrefabs.instance.changeling).GetComponent<Changeling>();
        SetChangeling(candy, changeling);
    }

    /// <summary>
    /// Links candy and marker in both directions and registers the candy, which makes IsChangeling
    /// true for it and counts it toward DestroyAllChangeling.
    /// </summary>
    public void SetChangeling(CandyObject candy, Changeling changeling)
    {
        The.gameLogic.changelingCandies.Add(candy);
        changeling.transform.parent = candy.transform;
        changeling.candy = candy;
        candy.changeling = changeling;
    }

    /// <summary>
    /// Detaches the marker from the candy before triggering its animation, so the animation plays
    /// where the candy stands without moving with it.
    /// </summary>
    private void StartChangeColor(CandyObject c)
    {
        c.changeling.transform.parent = null;
        c.changeling.GetComponent<Animator>().SetTrigger("Changed");
    }

    /// <summary>
    /// Example: with passedTime at 42.3, the combo resets once passedTime passes 43.3.
    /// </summary>
    private void ScheduleResetScoreMove()
    {
        resetScoreMultTime = (pfloat)(passedTime + 1);
    }

    internal HashSet<CandyObject> changelingCandies = new HashSet<CandyObject>();

    private int lastNumberOfChangeling;

    /// <summary>
    /// Computes a hint only when none is shown, so repeated idle frames do not reshuffle the hint.
    /// </summary>
    private void CheckHint()
    {
        if (!hintShow)
        {
            hintShow = true;
            hintTimer = (pfloat)0;
            CheckPossibleMoves();
        }
    }

    /// <summary>
    /// Static and null-safe: returns false when no GameLogic or tutorial exists, or when the
    /// tutorial has no current step.
    /// </summary>
    public static bool IsBoosterTutorialActive()
    {
        GameLogic gameLog = The.gameLogic;
        if (gameLog == null)
        {
            return false;
        }

        Tutorial tutorial = gameLog.tutorial;
        if (tutorial == null)
        {
            return false;
        }

        int? tutorialStepIndex = tutorial.tutorialStep;
        return tutorialStepIndex.HasValue &&
               The.level.tutorial[tutorialStepIndex.Value].tutorialKind == TutorialKind.BoosterTutorial;
    }

    /// <summary>
    /// Recomputes the hint. It returns early while the board is moving or a booster tutorial runs.
    /// In developer or tutorial mode, or when asked for the best move, it picks the highest-scored
    /// pair; otherwise it keeps the previous hint if still valid, or picks a random one. It then
    /// lets the AI act. With no moves it disables the tutorial or shuffles.
    /// </summary>
    internal void CheckPossibleMoves(bool forceBest = false)
    {
        CancelHint();
        CheckBurn();

        if (!IsReady() || IsBoosterTutorialActive())
        {
            ResetHintTimer();
            return;
        }

        List<List<CandyObject>> hints = GetPossibleMoves(true);
        if (hints.Count > 0)
        {
            if (GlobalSetup.developer || tutorial.IsActive() || forceBest)
            {
                hint = GetBestMove(hints);
            }
            else
            {
                // Keeping the previous hint stops it from jumping to another pair each time the
                // hint is refreshed.
                bool thisHintListContainsLastHint = false;
                foreach (List<CandyObject> candies in hints)
                {
                    if (hint.Count >= 2 && candies[0] == hint[0] && candies[1] == hint[1])
                    {
                        thisHintListContainsLastHint = true;
                    }
                }
                if (!thisHintListContainsLastHint)
                {
                    hint = GetRandomMove(hints);
                }
            }
            if (!IsInputLocked())
            {
                UpdateHint();
            }
            ProcessAI(hints);
        }
        else
        {
            if (tutorial.IsActive())
            {
                tutorial.DisableTutorial();
            }
            else
            {
                Shuffle(false);
            }
        }
    }

    /// <summary>
    /// Lists every pair (visible movable candy, orthogonal neighbour) that CanCombo accepts. A
    /// valid swap usually appears twice, once from each side.
    /// </summary>
    private List<List<CandyObject>> GetPossibleMoves(bool checkReady)
    {
        List<List<CandyObject>> hints = new List<List<CandyObject>>();
        foreach (Cell cell1 in visibleCells)
        {
            CandyObject candy1 = cell1.candy;
            if (candy1 != null && candy1.CanMoveUser())
            {
                foreach (var neighbour in Neighbours4)
                {
                    CandyObject candy2 = cell1.GetNeighbour(neighbour.x, neighbour.y);
                    if (candy2 != null && CanCombo(candy1, candy2, checkReady))
                    {
                        List<CandyObject> list = new List<CandyObject>();
                        list.Add(candy1);
                        list.Add(candy2);
                        hints.Add(list);
                    }
                }
            }
        }
        return hints;
    }

    /// <summary>
    /// Uses UnityEngine.Random directly, so the choice does not follow a seed set by
    /// SetFixedRandom.
    /// </summary>
    private static List<CandyObject> GetRandomMove(List<List<CandyObject>> hints)
    {
        List<CandyObject> hint = hints[UnityEngine.Random.Range(0, hints.Count)];
        return hint;
    }

    private void ProcessAI(List<List<CandyObject>> hints)
    {
        // Parsed as CheatsAi || (bot && input free && no popup): the cheat AI moves even while
        // input is locked.
        if (CheatsAi || GlobalSetup.bot && !IsInputLocked() && !IngamePopupGeneral.PopupsShown())
        {
            List<CandyObject> best = GetBestMove(hints);
            if (best != null)
            {
                Swap(best[0], best[1]);

                if (The.level.IsTimeLimit)
                {
                    // A bot on a time-limited level is charged 2 extra seconds per move.
                    passedTime += 2;
                }
            }
        }
    }

    /// <summary>
    /// Ties keep the earliest pair in the list; an empty list returns null.
    /// </summary>
    private List<CandyObject> GetBestMove(List<List<CandyObject>> hints)
    {
        int bestScore = int.MinValue;
        List<CandyObject> bestHint = null;
        foreach (List<CandyObject> candies in hints)
        {
            int comboScore = GetComboScore(candies[0], candies[1]);
            if (comboScore > bestScore)
            {
                bestScore = comboScore;
                bestHint = candies;
            }
        }
        return bestHint;
    }

    /// <summary>
    /// Sum of both candies' own score estimates plus the first candy's estimate for this particular
    /// swap.
    /// </summary>
    private int GetComboScore(CandyObject a, CandyObject b)
    {
        int estimatedScore = a.GetEstimatedScore() + b.GetEstimatedScore();
        estimatedScore += a.GetSwapEstimation(b);
        return estimatedScore;
    }

    public void UpdateHint()
    {
        if (hint != null)
        {
            foreach (CandyObject candyObject in hint)
            {
                candyObject.StopAnimating();
                candyObject.AnimateIn(GetDelayBeforeHint());
            }
            tutorial.CheckFinger(hint);
        }
    }

    /// <summary>
    /// In a tutorial the hint animates at once; otherwise it starts after 8.
    /// </summary>
    private float GetDelayBeforeHint()
    {
        return tutorial.IsActive() ? 0 : 8;
    }

    private float GetHintShowTime()
    {
        return 8;
    }

    /// <summary>
    /// Developer shortcuts, active only when cheats are enabled. F12 also sets the move limit to
    /// 1,000,000 so the AI can keep playing.
    /// </summary>
    private void Cheats()
    {
        GlobalLogic.Cheats();
        if (!GlobalSetup.cheats)
        {
            return;
        }

        if (Utils.GetKeyDown(KeyCode.F10))
        {
            Shuffle(false);
        }

        if (Utils.GetKeyDown(KeyCode.F11))
        {
            Win();
            LevelComplete();
        }

        if (Utils.GetKeyDown(KeyCode.F6))
        {
            BoosterMegaCandy();
        }

        // The same F11 key with other flag arguments to Utils.GetKeyDown loses the level, or uses
        // up moves and time.
        if (Utils.GetKeyDown(KeyCode.F11, false, true))
        {
            Lose(LostCondition.MovesOut);
        }

        if (Utils.GetKeyDown(KeyCode.F11, false, false, true))
        {
            moves = MoveLimit;
            passedTime = (pfloat)TimeLimit.GetValue();
            GameGui.instance.Sync();
        }

        if (Utils.GetKeyDown(KeyCode.F12))
        {
            CheatsAi = !CheatsAi;
            MoveLimit = 1000000;
            CheckPossibleMoves();
        }

        if (Utils.GetKeyDown(KeyCode.F8))
        {
            Wealth.AddLocally(WealthType.RUBIES, 1000, TransactionType.Cheats, DateTime.UtcNow);
        }

        if (Utils.GetKeyDown(KeyCode.F7))
        {
            BoosterBestHint();
        }
    }

    /// <summary>
    /// Returns true only when this call triggers the win. It never fires before start, after the
    /// end, under the AI cheat or when PintHelper.WasHacked is set.
    /// </summary>
    private bool CheckWin()
    {
        if (!gameStarted || gameEnded || CheatsAi || PintHelper.WasHacked)
        {
            return false;
        }

        bool isWin = IsWin();
        if (isWin)
        {
            Win();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every target must be satisfied; the first failing one returns false. A None target is never
    /// satisfied, and a list with no targets reaches the end and returns true.
    /// </summary>
    private bool IsWin()
    {
        foreach (WinTargetInternal winTarget in winTargets)
        {
            bool thisWin = false;
            switch (winTarget.winCondition)
            {
                case WinCondition.None:
                    break;
                case WinCondition.Scores:
                    if (WinByScores())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyTargetItems:
                case WinCondition.CollectTargetItems:
                // Destroy, collect and show targets are all met when every entry's count is at or
                // below 0.
                case WinCondition.ShowTargetItems:
                    if (WinByEmptyTargetItems(winTarget.targetCandies))
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyAllJelly:
                    if (WinByDestroyAllJelly())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyAllChocolate:
                    if (WinByDestroyAllChocolate())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyAllMovingJelly:
                    if (WinByDestroyAllMovingJelly())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyAllCakeCandy:
                    if (WinByDestroyAllCakeCandy())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyAllCreme:
                    if (WinByDestroyAllCreme())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.DestroyAllChangeling:
                    if (WinByDestroyAllChangeling())
                    {
                        thisWin = true;
                    }
                    break;
                case WinCondition.WaterReachFinish:
                    if (GetReachedGateByWater(false) != null)
                    {
                        thisWin = true;
                    }
                    break;
                default:
                    Debug.LogError("Unknown " + The.level.WinCondition);
                    break;

            }
            if (!thisWin)
            {
                return false;
            }
        }
        Debug.Log("No win conditons?!");
        return true;
    }

    /// <summary>
    /// Counts at 0 or below count as done, so overshoot from extra destroys still wins.
    /// </summary>
    private bool WinByEmptyTargetItems(List<ItemCount> targetItems)
    {
        foreach (ItemCount itemCount in targetItems)
        {
            if (itemCount.Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    private bool WinByDestroyAllChocolate()
    {
        return TotalNoOfChocolate <= 0;
    }

    private bool WinByDestroyAllJelly()
    {
        return TotalNoOfJellies <= 0;
    }

    private bool WinByDestroyAllMovingJelly()
    {
        return TotalNoOfMovingJellies <= 0;
    }

    private bool WinByDestroyAllCakeCandy()
    {
        return TotalNoOfCakes <= 0;
    }

    private bool WinByDestroyAllCreme()
    {
        return TotalNoOfCreme <= 0;
    }

    /// <summary>
    /// A changeling win also needs the game unlocked, so it is not declared while colour changes
    /// are still in progress.
    /// </summary>
    private bool WinByDestroyAllChangeling()
    {
        return IsUnlocked() && changelingCandies.Count == 0;
    }

    private bool WinByScores()
    {
        return score >= The.level.TargetScore;
    }

    /// <summary>
    /// Guarded by gameEnded, so a second win or a win after a loss does nothing.
    /// </summary>
    public override void Win()
    {
        if (gameEnded)
        {
            return;
        }

        base.Win();
        gameEnded = true;
        StartCoroutine(WinCoroutine());
    }

    /// <summary>
    /// Plays the win sequence with input and boosters disabled. It shows the task effect for 2 real
    /// seconds while paused, then settles the board. Remaining moves, or remaining time divided by
    /// 3, become line candies placed in batches of up to 27, each batch exploded before the next.
    /// After a final second it completes the level.
    /// </summary>
    private IEnumerator WinCoroutine()
    {
        BlockInput();
        BoosterPanel.DisableAllButtons();
        GameGui.instance.DisableGameUI();
        yield return new WaitForSeconds(.75f);
        if (!SoundUtils.IsVoicesMuted())
        {
            SoundUtils.PlaySound(SoundFxManager.instance.winCoroutineStart);
        }
        if (GameGui.instance.TaskCompleteEffect != null)
        {
            GameGui.instance.TaskCompleteEffect.SetActive(true);
            GameLogicAbstract.Pause();
            // RealTimer is used here because the game is paused during this wait.
            RealTimer t = new RealTimer(2);
            while (!t.IsEnded())
            {
                yield return null;
            }
            GameLogicAbstract.Unpause();
            GameGui.instance.TaskCompleteEffect.SetActive(false);
        }
        // Raises the colour count to at least 5 during the finale; WaitForCrash restores whatever
        // count it saw on entry.
        SetNumberOfColours(Mathf.Max(The.level.numberOfColours, 5));
        yield return StartCoroutine(WaitForCrash());
        int bonusForTime = 3;
        // Example: 7 moves left gives 7 bonus candies; a time level with 20 seconds left gives 20
        // / 3 = 6.
        int bonusCandies = The.level.IsMoveLimit ? LeftMoves : The.level.IsTimeLimit ? TimeLeft / bonusForTime : 0;
        while (bonusCandies > 0)
        {
            int createdCandies = 0;
            // The delay starts at 0.2 s and shrinks by 5% per candy in a batch, so placement
            // speeds up: 0.2, 0.19, 0.1805 and so on.
            float delay = .2f;
            while (bonusCandies > 0 && createdCandies < 27)
            {
                List<NormalCandy> possibleCandies = new List<NormalCandy>();
                foreach (Cell cell in The.gameLogic.visibleCells)
                {
                    NormalCandy candy = cell.candy as NormalCandy;
                    if (candy != null)
                    {
                        possibleCandies.Add(candy);
                    }
                }
                if (possibleCandies.Count > 0)
                {
                    if (!The.level.IsMoveLimit && The.level.IsTimeLimit)
                    {
                        // Each bonus candy on a time level uses up 3 seconds of the clock; when
                        // less than 3 remain, the rest is used too.
                        passedTime += bonusForTime;
                        if (TimeLeft < bonusForTime)
                        {
                            passedTime += TimeLeft;
                        }
                    }
                    --bonusCandies;
                    ++createdCandies;
                    MakeMove();
                    NormalCandy victim = possibleCandies[UnityEngine.Random.Range(0, possibleCandies.Count)];
                    ColorKind color = victim.GetColor();
                    Cell cell = victim.Cell;
                    victim.KillSilent(true);
                    LineCandyOrientation orientation = (LineCandyOrientation)(The.gameLogic.RandomRange(0, 2) == 0 ? 0 : 1);
                    // A victim whose colour has value 0 passes null instead of a colour.
                    cell.AddLineCandy(color == 0? null : (ColorKind?)color, orientation);
                    yield return new WaitForSeconds(delay);
                    delay *= .95f;
                }
                else
                {
                    break;
                }
            }
            // Stops the bonus loop when no normal candy is left, even with bonus candies still
            // owed.
            if (createdCandies == 0)
            {
                break;
            }
            yield return StartCoroutine(WaitForCrash());
        }
        yield return new WaitForSeconds(1);
        LevelComplete();
    }

    /// <summary>
    /// Records completion for campaign play, including whether this is the first completion, stats
    /// and rewards, then shows the win popup. The F11 cheat also calls it directly after Win.
    /// </summary>
    private void LevelComplete()
    {
        Debug.Log("LevelComplete");
        gameFinished = true;
        if (The.gameKind == GameKind.Campaign)
        {
            bool firstTime = false;
            if (The.progress != null)
            {
                if (!ProgressLogic.IsLevelCompleted(The.level))
                {
                    firstTime = true;
                    The.level.firstCompletion = true;
                }
                else
                {
                    The.level.firstCompletion = false;
                }

                ProgressLogic.SetLevelCompleted(The.level.levelParameters.campaign, The.level.levelParameters.index, (int)score);
                int stars = ProgressLogic.GetStars(The.level);
                LevelStat.CollectLevelStat(The.level.levelParameters.indexTotal, (int)score, stars, string.Empty, true, !firstTime,
                    UsedBoostersCount(),
                    startingRubies,
                    Wealth.Get(WealthType.RUBIES) - startingRubies,
                    Wealth.Get(WealthType.RUBIES));
            }

            GlobalLogic.ApplyReward(The.level, firstTime);
        }

        SoundUtils.PlaySound(SoundFxManager.instance.Win);
        LevelCompleteFinish();
    }

    protected virtual void LevelCompleteFinish()
    {
        WinLevelPopup.ShowPopup(null);
        if (OnFinishLevel != null)
            OnFinishLevel(The.level.levelParameters.campaign, The.level.levelParameters.index);
    }

    /// <summary>
    /// Repeatedly explodes the first explodable visible candy and waits until the board settles, up
    /// to 1000 rounds, until nothing explodes. After 5 seconds it speeds time up by 1.015 to the
    /// power of the extra seconds, capped at 100, and raises the colour count with the speed, up to
    /// 6. ShowTargetItems levels skip all of this.
    /// </summary>
    private IEnumerator WaitForCrash()
    {
        bool showTarget = winTargets.Any(x => x.winCondition == WinCondition.ShowTargetItems);
        if (showTarget)
        {
            yield break;
        }

        float startTime = Time.time;
        int originalColors = The.level.numberOfColours;
        for (int l = 0; l < 1000; ++l)
        {
            bool any = false;
            foreach (Cell cell1 in The.gameLogic.visibleCells)
            {
                CandyObject candy = cell1.candy;
                if (candy != null && candy.CanExplode() && candy.Cell.CanExplode())
                {
                    candy.BurnCoroutine(true, false, The.gameLogic.GenerateComboId());
                    any = true;
                    break;
                }
            }
            do
            {
                float time = Time.time - startTime - 5;
                if (time > 0)
                {
                    // Example: 50 seconds after the 5-second grace period, speed is about 2.1, so
                    // time runs twice as fast and the colour count rises by 2 / 4 = 0 in integer
                    // division; at speed 8 it rises by 2.
                    float speed = Mathf.Clamp(Mathf.Pow(1.015f, time), 0, 100);
                    Utils.SetTimeScale(GlobalSetup.GetTimeScale() * speed);
                    SetNumberOfColours(Mathf.Min(originalColors + (int)speed / 4, 6));
                }
                yield return null;
            }
            while (!IsReady());
            if (!any)
            {
                break;
            }
        }
        // Restores time scale and colour count, then refreshes hints for the settled board.
        Utils.SetTimeScale(GlobalSetup.GetTimeScale());
        SetNumberOfColours(originalColors);
        CheckPossibleMoves();
    }

    /// <summary>
    /// Changes the colour count on the shared level data; clearing allowedColors makes
    /// GetRandomColor rebuild its list.
    /// </summary>
    private void SetNumberOfColours(int count)
    {
        if (The.level.numberOfColours != count)
        {
            The.level.numberOfColours = count;
            allowedColors = null;
        }
    }

    /// <summary>
    /// Throttles line effects per row or per column to one every 0.5 seconds. The time is recorded
    /// even when the answer is false, so requests 0.3 s apart keep being refused until a 0.5 s gap
    /// occurs.
    /// </summary>
    public bool IsLineEffectAllowed(int column, int row, LineCandyOrientation orientation)
    {
        bool answer;
        if (orientation == LineCandyOrientation.Horizontal)
        {
            answer = lastLineEffectAtRow[row] == 0 || Time.time > lastLineEffectAtRow[row] + 0.5f;
            lastLineEffectAtRow[row] = Time.time;
        }
        else
        {
            answer = lastLineEffectAtColumn[column] == 0 || Time.time > lastLineEffectAtColumn[column] + 0.5f;
            lastLineEffectAtColumn[column] = Time.time;
        }
        return answer;
    }

    #region LOSE LOGIC

    /// <summary>
    /// Ensures only one lose check runs at a time. It is cleared when the check ends or when a
    /// booster or extra moves or time reopen play.
    /// </summary>
    private bool checkLoseStarted = false;

    /// <summary>
    /// Starts the lose check once the move limit or the time limit is used up.
    /// </summary>
    private void CheckLose()
    {
        if (!gameStarted || gameEnded || CheatsAi)
        {
            return;
        }

        if (IsGameEnded())
        {
            StartCoroutine(CheckLoseCoroutine());
        }
    }

    /// <summary>
    /// Blocks input and waits while the limit is still reached. Once nothing can fall and the lose
    /// timer has run out, a win releases input; otherwise a used-up move or time limit leads
    /// through PreLose to MayLose, which offers extra moves or time before Lose.
    /// </summary>
    private IEnumerator CheckLoseCoroutine()
    {
        if (checkLoseStarted)
        {
            yield break;
        }
        checkLoseStarted = true;

        Debug.Log("CheckLoseCoroutine");
        BlockInput();

        while (IsGameEnded())
        {
            if (CanPossiblyFallDown())
            {
                yield return null;
            }
            else
            {
                // The lose timer is restarted by every BlockInput, so the final check waits at
                // least 1 second after the last block.
                if (checkLoseTimer.IsEnded())
                {
                    if (IsWin())
                    {
                        UnblockInput();
                        yield break;
                    }
                    else if (IsGameEndedByMoveLimit())
                    {
                        Debug.Log("IsGameEndedByMoveLimit");
                        UnblockInput();
                        PreLose(() =>
                        {
                            if (IsGameEndedByMoveLimit())
                            {
                                // The limit is checked again at each stage, because a win or a
                                // booster between these callbacks may already have reopened the
                                // game.
                                MayLose(SpellKind.AddMoves, () =>
                                {
                                    if (IsGameEndedByMoveLimit())
                                    {
                                        Lose(LostCondition.MovesOut);
                                    }
                                    else
                                    {
                                        checkLoseStarted = false;
                                    }
                                }, () =>
                                {
                                    checkLoseStarted = false;
                                });
                            }
                            else
                            {
                                checkLoseStarted = false;
                            }
                        });
                        yield break;
                    }
                    else if (IsGameEndedByTimeLimit())
                    {
                        UnblockInput();
                        Debug.Log("IsGameEndedByTimeLimit");
                        PreLose(() =>
                        {
                            if (IsGameEndedByTimeLimit())
                            {
                                MayLose(SpellKind.AddTime, () =>
                                {
                                    if (IsGameEndedByTimeLimit())
                                    {
                                        Lose(LostCondition.TimeOut);
                                    }
                                    else
                                    {
                                        checkLoseStarted = false;
                                    }
                                },
                                () =>
                                {
                                    checkLoseStarted = false;
                                });
                            }
                            else
                            {
                                checkLoseStarted = false;
                            }
                        });
                        yield break;
                    }
                }

                yield return new WaitForSeconds(1);
            }
        }
        UnblockInput();
        checkLoseStarted = false;

        Debug.Log("CheckLoseCoroutine fiish");
    }

    /// <summary>
    /// Runs PreLoseCoroutine, which calls the action only when the level is not won by then.
    /// </summary>
    private void PreLose(Action onIfNotWin)
    {
        StartCoroutine(PreLoseCoroutine(onIfNotWin));
    }

    /// <summary>
    /// Scans the whole board, not only the visible window.
    /// </summary>
    private bool CanPossiblyFallDown()
    {
        foreach (Cell cell in cells)
        {
            if (cell.candy != null && cell.candy.CanPossiblyFallDown())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Locks the game and offers the given booster. When the booster can be cast now, SpellPopup
    /// offers it; otherwise BuySpellPopup offers to buy it, and on close the booster is cast if
    /// possible. onBuyBooster or onNotBuyBooster reports the result. Both paths release the lock
    /// first.
    /// </summary>
    private void MayLose(SpellKind spell, Action onNotBuyBooster, Action onBuyBooster)
    {
        Lock();
        Action onFinishGamePopup = () =>
        {
            Unlock();
            if (CanCastNow(spell))
            {
                The.gameLogic.CastBooster(spell);
                onBuyBooster();
            }
            else
            {
                onNotBuyBooster();
            }
        };

        Action onBuyBoosterForLives = () =>
        {
            Debug.LogError("onFinishUse Unlock on MayLose");
            Unlock();
            // Checked after the popup: if the limit is still used up, the outcome counts as not
            // buying.
            if (IsGameEnded())
            {
                onNotBuyBooster();
            }
            else
            {
                onBuyBooster();
            }
        };
        if (CanCastNow(spell))
        {
            SpellPopup.ShowPopup(spell, onBuyBoosterForLives, false, false, true, buySpell:true);
        }
        else
        {
            Debug.Log("BuySpellPopup.ShowPopup");
            BuySpellPopup.ShowPopup(spell, false, onFinishGamePopup, false, onLose: true);
        }
    }

    private bool IsGameEnded()
    {
        return IsGameEndedByMoveLimit() || IsGameEndedByTimeLimit();
    }

    /// <summary>
    /// Restarted with a 1-second duration by BlockInput, ResetLoseTimer and UnblockInput while
    /// input stays blocked.
    /// </summary>
    private Timer checkLoseTimer = new Timer();

    private void CheckLoseTimeLimit()
    {
        if (!gameStarted || gameEnded || CheatsAi)
        {
            return;
        }

        if (IsGameEndedByTimeLimit())
        {
            StartCoroutine(CheckLoseCoroutine());
        }
    }

    private bool IsGameEndedByMoveLimit()
    {
        return The.level.IsMoveLimit && moves >= MoveLimit;
    }

    private bool IsGameEndedByTimeLimit()
    {
        return The.level.IsTimeLimit && passedTime >= TimeLimit;
    }

    /// <summary>
    /// Ends the level with a loss: stats for campaign play, failure sound and the lost popup. A
    /// call after the game already ended only shows the popup again, and only when no popup is
    /// open.
    /// </summary>
    public override void Lose(LostCondition lostCondition, Action closeButtonAction = null)
    {
        if (gameEnded)
        {
            Debug.Log("Game already Ended!");
            if (!IngamePopupGeneral.PopupsShown())
            {
                LiveLostPopup.ShowPopup(lostCondition, closeButtonAction);
            }
            return;
        }

        gameEnded = true;
        gameFinished = true;
        GlobalLogic.UpdateTimesFailed(lostCondition);
        if (The.gameKind == GameKind.Campaign)
        {
            LevelStat.CollectLevelStat(The.level.levelParameters.indexTotal, (int)score, 0, lostCondition.ToString(), false, ProgressLogic.IsLevelCompleted(The.level),
                UsedBoostersCount(),
                startingRubies,
                Wealth.Get(WealthType.RUBIES) - startingRubies,
                Wealth.Get(WealthType.RUBIES));
        }

        SoundUtils.PlaySound(SoundFxManager.instance.GameFailed);

        LiveLostPopup.ShowPopup(lostCondition, closeButtonAction);
    }

    #endregion LOSE LOGIC

    #region PROCESSING

    /// <summary>
    /// Counter raised by IncProcessing and lowered by DecProcessing; ScrollLevel holds one for the
    /// whole scroll.
    /// </summary>
    private int processing;

    /// <summary>
    /// A ready water flow overrides the counter and reports no processing.
    /// </summary>
    public bool IsProcessing()
    {
        return processing > 0 && (waterFlow == null || !waterFlow.isReady);
    }

    public void IncProcessing()
    {
        ++processing;
        if (LockLog)
        {
            Debug.Log("IncProcessing " + processing);
        }
    }

    public void DecProcessing()
    {
        --processing;
        if (LockLog)
        {
            Debug.Log("DecProcessing " + processing);
        }
        if (!IsProcessing())
        {
            ScheduleCheckPossibleMoves();
        }
    }

    internal static bool LockLog = false;

    #endregion PROCESSING

    /// <summary>
    /// True when no visible candy is unready, able to fall or locked. Candies outside the window
    /// are ignored.
    /// </summary>
    public bool IsReady()
    {
        foreach (Cell cell in visibleCells)
        {
            CandyObject candyObject = cell.candy;
            if (candyObject != null && (!candyObject.Ready || candyObject.CanFallDown() || candyObject.IsLocked()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans every row of the column, visible or not. Out-of-range columns and a locked game both
    /// give false.
    /// </summary>
    public bool IsReadyColumn(int column)
    {
        if (column < 0 || column >= The.level.numberOfColumns || !IsUnlocked())
        {
            return false;
        }
        for (int i = 0; i < The.level.numberOfRows; ++i)
        {
            if (cells[i, column].candy != null && !cells[i, column].candy.Ready)
            {
                return false;
            }
        }
        return true;
    }

    private void CheckBurn()
    {
        foreach (Cell cell in visibleCells)
        {
            if (cell.candy != null)
            {
                cell.candy.CheckBurn();
            }
        }
    }

    internal static readonly bool HintDebug = false;

    /// <summary>
    /// Runs each frame in three passes. First, ready candies able to fall drop, scanning from the
    /// last row to row 0, and any unready candy marks the board as in progress. Generators refill
    /// only when nothing was in progress. Then candies that can now fall straight drop, and last,
    /// candies that cannot fall straight try to slide diagonally.
    /// </summary>
    private void Fall()
    {
        bool inProgress = false;
        for (int i = The.level.numberOfRows - 1; i >= 0; --i)
            for (int j = 0; j < The.level.numberOfColumns; ++j)
            {
                Cell cell = cells[i, j];
                // Cells for which TeleportEnabled returns false are skipped in the first pass
                // only.
                if (!cell.TeleportEnabled())
                {
                    continue;
                }
                if (cell.candy == null)
                {
                    continue;
                }
                if (!cell.candy.CanFallDown())
                {
                    continue;
                }
                if (!cell.candy.IsUnlockedAndReadyInProgress())
                {
                    inProgress = true;
                }
                else
                {
                    cell.candy.CheckFallDown();
                }
            }
        if (!inProgress)
            for (int i = 0; i < The.level.numberOfColumns; ++i)
                for (int j = 0; j < The.level.numberOfRows; ++j)
                {
                    Cell cell = cells[j, i];
                    if (cell.IsGenerator && cell.candy == null && cell.CanMove())
                    {
                        AddNewCandy(cell);
                        SoundFxManager.instance.PlaySpawn();
                    }
                }
        for (int i = The.level.numberOfRows - 1; i >= 0; --i)
            for (int j = 0; j < The.level.numberOfColumns; ++j)
            {
                Cell cell = cells[i, j];
                if (cell.candy != null && cell.candy.CanFallDown() && cell.candy.IsUnlockedAndReadyInProgress())
                {
                    cell.candy.CheckFallDown();
                }
            }
        for (int i = The.level.numberOfRows - 1; i >= 0; --i)
            for (int j = 0; j < The.level.numberOfColumns; ++j)
            {
                Cell cell = cells[i, j];
                // Diagonal moves come after both straight passes, so a candy slides sideways only
                // when no straight drop is possible.
                if (cell.candy != null && cell.candy.CanFallDiagonal() && !cell.candy.CanFallDown() && cell.candy.IsUnlockedAndReadyInProgress())
                {
                    cell.candy.CheckFallDiagonal();
                }
            }
    }

    /// <summary>
    /// Number of candies generated during play; it drives the item generator intervals.
    /// </summary>
    private int generated;

    /// <summary>
    /// Spawns one candy into a generator cell, starting one cell behind it against gravity so that
    /// it falls in. Every interval-th generated candy comes from the first level item generator
    /// that still has stock, and that generator's count drops by one. After the game ends, only
    /// normal candies appear.
    /// </summary>
    private void AddNewCandy(Cell cell)
    {
        int offsetByColumns;
        int offsetByRows;
        cell.cellConfig.gravity.GetOffset(out offsetByColumns, out offsetByRows);

        if (!gameEnded)
        {
            ++generated;
            foreach (ItemGeneratorConfig itemGenerator in The.level.ItemGenerator)
            {
                // Example: interval 5 and count 2 put the item into generated candies 5 and 10,
                // then normal candies resume; an interval of 0 or less is treated as 1.
                int interval = Mathf.Max(1, itemGenerator.Interval);
                if (itemGenerator.Count > 0 && generated % interval == 0)
                {
                    cell.FillCandy(-offsetByColumns, -offsetByRows, itemGenerator.ItemKind, itemGenerator.ColorKind);
                    --itemGenerator.Count;
                    return;
                }
            }
        }
        cell.AddNormalCandy(position: Cell.GetTargetPosition(cell.column - offsetByColumns, cell.row - offsetByRows));
    }

    /// <summary>
    /// Instantiates a prefab under CandiesHolder at a local position, keeping the prefab's scale. A
    /// null prefab or a failed instantiate logs an error and returns null.
    /// </summary>
    public GameObject AddChild(GameObject prefab, Vector3 localPosition)
    {
        if (prefab == null)
        {
            Debug.LogError("Adding child failed! Prefab is null!");
            return null;
        }

        GameObject go = Instantiate(prefab) as GameObject;
        if (go == null)
        {
            Debug.LogError("Adding child failed! Instantiate of " + prefab.name + " is null!");
            return null;
        }

        go.transform.parent = CandiesHolder;
        go.transform.localPosition = localPosition;
        go.transform.localScale = prefab.transform.localScale;
        return go;
    }

    private bool hintShow;
    internal pfloat hintTimer;

    /// <summary>
    /// Returns a random allowed colour. The list holds values 1 to numberOfColours, minus those in
    /// GamePrefabs.instance.excludedColors, and is built once until SetNumberOfColours clears it.
    /// Example: 5 colours with one excluded leaves 4 values to pick from. When every value is
    /// excluded, Green0 is returned.
    /// </summary>
    public ColorKind GetRandomColor()
    {
        if (allowedColors == null)
        {
            allowedColors = Enumerable.Range(1, The.level.numberOfColours).ToList();
            ColorKind[] excludedColors = GamePrefabs.instance.excludedColors;
            if (excludedColors != null && excludedColors.Length > 0)
            {
                for (int i = allowedColors.Count - 1; i >= 0; --i)
                {
                    var c = (ColorKind)allowedColors[i];
                    int exclIndex = Array.IndexOf(excludedColors, c);
                    if (exclIndex != -1)
                    {
                        allowedColors.RemoveAt(i);
                    }
                }
            }
        }

        if (allowedColors.Count == 0)
        {
            return ColorKind.Green0;
        }

        int answer = RandomRange(0, allowedColors.Count);

        return (ColorKind)allowedColors[answer];
    }

    private int totalChangelingWeight;
    /// <summary>
    /// Picks a changeling result by weight. Example: weights 2 and 3 give a total of 5; a roll of 3
    /// minus 2 is 1, still not below 0, and 1 minus 3 goes negative, so the second entry is chosen.
    /// With no weights, a normal candy of a random colour in 1 to numberOfColours is returned.
    /// </summary>
    public CandyWeight GenerateNewChangelingObject()
    {
        if (totalChangelingWeight > 0)
        {
            int r = RandomRange(0, totalChangelingWeight);
            foreach (CandyWeight w in The.level.ChangelingWeights)
            {
                r -= w.weight;
                if (r < 0)
                {
                    return w;
                }
            }
        }
        return new CandyWeight() { candy = ItemKind.Normal, color = (ColorKind)RandomRange(1, The.level.numberOfColours + 1) };
    }

    /// <summary>
    /// The upper bound is exclusive, so only colour values 1 and 2 come out.
    /// </summary>
    public ColorKind GetRandomHarvestColor()
    {
        return (ColorKind)RandomRange(1, 3);
    }

    /// <summary>
    /// Records the visible orthogonal neighbours of a destroyed candy; KillNeighbours notifies them
    /// after the move.
    /// </summary>
    public void OnNeighbourKilled(int column, int row, int comboId)
    {
        foreach (XY xy in Neighbours4)
        {
            Cell cell = GetCell(column + xy.x, row + xy.y);
            if (cell != null && cell.IsVisible())
            {
                killedNeighbours.Add(cell);
            }
        }
    }

    /// <summary>
    /// Adds points without the combo multiplier and shows them as floating text. Streak points
    /// build up, and when no streak action is pending, the last score action whose threshold the
    /// total has passed is picked, to run at the next AfterMove. Passed thresholds are skipped, and
    /// each action is taken at most once per streak.
    /// </summary>
    public void AddScoreNoMult(int scores, GameObject context, ColorKind colorKind, bool useInStreak = true)
    {
        if (useInStreak)
        {
            streakScireAccumulator += scores;
            if (scheduledstreakScireAction == null)
            {
                Action a = null;
                // Example: thresholds of 100, 300 and 600 with 350 accumulated advance past the
                // first two and schedule the action of the 300 entry.
                while (nextScoreAction < ScoresSetup.ScoreActions.Count && ScoresSetup.ScoreActions[nextScoreAction].NeededScores < streakScireAccumulator)
                {
                    a = ScoresSetup.ScoreActions[nextScoreAction].action;
                    ++nextScoreAction;
                }
                scheduledstreakScireAction = a;
            }
        }
        score += scores;
        GameGui.instance.Sync();
        GuiBase.SpawnColoredText(context.transform.position, scores, (int)colorKind);
    }

    private int lastScoreMultIncreaseFrame;

    /// <summary>
    /// Scores with the current multiplier, then raises it. Several scores in one frame first undo
    /// the previous raise, so the multiplier climbs by only one per frame. Example: from ScoreMult
    /// 1, two scores in one frame both use 1 and leave it at 2. The cap of 7 applies to ScoreMult
    /// only.
    /// </summary>
    public void AddScore(int scores, GameObject context, ColorKind colorKind)
    {
        if (lastScoreMultIncreaseFrame == Time.frameCount)
        {
            --ScoreMult;
            --ComboCount;
            SyncCombo();
        }
        else
        {
            SoundFxManager.instance.PlayLineBurn(ComboCount);
        }
        AddScoreNoMult(scores * ScoreMult, context, colorKind);
        lastScoreMultIncreaseFrame = Time.frameCount;
        ++ScoreMult;
        ++ComboCount;
        ScheduleResetScoreMove();
        SyncCombo();
        ScoreMult = Mathf.Min(ScoreMult, MaxCombo);
    }

    /// <summary>
    /// Updates goals when a candy is destroyed. A matching DestroyTargetItems entry counts down,
    /// while a matching ShowTargetItems entry counts up again because the shown item has left the
    /// board. It also clears a hint that used this candy, checks target reachability and tallies
    /// the colour.
    /// </summary>
    public void OnDestroyCandy(CandyObject candy)
    {
        if (hint.Contains(candy))
        {
            CancelHint();
            ResetHintTimer();
        }

        foreach (WinTargetInternal winTargetInternal in winTargets)
            if (winTargetInternal.winCondition == WinCondition.DestroyTargetItems || winTargetInternal.winCondition == WinCondition.ShowTargetItems)
            {
                foreach (ItemCount itemCount in winTargetInternal.targetCandies)
                {
                    if (candy.Fit(itemCount))
                    {
                        if (winTargetInternal.winCondition == WinCondition.DestroyTargetItems)
                        {
                            itemCount.Decrease();
                        }
                        else
                        {
                            ++itemCount.Count;
                        }
                        UpdateGoal();
                    }
                }
            }

        CheckTargetCandies();

        ColorCandy gcandy = candy as ColorCandy;
        if (gcandy != null)
        {
            ColorKind color = gcandy.GetColor();
            if (collectedColorStats.ContainsKey(color))
            {
                ++collectedColorStats[color];
            }
            else
            {
                collectedColorStats[color] = 1;
            }
        }
    }

    /// <summary>
    /// A ShowTargetItems goal counts down each time a matching candy appears on the board.
    /// </summary>
    public void OnCreateCandy(CandyObject candy)
    {
        foreach (WinTargetInternal winTargetInternal in winTargets)
            if (winTargetInternal.winCondition == WinCondition.ShowTargetItems)
        {
            foreach (ItemCount itemCount in winTargetInternal.targetCandies)
            {
                if (candy.Fit(itemCount))
                {
                    itemCount.Decrease();
                    Debug.Log("Left " + itemCount);
                    UpdateGoal();
                }
            }
        }
    }

    private void UpdateGoal()
    {
        GameGui.instance.Sync();
    }

    /// <summary>
    /// A collected item counts down only the CollectTargetItems goals it fits.
    /// </summary>
    public void OnHarvestCollected(CandyObject candy)
    {
        foreach (WinTargetInternal winTargetInternal in winTargets)
            if (winTargetInternal.winCondition == WinCondition.CollectTargetItems)
        {
            foreach (ItemCount itemCount in winTargetInternal.targetCandies)
            {
                if (candy.Fit(itemCount))
                {
                    itemCount.Decrease();
                    Debug.Log("Left " + itemCount);
                    UpdateGoal();
                    SoundUtils.PlaySound(SoundFxManager.instance.HarvestCollected);
                }
            }
        }
    }

    /// <summary>
    /// Index of the next score action in ScoresSetup.ScoreActions for the current streak;
    /// ResetScoreMult sets it back to 0.
    /// </summary>
    private int nextScoreAction;
    private int streakScireAccumulator;
    private Action scheduledstreakScireAction;

    /// <summary>
    /// Halves the clock speed for the rest of the level; the booster is consumed at once.
    /// </summary>
    public void BoosterTimeFreeze()
    {
        timerScale = .5f;
        OnBoosterUsed(SpellKind.TimeFreeze);
    }

    public void BoosterShuffle()
    {
        Shuffle(true);
    }

    /// <summary>
    /// Raises the time limit; AddTime alone does not consume a booster, unlike BoosterAddTime.
    /// </summary>
    public void AddTime(int seconds)
    {
        TimeLimit += seconds;
        Debug.Log("Now time: " + TimeLimit);
        GameGui.instance.Sync();
    }

    public void BoosterAddTime(int seconds)
    {
        AddTime(seconds);
        OnBoosterUsed(SpellKind.AddTime);
    }

    /// <summary>
    /// Raises the move limit; AddMoves alone does not consume a booster, unlike BoosterAddMoves.
    /// </summary>
    public void AddMoves(int movesToAdd)
    {
        MoveLimit += movesToAdd;
        Debug.Log("Now moves: " + MoveLimit);
        GameGui.instance.Sync();
    }

    public void BoosterAddMoves(int movesToAdd)
    {
        AddMoves(movesToAdd);
        OnBoosterUsed(SpellKind.AddMoves);
    }

    /// <summary>
    /// The Lock taken here is released inside the coroutine after popups close.
    /// </summary>
    public void BoosterMegaCandy()
    {
        Lock();
        StartCoroutine(BoosterMegaCandyCoroutine());
    }

    public void BoosterJoker(int count)
    {
        Lock();
        StartCoroutine(BoosterJokerCoroutine(count));
    }

    /// <summary>
    /// Arms the killer: the next CustomTouch on an available cell fires it and consumes the
    /// booster.
    /// </summary>
    public void BoosterKillerCandy()
    {
        killerActivated = true;
        NGUITools.SetActive(GameGui.instance.KillerHelper, true);
        BoosterPanel.SetBoosterActiveState(SpellKind.Killer, true);
    }

    public void BoosterBestHint()
    {
        CheckPossibleMoves(true);
        OnBoosterUsed(SpellKind.BestHint);
    }

    /// <summary>
    /// Waits for open popups to close plus 0.1 s, then replaces a random visible normal candy with
    /// a mega candy. With no normal candy, only an error is logged and the booster is not consumed.
    /// </summary>
    private IEnumerator BoosterMegaCandyCoroutine()
    {
        while (IngamePopupGeneral.PopupsShown())
        {
            yield return null;
        }
        yield return new WaitForSeconds(.1f);
        Unlock();

        List<BaseColorCandy> possibleCandies = new List<BaseColorCandy>();
        foreach (Cell cell in The.gameLogic.visibleCells)
        {
            NormalCandy candy = cell.candy as NormalCandy;
            if (candy != null)
            {
                possibleCandies.Add(candy);
            }
        }
        if (possibleCandies.Count > 0)
        {
            BaseColorCandy c = possibleCandies[RandomRange(0, possibleCandies.Count)];
            Debug.Log(c);
            Cell cell = c.Cell;
            c.Kill(true);
            cell.AddMegaCandy();

            OnBoosterUsed(SpellKind.Mega);
        }
        else
        {
            Debug.LogError("No space for Mega candy");
        }
    }

    /// <summary>
    /// Waits for popups and 0.5 s, then turns up to count random visible normal candies into
    /// jokers, 0.1 s apart. Each new joker is locked until all are placed, so none activates early,
    /// and the lock and input block are then released together.
    /// </summary>
    private IEnumerator BoosterJokerCoroutine(int count)
    {
        while (IngamePopupGeneral.PopupsShown())
        {
            yield return null;
        }
        yield return new WaitForSeconds(.5f);
        BlockInput();

        List<CandyObject> newCandies = new List<CandyObject>();
        for (int i = 0; i < count; ++i)
        {
            List<BaseColorCandy> possibleCandies = new List<BaseColorCandy>();
            foreach (Cell cell in The.gameLogic.visibleCells)
            {
                NormalCandy candy = cell.candy as NormalCandy;
                if (candy != null)
                {
                    possibleCandies.Add(candy);
                }
            }
            if (possibleCandies.Count > 0)
            {
                BaseColorCandy c = possibleCandies[RandomRange(0, possibleCandies.Count)];
                Cell cell = c.Cell;
                c.KillSilent(true);
                cell.AddJokerCandy();
                cell.candy.Lock();
                newCandies.Add(cell.candy);
            }
            else
            {
                Debug.LogError("No space for Santa candy");
            }
            yield return new WaitForSeconds(.1f);
        }

        foreach (CandyObject candy in newCandies)
        {
            candy.Unlock();
        }

        Unlock();
        CheckBurn();
        UnblockInput();

        OnBoosterUsed(SpellKind.Joker);
    }

    /// <summary>
    /// Returns true when the touch was consumed by an armed killer booster, so normal touch
    /// handling can be skipped.
    /// </summary>
    public bool CustomTouch(Cell cell)
    {
        if (killerActivated && cell.IsAvailable())
        {
            killerActivated = false;
            cell.ActivateKiller();
            UpdateGoal();
            OnBoosterUsed(SpellKind.Killer);
            return true;
        }

        return false;
    }

    /// <summary>
    /// General lock counter. The game counts as unlocked only at exactly 0, so every Lock needs a
    /// matching Unlock.
    /// </summary>
    private int locked;

    public void Lock()
    {
        locked++;
    }

    public void Unlock()
    {
        locked--;
    }

    public bool IsUnlocked()
    {
        return locked == 0;
    }

    private int inputIsBlocked;

    /// <summary>
    /// Each block also restarts the 1-second lose timer that CheckLoseCoroutine waits on.
    /// </summary>
    public void BlockInput()
    {
        inputIsBlocked++;
        ResetLoseTimer();
    }

    public void ResetLoseTimer()
    {
        checkLoseTimer = new Timer(1);
    }

    /// <summary>
    /// The lose timer restarts only while other blocks remain.
    /// </summary>
    public void UnblockInput()
    {
        inputIsBlocked--;
        if (inputIsBlocked > 0)
        {
            ResetLoseTimer();
        }
    }

    /// <summary>
    /// Moving candies also count as locked input, even with no explicit block.
    /// </summary>
    public bool IsInputLocked()
    {
        return inputIsBlocked > 0 || !IsReady();
    }

    private int lockedFall;

    public void LockFall()
    {
        lockedFall++;
    }

    public void UnlockFall()
    {
        lockedFall--;
    }

    private bool IsFallLocked()
    {
        return lockedFall > 0;
    }

    /// <summary>
    /// Counts jelly cells on the board and logs an error when the count differs from
    /// TotalNoOfJellies.
    /// </summary>
    public void CheckJelly()
    {
        int n = 0;
        foreach (Cell cell in cells)
        {
            if (cell.content is AbstractJelly)
            {
                n++;
            }
        }
        if (n != TotalNoOfJellies)
        {
            Debug.LogError(n + " " + TotalNoOfJellies);
        }
    }

    private bool killerActivated;

    /// <summary>
    /// Sprite name for a cell background kind; unknown kinds log an error and give an empty name.
    /// </summary>
    public static string GetSpriteCell(CellKind startItem, ColorKind startColor = ColorKind.Random)
    {
        switch (startItem)
        {
            case CellKind.Normal:
                return "Block";

            case CellKind.Jelly1:
            case CellKind.Jelly2:
            case CellKind.MovingJelly:
            case CellKind.Jelly3:
            case CellKind.Jelly4:
                return startItem.ToString();

            default:
                Debug.LogError("Unknown start item:" + startItem);
                return string.Empty;
        }
    }

    /// <summary>
    /// Sprite name for an item kind, usually the kind name with the colour name appended. Some
    /// kinds map to a shared sprite: defused bombs use the bomb sprite, LineCandy uses the
    /// horizontal line sprite, and jelly uses the Jelly3 cell sprite.
    /// </summary>
    public static string GetSprite(ItemKind startItem, ColorKind startColor = ColorKind.Random)
    {
        switch (startItem)
        {
            case ItemKind.BonusTurn:
                return "BonusMove" + startColor.ToString();
            case ItemKind.BonusTime:
            case ItemKind.BonusBooster:
                return startItem.ToString() + startColor.ToString();
            case ItemKind.Bomb:
            case ItemKind.BombDefused:
                return ItemKind.Bomb.ToString() + startColor.ToString();
            case ItemKind.NormalWithChangeling:
                return ItemKind.AnyChangeling.ToString();
            case ItemKind.AnyChangeling:
                return startItem.ToString();
            case ItemKind.None:
                return string.Empty;
            case ItemKind.Normal:
                return startItem.ToString() + startColor.ToString();
            case ItemKind.Mega:
                return startItem.ToString();
            case ItemKind.Dummy:
            case ItemKind.Creme1:
            case ItemKind.Creme2:
            case ItemKind.Creme3:
            case ItemKind.Creme4:
            case ItemKind.ChocolateGenerator:
                return startItem.ToString();
            case ItemKind.Fantik:
                return startItem.ToString() + startColor.ToString();
            case ItemKind.Joker:
                return startItem.ToString();
            case ItemKind.Harvest:
                return startItem.ToString() + startColor.ToString();
            case ItemKind.LineCandy:
                return ItemKind.LineHorizontal.ToString() + startColor.ToString();
            case ItemKind.LineHorizontal:
                return startItem.ToString() + startColor.ToString();
            case ItemKind.LineVertical:
                return startItem.ToString() + startColor.ToString();
            case ItemKind.Cake:
                return "CakeCandy";
            case ItemKind.Score:
                return "Score";
            case ItemKind.Jelly:
                return CellKind.Jelly3.ToString();
            case ItemKind.Chocolate:
                return "Chocolate";
            case ItemKind.MovingJelly:
                return CellKind.MovingJelly.ToString();
            default:
                Debug.LogError("Unknown start item:" + startItem);
                return string.Empty;
        }
    }

    private bool castingBooster;

    /// <summary>
    /// Casts an owned booster; a count of 0 does nothing. castingBooster stays true until
    /// OnBoosterUsed consumes the booster. For immediate boosters that happens inside the switch,
    /// while Mega, Joker, Killer and Shuffle finish later, so only those leave the flag set for the
    /// tutorial check below.
    /// </summary>
    public override void CastBooster(SpellKind spellKind)
    {
        if (GlobalLogic.GetBoosterCount(spellKind) == 0)
            return;

        castingBooster = true;
        
        switch (spellKind)
        {
            case SpellKind.TimeFreeze:
                BoosterTimeFreeze();
                break;
            case SpellKind.AddMoves:
                BoosterAddMoves(10);
                break;
            case SpellKind.AddTime:
                BoosterAddTime(30);
                break;
            case SpellKind.Shuffle:
                BoosterShuffle();
                break;
            case SpellKind.Joker:
                BoosterJoker(5);
                break;
            case SpellKind.Mega:
                BoosterMegaCandy();
                break;
            case SpellKind.Killer:
                BoosterKillerCandy();
                break;
            case SpellKind.BestHint:
                BoosterBestHint();
                break;
            default:
                Debug.LogError("Unknown booster " + spellKind);
                break;
        }

        CheckBoosterTutorialAfterCast(spellKind);
    }

    /// <summary>
    /// While a booster tutorial runs and the booster is still pending, buttons are disabled and the
    /// finger points to where the booster should be used.
    /// </summary>
    private void CheckBoosterTutorialAfterCast(SpellKind spellKind)
    {
        BoosterPanel.ClearHighlightForAllButtons();
        if (IsBoosterTutorialActive() && castingBooster)
        {
            BoosterPanel.DisableAllButtons();
            tutorial.ShowFingerForBooster(spellKind);
        }
    }

    /// <summary>
    /// Finishes any booster: consumes one from the stored count, clears the casting flag and killer
    /// helper, advances the tutorial and refreshes goals and hints.
    /// </summary>
    protected override void OnBoosterUsed(SpellKind spellKind)
    {
        base.OnBoosterUsed(spellKind);
        castingBooster = false;
        GlobalLogic.ConsumeBoosterCount(spellKind, 1, true);
        NGUITools.SetActive(GameGui.instance.KillerHelper, false);
        BoosterPanel.SetBoosterActiveState(spellKind, false);
        tutorial.CheckNextOnBoosterCast(spellKind);
        UpdateGoal();
        CheckPossibleMoves();
    }

    public Vector3 GetGlobalPositionFromLocal(Vector3 position)
    {
        return CandiesHolder.TransformPoint(position);
    }

    /// <summary>
    /// Popups may pause only during active play and not while a lose check is running.
    /// </summary>
    public override bool CanPopupsPauseGame()
    {
        return gameStarted && !gameEnded && !checkLoseStarted;
    }

    public override void PauseThis()
    {
        GameGui.Pause();
    }

    public override void UnpauseThis()
    {
        GameGui.Unpause();
    }

    /// <summary>
    /// Delivers one neighbour hit to each cell recorded by OnNeighbourKilled, all under one new
    /// combo id, skipping cells in burned. It then clears the pending sets, so each cell is hit at
    /// most once per call even if several neighbours died.
    /// </summary>
    public void KillNeighbours()
    {
        int comboId = GenerateComboId();

        List<Cell> neighbours = new List<Cell>(killedNeighbours);
        foreach (Cell cell in neighbours)
        {
            if (!burned.Contains(cell))
            {
                cell.OnNeighbourKilled(comboId);
            }
        }
        killedNeighbours.Clear();
        burned.Clear();
        scheduledActivations.Clear();
    }

    /// <summary>
    /// Details of the last unreachable target, kept for the error message and the loss.
    /// </summary>
    private int lostHarvestNeeded;
    private int lostHarvestLeft;
    private ItemKind lostHarvestKind;
    private ColorKind lostHarvestColor;

    /// <summary>
    /// Loses with NoPossibleHarvest once a collect or destroy target can no longer be reached. For
    /// each open target entry, the remaining stock of matching item generators is added to the
    /// matching candies on the whole board; fewer than needed means a loss. Mega and chocolate
    /// entries are never checked, and colour-based kinds are skipped when their colour is within
    /// the level's colour count or a normal generator produces it.
    /// </summary>
    private void CheckTargetCandies()
    {
        foreach (WinTargetInternal winTargetInternal in winTargets)
            if (winTargetInternal.winCondition == WinCondition.CollectTargetItems || winTargetInternal.winCondition == WinCondition.DestroyTargetItems)
        {
            foreach (ItemCount itemCount in targetCandies)
            {
                bool skip = itemCount.ItemKind == ItemKind.Mega || itemCount.ItemKind == ItemKind.Chocolate;
                if (skip)
                {
                    continue;
                }
                if (itemCount.Count > 0)
                {
                    bool check = itemCount.ItemKind == ItemKind.Normal || itemCount.ItemKind == ItemKind.LineHorizontal || itemCount.ItemKind == ItemKind.LineCandy || itemCount.ItemKind == ItemKind.Fantik || itemCount.ItemKind == ItemKind.LineVertical;
                    if (check)
                    {
                        // A colour value within the active colour count can always be generated
                        // again, so such an entry is never judged unreachable.
                        if (The.level.numberOfColours >= (int)itemCount.Color)
                        {
                            continue;
                        }

                        bool found = false;
                        foreach (ItemGeneratorConfig generatorConfig in The.level.ItemGenerator)
                        {
                            if (generatorConfig.ItemKind == ItemKind.Normal && generatorConfig.ColorKind == itemCount.Color)
                            {
                                found = true;
                            }
                        }
                        if (found)
                        {
                            continue;
                        }
                    }
                    int itemsLeft = 0;
                    foreach (ItemGeneratorConfig generatorConfig in The.level.ItemGenerator)
                    {
                        if (Fit(generatorConfig, itemCount))
                        {
                            itemsLeft += generatorConfig.Count;
                        }
                    }
                    foreach (Cell cell in cells)
                    {
                        if (cell.candy != null && cell.candy.CanFit(itemCount))
                        {
                            ++itemsLeft;
                        }
                    }
                    // Example: 6 still needed, 2 left in generators and 3 on the board gives 5 <
                    // 6, so the level is lost and the popup's close action replays it.
                    if (itemsLeft < itemCount.Count)
                    {
                        lostHarvestNeeded = itemCount.Count;
                        lostHarvestLeft = itemsLeft;
                        lostHarvestKind = itemCount.ItemKind;
                        lostHarvestColor = itemCount.Color;
                        Debug.LogError("It is not possible reach target " + lostHarvestNeeded + "x" + lostHarvestKind + "/" + lostHarvestColor + ". Left only " + lostHarvestLeft);
                        Lose(LostCondition.NoPossibleHarvest, The.scenesLogic.Replay);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A generator counts toward a target when the colours match or the target takes any colour,
    /// and the kinds match; a bomb generator also counts toward a defused-bomb target.
    /// </summary>
    private bool Fit(ItemGeneratorConfig g, ItemCount target)
    {
        if (target.Color != g.ColorKind && target.Color != ColorKind.Random)
        {
            return false;
        }
        if (g.ItemKind == target.ItemKind)
        {
            return true;
        }
        if (g.ItemKind == ItemKind.Bomb && target.ItemKind == ItemKind.BombDefused)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chocolate spreads after a move in which no chocolate was destroyed, unless the level spreads
    /// chocolate on a timer instead.
    /// </summary>
    public void CheckChocolate()
    {
        if (!anyChocolateKilled && !The.level.IsChocolateTimer)
        {
            Chocolate.EatNeighnour();
        }
        anyChocolateKilled = false;
    }

    public bool IsChangeling(CandyObject candyObject)
    {
        return changelingCandies.Contains(candyObject);
    }

    /// <summary>
    /// Called when water reaches board cell (x, y). The first time it reaches a cell with an unused
    /// checkpoint id, the move limit is set so that exactly setMoves moves remain; for example, at
    /// 12 moves with setMoves 5 the limit becomes 17. The candy there reacts, and reaching an
    /// output gate triggers a win check.
    /// </summary>
    public void OnWaterFlood(int x, int y)
    {
        Cell cell = GetCell(x, y);
        if (cell != null)
        {
            int cid = cell.checkpoint;
            // Id 0 means no checkpoint, and ids outside the section's checkpoint list are ignored.
            if (cid > 0 && The.section.checkpoints.Count > cid &&
                !checkpointUsed[cid])
            {
                checkpointUsed[cid] = true;
                int addMoves = The.section.checkpoints[cid].setMoves;
                if (addMoves > 0)
                {
                    MoveLimit = moves + addMoves;
                    GameGui.instance.Sync();
                }
                SoundUtils.PlaySound(SoundFxManager.instance.checkpoint);
            }

            if (cell.candy != null)
            {
                cell.candy.OnWaterFlood();
            }
            if (GetReachedGateByWater(false) != null)
            {
                CheckWin();
            }
        }
    }

    /// <summary>
    /// Inclusive range of board rows in the window. minVisibleRow only grows in CalculateBounds, so
    /// the window never scrolls back up.
    /// </summary>
    internal int minVisibleRow;
    internal int maxVisibleRow;
    private int followRow;
    private int followColumn;

    /// <summary>
    /// Rows to shift the view during the water demo, both at the start and while the water is below
    /// the follow row.
    /// </summary>
    public int initialScrollShift;

    private Vector3 originalCandiesHolderPosition;

    private bool[] checkpointUsed;

    [Header("Milk Monsters")]
    public int waterAddXbefore = 1;
    public int waterAddYbefore = 1;
    public int waterAddXafter = 1;
    public int waterAddYafter = 1;

    /// <summary>
    /// Returns the first gate of the requested kind whose cell is flooded. The gate position is
    /// shifted by a fixed margin of 1 column and 1 row.
    /// </summary>
    public Gate GetReachedGateByWater(bool input)
    {
        foreach (Gate gate in The.section.gate)
        {
            int x, y;
            gate.GetShiftedCoords(The.section.numberOfColumns, The.section.numberOfRows, 1, 1, out x, out y);
            if ((input && IsInputGate(gate)) || (!input && IsOutputGate(gate)))
            {
                if (waterFlow.IsFlooded(x, y))
                {
                    Debug.Log("gate");
                    Debug.Log(gate);
                    Debug.Log(x);
                    Debug.Log(y);
                    Debug.Log(The.section.numberOfColumns);
                    Debug.Log(The.section.numberOfRows);
                    return gate;
                }
            }
        }
        return null;
    }

    internal int addShiftRows;
    internal int addShiftColumns;

    /// <summary>
    /// Holder speed in local units per second while scrolling.
    /// </summary>
    public float LevelShiftSpeed = 40;

    private ScrollState scrollState;

    /// <summary>
    /// Moves the holder toward the follow position a step per frame. On the first frame that needs
    /// a move it takes the lock, timer, fall, input and processing counters, and releases them all
    /// after arriving. It then rebuilds border generators for the new window and advances the
    /// scroll state: overview to water demo, water demo to normal play.
    /// </summary>
    private IEnumerator ScrollLevel()
    {
        if (scrollState == ScrollState.None)
        {
            yield break;
        }
        bool scrolledAnything = false;
        while (true)
        {
            CalculateBounds();
            Vector2 need;
            Vector2 current;
            GetScrollStatus(out need, out current);
            if (Vector2.Distance(need, current) > 0.0001f)
            {
                if (!scrolledAnything)
                {
                    LockTimer();
                    Lock();
                    LockFall();
                    BlockInput();
                    IncProcessing();
                    scrolledAnything = true;
                }
                // The vertical target is scaled by Cell.height; the horizontal one is not. Each
                // frame moves at most deltaTime times LevelShiftSpeed, so at 40 units per second
                // and 0.02 s per frame the step is 0.8.
                CandiesHolder.transform.localPosition = Vector3.MoveTowards(CandiesHolder.transform.localPosition, 
                    originalCandiesHolderPosition + new Vector3(need.x, need.y * Cell.height, 0), Time.deltaTime * LevelShiftSpeed);
                yield return null;
            }
            else
            {
                break;
            }
        }
        if (scrolledAnything)
        {
            if (!The.level.disableDynamicBorderGenerators)
            {
                SetupCellGenerators();
            }
            Unlock();
            UnlockTimer();
            UnlockFall();
            UnblockInput();
            DecProcessing();

            switch (scrollState)
            {
                case ScrollState.InitialOverview:
                    if (IsWaterMechanics)
                    {
                        scrollState = ScrollState.WaterDemo;
                    }
                    else
                    {
                        scrollState = ScrollState.WaterDemo;
                    }
                    break;
                case ScrollState.WaterDemo:
                    scrollState = ScrollState.Default;
                    break;
            }
        }
    }

    /// <summary>
    /// Recomputes the window from the followed items and the water level. The top row can only move
    /// down and is clamped so the window stays inside the board. The follow row is the middle of
    /// the window. It also ends the water demo once water reaches the input gate and toggles the
    /// border markers.
    /// </summary>
    private void CalculateBounds()
    {
        int prevMinVisibleRow = minVisibleRow;
        minVisibleRow = Mathf.Max(minVisibleRow, GetTopVisibleRow());
        maxVisibleRow = Mathf.Min(The.level.numberOfRows - 1, minVisibleRow + MaxVerticalVisibleRows - 1);

        // Example: rows 3 to 11 give a follow row of (3 + 11) / 2 = 7.
        followRow = (minVisibleRow + maxVisibleRow) / 2;

        if (scrollState == ScrollState.WaterDemo && GetReachedGateByWater(true) != null)
        {
            scrollState = ScrollState.Default;
        }

        if (waterFlow != null)
        {
            int maxY = waterFlow.maxYfilled;
            // During the demo, a follow row below the water's lowest filled row is pulled back by
            // initialScrollShift, but not past maxYfilled.
            if (scrollState == ScrollState.WaterDemo && followRow > maxY)
            {
                followRow -= initialScrollShift;
                followRow = Mathf.Max(followRow, maxY); 
            }
        }

        if (BottomBorder != null)
        {
            BottomBorder.gameObject.SetActive(maxVisibleRow + 1 < The.level.numberOfRows);
        }

        if (TopBorder != null)
        {
            TopBorder.gameObject.SetActive(minVisibleRow > 0);
        }

        if (minVisibleRow != prevMinVisibleRow)
        {
            ScheduleCheckPossibleMoves();
        }
    }

    private List<ItemKind> follows;

    /// <summary>
    /// Top row for the window: the smallest row suggested by any followed kind, clamped between 0
    /// and the last possible top row. When nothing followed is found, int.MaxValue is clamped, so
    /// the window goes as low as it can.
    /// </summary>
    private int GetTopVisibleRow()
    {
        int topMost = int.MaxValue;
        foreach (ItemKind follow in follows)
        {
            int fr = GetTopVisibleRowForFollow(follow);
            topMost = Math.Min(topMost, fr);
        }
        int max = GetMaxPossibleTopRow();
        return Mathf.Clamp(topMost, 0, max);
    }

    /// <summary>
    /// Suggests a window top row for one followed kind, searching from the current top row
    /// downward. A match at row j returns j - 9 + 3 = j - 6, so the item shows in the lower part of
    /// the window; for example, jelly at row 10 gives a top row of 4, showing rows 4 to 12. Water
    /// returns its lowest filled row minus 4, and NonEmpty returns the row of the first movable
    /// candy itself.
    /// </summary>
    private int GetTopVisibleRowForFollow(ItemKind follow)
    {
        if (follow == ItemKind.Water_OnlyFollow)
        {
            return waterFlow.maxYfilled - 4;
        }
        for (int j = minVisibleRow; j < The.level.numberOfRows; ++j)
        {
            for (int i = 0; i < The.level.numberOfColumns; ++i)
            {
                Cell cell = GetCell(i, j);
                if (follow == ItemKind.NonEmpty_OnlyFollow && cell.candy != null && cell.candy.CanMove())
                {
                    return j;
                }
                if (cell.candy != null && cell.candy.GetKind() == follow)
                {
                    return j - MaxVerticalVisibleRows + 3;
                }
                if (follow == ItemKind.MovingJelly && cell.movingJelly != null)
                {
                    return j - MaxVerticalVisibleRows + 3;
                }
                if (follow == ItemKind.AnyChangeling && IsChangeling(cell.candy))
                {
                    return j - MaxVerticalVisibleRows + 3;
                }
                if (follow == ItemKind.Jelly && cell.content != null)
                {
                    if (cell.content.GetCellKind() == CellKind.Jelly1 || cell.content.GetCellKind() == CellKind.Jelly2 
                        || cell.content.GetCellKind() == CellKind.Jelly3 || cell.content.GetCellKind() == CellKind.Jelly4)
                    {
                        return j - MaxVerticalVisibleRows + 3;
                    }
                }
                if (follow == ItemKind.Special_OnlyFollow)
                {
                    if (cell.candy != null && (IsSpecialKind(cell.candy.GetKind()) || cell.movingJelly != null) 
                        || cell.content != null)
                    {
                        return j - MaxVerticalVisibleRows + 3;
                    }
                }
            }
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Last row the window can start on; for example, 12 rows give 3. A board shorter than the
    /// window gives a negative value.
    /// </summary>
    private static int GetMaxPossibleTopRow()
    {
        return The.level.numberOfRows - MaxVerticalVisibleRows;
    }

    private bool IsSpecialKind(ItemKind kind)
    {
        return kind == ItemKind.Creme1 || kind == ItemKind.Creme2
            || kind == ItemKind.Creme3 || kind == ItemKind.Creme4
            || kind == ItemKind.Harvest || kind == ItemKind.Bomb
            || kind == ItemKind.Chocolate;
    }

    /// <summary>
    /// Enumerates the cells of rows minVisibleRow to maxVisibleRow, row by row, left to right. It
    /// is lazy, so the window bounds are read when enumeration starts.
    /// </summary>
    public IEnumerable<Cell> visibleCells
    {
        get
        {
            for (int j = minVisibleRow; j <= maxVisibleRow ; ++j)
            {
                for (int i = 0; i < The.level.numberOfColumns ; ++i)
                {
                    yield return cells[j, i];
                }
            }
        }
    }

    internal bool fixedRandomSeed;
    private System.Random fixedRandom;

    /// <summary>
    /// Random integer in [min, max). With a fixed seed it uses the seeded generator: Next() % (max
    /// - min) + min, so min 2 and max 5 give 2 to 4. Equal bounds return that value instead of
    /// dividing by zero.
    /// </summary>
    public int RandomRange(int min, int max)
    {
        if (fixedRandomSeed)
        {
            if (min == max)
            {
                return max;
            }
            return fixedRandom.Next() % (max - min) + min;
        }
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Makes RandomRange repeatable from the given seed; GetRandomMove and the win bonus victim
    /// choice still use UnityEngine.Random.
    /// </summary>
    public void SetFixedRandom(int randomSeed)
    {
        fixedRandomSeed = true;
        fixedRandom = new System.Random(randomSeed);
    }
}
