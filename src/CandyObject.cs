// A candy or other item standing in a cell; the base of every candy kind.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CandyObject : MonoBehaviour
{
    /// <summary>
    /// Falldown is tested as a bit, so a value combining it with Fly also falls.
    /// </summary>
    [Flags]
    public enum MovementKind
    {
        None = 0,
        Falldown = 1,
        Fly = 2,
    }

    /// <summary>
    /// Speed is world units per second between cells; BurnDelay is the seconds between the burn
    /// animation and removal.
    /// </summary>
    const float Speed = 10f;
    const float BurnDelay = .2f;

    /// <summary>
    /// Set by KillSilent and never cleared; killed candies are skipped by burns, moves and matches.
    /// </summary>
    internal bool killed;
    /// <summary>
    /// Non-null marks a changeling, whose object is destroyed when the candy dies.
    /// </summary>
    internal Changeling changeling;
    internal int lives;
    internal ItemKind kind;
    /// <summary>
    /// The last combo id that reached this candy. A repeat of that id is ignored, so one combo hits
    /// a candy once.
    /// </summary>
    internal int lastHit;
    /// <summary>
    /// A counter, so Lock and Unlock nest; the candy stays locked while it is above zero.
    /// </summary>
    private int locks;
    /// <summary>
    /// The generation of the current movement. A running Move or Hint whose id no longer matches
    /// stops.
    /// </summary>
    private int movement;
    private bool hinted;
    /// <summary>
    /// Idle tracking shared by every candy, so all hints in one idle period count from the same
    /// start.
    /// </summary>
    static GameLogic idleLogic;
    static int idleMoves;
    static float idleSince;

    public Cell Cell { get; set; }

    /// <summary>
    /// True once the candy rests on its cell; searches with checkReady skip candies that are not
    /// ready.
    /// </summary>
    public bool Ready { get; set; }

    /// <summary>
    /// Spawns the object with a renderer and animator, then adds the class chosen for the kind and
    /// sets colour and kind. Init runs before Cell is set. Any candy already on a covered cell is
    /// killed silently, and the new one claims those cells. A start position off the cell makes it
    /// fall in.
    /// </summary>
    public static CandyObject Create(ItemKind kind, ColorKind color, Cell cell, Vector3 position)
    {
        GameObject go = Cell.Spawn(kind.ToString(), position);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        CandyObject candy = (CandyObject)go.AddComponent(GetCandyType(kind));
        candy.kind = kind;
        BaseColorCandy colored = candy as BaseColorCandy;
        if (colored != null)
        {
            colored.color = color;
        }
        candy.Init();
        candy.Cell = cell;
        // Covered reads Cell, which is why Cell is assigned just before.
        foreach (Cell covered in candy.Covered())
        {
            if (covered.candy != null)
            {
                covered.candy.KillSilent(true);
            }
        }
        candy.SetCell(cell, null, position.Equals(cell.localPosition) ? MovementKind.None : MovementKind.Falldown);
        The.gameLogic.OnCreateCandy(candy);
        return candy;
    }

    /// <summary>
    /// Several kinds share one class, and any kind not listed gets NormalCandy.
    /// </summary>
    static Type GetCandyType(ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.LineHorizontal:
            case ItemKind.LineVertical:
                return typeof(LineCandy);
            case ItemKind.Fantik:
                return typeof(FantikCandy);
            case ItemKind.Bomb:
                return typeof(BombCandy);
            case ItemKind.Mega:
                return typeof(MegaCandy);
            case ItemKind.Joker:
                return typeof(JokerCandy);
            case ItemKind.Harvest:
                return typeof(HarvestCandy);
            case ItemKind.Cake:
                return typeof(CakeCandy);
            case ItemKind.Chocolate:
                return typeof(Chocolate);
            case ItemKind.ChocolateGenerator:
                return typeof(ChocolateGenerator);
            case ItemKind.Creme1:
            case ItemKind.Creme2:
            case ItemKind.Creme3:
            case ItemKind.Creme4:
            case ItemKind.Dummy:
                return typeof(CremeCandy);
            case ItemKind.Gold:
                return typeof(GoldCandy);
            case ItemKind.BonusTime:
            case ItemKind.BonusTurn:
            case ItemKind.BonusBooster:
                return typeof(BonusCandy);
            default:
                return typeof(NormalCandy);
        }
    }

    protected virtual void Init()
    {
    }

    public void SetReadyFalse()
    {
        Ready = false;
    }

    public void Lock()
    {
        locks++;
    }

    public void Unlock()
    {
        locks--;
    }

    public bool IsLocked()
    {
        return locks > 0;
    }

    public ItemKind GetKind()
    {
        return kind;
    }

    public ColorKind ColorOf()
    {
        BaseColorCandy colored = this as BaseColorCandy;
        return colored != null ? colored.color : ColorKind.Random;
    }

    protected virtual IEnumerable<Cell> Covered()
    {
        yield return Cell;
    }

    protected virtual bool IsMovable()
    {
        return true;
    }

    protected virtual bool StopsIn(Cell cell)
    {
        return false;
    }

    protected virtual bool Matches(ColorKind color)
    {
        return false;
    }

    public virtual bool CanPassWater()
    {
        return IsMovable();
    }

    public bool CanMove()
    {
        return !killed && Cell != null && IsMovable() && Cell.CanMove();
    }

    public bool CanMoveUser()
    {
        // A player move also needs the candy unlocked and the tutorial to allow that cell.
        return CanMove() && !IsLocked() && The.gameLogic.tutorial.CanMove(Cell);
    }

    public bool CanCombo(CandyObject other, bool checkReady)
    {
        // With checkReady, both candies must be ready, unlocked and on a cell.
        if (checkReady && (!IsUnlockedAndReadyInProgress() || !other.IsUnlockedAndReadyInProgress()))
        {
            return false;
        }
        return ComboWith(other) || MatchAfterSwap(other, checkReady).Count > 0;
    }

    protected virtual bool ComboWith(CandyObject other)
    {
        return false;
    }

    HashSet<CandyObject> MatchAfterSwap(CandyObject other, bool checkReady)
    {
        ItemKind special;
        ColorKind color;
        // The match search runs between two identical SpawnCandyTemp calls, which must stay
        // paired.
        The.gameLogic.SpawnCandyTemp(this, other);
        HashSet<CandyObject> match = FindMatch(checkReady, out special, out color);
        The.gameLogic.SpawnCandyTemp(this, other);
        return match;
    }

    public virtual bool CanExplode()
    {
        return false;
    }

    public bool CanFallDown()
    {
        return CanMove() && FallTarget() != null;
    }

    public bool CanFallDiagonal()
    {
        return CanMove() && DiagonalTarget() != null;
    }

    public bool CanPossiblyFallDown()
    {
        // A candy not yet Ready counts as possibly falling.
        return CanMove() && (!Ready || CanFallDown() || CanFallDiagonal());
    }

    public virtual bool ReplaceOnShuffle()
    {
        return false;
    }

    public virtual bool SuitableForMovingJelly()
    {
        return false;
    }

    public virtual bool Fit(ItemCount itemCount)
    {
        ItemKind target = itemCount.ItemKind;
        // AnyChangeling counts every changeling, whatever its kind or colour.
        if (target == ItemKind.AnyChangeling)
        {
            return The.gameLogic.IsChangeling(this);
        }
        // A LineCandy goal takes both line directions and BombDefused takes a Bomb. A Random goal
        // colour takes any colour, so LineCandy with Random fits a LineVertical of any colour.
        bool kindFits = target == kind
            || target == ItemKind.LineCandy && (kind == ItemKind.LineHorizontal || kind == ItemKind.LineVertical)
            || target == ItemKind.BombDefused && kind == ItemKind.Bomb;
        return kindFits && (itemCount.Color == ColorKind.Random || itemCount.Color == ColorOf());
    }

    public bool FitOnStart(ItemCount itemCount)
    {
        return Fit(itemCount);
    }

    public bool CanFit(ItemCount itemCount)
    {
        return !killed && Fit(itemCount);
    }

    public virtual int GetEstimatedScore()
    {
        // Changelings start at 30 and other candies at 1, plus the estimates of the cell's content
        // and moving jelly.
        int score = changeling != null ? 30 : 1;
        if (Cell != null && Cell.content != null)
        {
            score += Cell.content.GetEstimatedScore();
        }
        if (Cell != null && Cell.movingJelly != null)
        {
            score += Cell.movingJelly.GetEstimatedScore();
        }
        return score;
    }

    public int GetSwapEstimation(CandyObject other)
    {
        // A special combo in either direction adds 100. Each candy in the union of both sides'
        // matches then adds 10, its own estimate, and the estimates of neighbours outside the
        // match and of neighbouring contents. Three plain candies worth 1 each, with no scoring
        // neighbours, give 3 × 11 = 33. A content next to two matched candies is counted twice.
        int estimation = ComboWith(other) || other.ComboWith(this) ? 100 : 0;
        ItemKind special;
        ColorKind color;
        The.gameLogic.SpawnCandyTemp(this, other);
        HashSet<CandyObject> match = FindMatch(true, out special, out color);
        match.UnionWith(other.FindMatch(true, out special, out color));
        foreach (CandyObject candy in match)
        {
            estimation += 10 + candy.GetEstimatedScore();
            foreach (GameLogic.XY xy in GameLogic.Neighbours4)
            {
                Cell cell = The.gameLogic.GetCell(candy.Cell.column + xy.x, candy.Cell.row + xy.y);
                if (cell != null && cell.candy != null && !match.Contains(cell.candy))
                {
                    estimation += cell.candy.GetNeighbourEstimatedScore(xy.y < 0);
                }
                if (cell != null && cell.content != null)
                {
                    estimation += cell.content.GetNeighbourEstimatedScore();
                }
            }
        }
        The.gameLogic.SpawnCandyTemp(this, other);
        return estimation;
    }

    protected virtual int GetNeighbourEstimatedScore(bool above)
    {
        return 0;
    }

    public virtual bool ActvateOnSwap(CandyObject other)
    {
        return false;
    }

    public virtual void CheckBurn(bool afterSwap = false)
    {
        // Nothing happens unless this candy is ready, unlocked and in a visible cell.
        if (!IsUnlockedAndReadyInProgress() || !Cell.IsVisible())
        {
            return;
        }
        ItemKind special;
        ColorKind color;
        HashSet<CandyObject> match = FindMatch(true, out special, out color);
        if (match.Count == 0)
        {
            return;
        }
        int comboId = The.gameLogic.GenerateComboId();
        // The whole match is scored once, as candy score × group size.
        The.gameLogic.AddScore(ScoresSetup.candy * match.Count, gameObject, color);
        // The special appears at the first NormalCandy in set order, not necessarily at this
        // candy. A match with no NormalCandy makes no special.
        CandyObject at = match.FirstOrDefault(c => c is NormalCandy);
        if (special != ItemKind.None && at != null)
        {
            match.Remove(at);
            Cell cell = at.Cell;
            at.Kill(true);
            cell.FillCandy(startItem: special, startColor: color);
            // The new candy takes this combo's id, so the burns of this same combo skip it.
            cell.candy.lastHit = comboId;
        }
        foreach (CandyObject candy in match)
        {
            // Burns pass addScore false because the group was scored above.
            candy.BurnCoroutine(false, false, comboId);
        }
    }

    internal HashSet<CandyObject> FindMatch(bool checkReady, out ItemKind special, out ColorKind matchColor)
    {
        // For each colour this candy matches, a flood fill collects every candy reachable through
        // straight runs of three or more. The largest group wins, and a tie keeps the earlier
        // colour.
        HashSet<CandyObject> best = new HashSet<CandyObject>();
        special = ItemKind.None;
        matchColor = ColorKind.Random;
        for (ColorKind color = ColorKind.Green0; color <= ColorKind.Orange5; color++)
        {
            if (!Matches(color))
            {
                continue;
            }
            HashSet<CandyObject> match = new HashSet<CandyObject>();
            ItemKind made = ItemKind.None;
            int longest = 0;
            bool horizontal = false;
            bool vertical = false;
            Queue<CandyObject> queue = new Queue<CandyObject>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                CandyObject candy = queue.Dequeue();
                for (int d = 0; d < 2; d++)
                {
                    // d 0 scans the row (dx 1) and d 1 the column (dy 1).
                    List<CandyObject> line = candy.Line(1 - d, d, color, checkReady);
                    if (line.Count < 3)
                    {
                        continue;
                    }
                    horizontal |= d == 0;
                    vertical |= d == 1;
                    if (line.Count > longest)
                    {
                        longest = line.Count;
                        // Only a longer run sets made: a 5-run gives Mega and a 4-run a line candy
                        // of that direction.
                        made = line.Count >= 5 ? ItemKind.Mega : line.Count == 4 ? (d == 0 ? ItemKind.LineHorizontal : ItemKind.LineVertical) : ItemKind.None;
                    }
                    foreach (CandyObject member in line)
                    {
                        if (match.Add(member))
                        {
                            queue.Enqueue(member);
                        }
                    }
                }
            }
            if (match.Count > best.Count)
            {
                best = match;
                matchColor = color;
                // Crossing runs make Fantik unless a run reached 5. A horizontal 4 crossing a
                // vertical 3 gives Fantik; a horizontal 5 with a vertical 3 gives Mega.
                special = horizontal && vertical && longest < 5 ? ItemKind.Fantik : made;
            }
        }
        return best;
    }

    List<CandyObject> Line(int dx, int dy, ColorKind color, bool checkReady)
    {
        // This candy is always counted, unchecked. Each side stops at the edge, an invisible cell,
        // a killed or non-matching candy, or, with checkReady, one not at rest.
        List<CandyObject> line = new List<CandyObject> { this };
        for (int sign = -1; sign <= 1; sign += 2)
        {
            for (int i = 1; ; i++)
            {
                Cell cell = The.gameLogic.GetCell(Cell.column + dx * i * sign, Cell.row + dy * i * sign);
                CandyObject candy = cell != null && cell.IsVisible() ? cell.candy : null;
                if (candy == null || candy.killed || !candy.Matches(color) || checkReady && !candy.IsUnlockedAndReadyInProgress())
                {
                    break;
                }
                line.Add(candy);
            }
        }
        return line;
    }

    public virtual void BurnCoroutine(bool addScore, bool instant, int comboId)
    {
        if (killed || comboId == lastHit)
        {
            return;
        }
        // lastHit is set before the cage test, so one combo cannot break the cage and then kill
        // the candy.
        lastHit = comboId;
        // The cell is kept before Kill, because an instant kill clears Cell and Explode still
        // needs the position.
        Cell cell = Cell;
        // A cage takes the hit instead: it is removed and the candy survives.
        if (cell.cage)
        {
            cell.cage = false;
            return;
        }
        if (addScore)
        {
            The.gameLogic.AddScoreNoMult(ScoresSetup.candy, gameObject, ColorOf());
        }
        Kill(instant);
        Explode(cell, comboId);
    }

    protected virtual void Explode(Cell cell, int comboId)
    {
    }

    protected int Consume(CandyObject other)
    {
        // Both candies die with one fresh combo id, which is returned for follow-up hits.
        int comboId = The.gameLogic.GenerateComboId();
        lastHit = other.lastHit = comboId;
        Kill(false);
        other.Kill(false);
        return comboId;
    }

    protected static void HitAround(Cell center, int radius, int comboId)
    {
        // Hits every visible cell in the (2r+1)-square, center included; radius 1 reaches up to 9
        // cells.
        for (int dy = -radius; dy <= radius; dy++)
        {
            for (int dx = -radius; dx <= radius; dx++)
            {
                Cell cell = The.gameLogic.GetCell(center.column + dx, center.row + dy);
                if (cell != null && cell.IsVisible())
                {
                    cell.Hit(comboId);
                }
            }
        }
    }

    public void Kill(bool clearCell)
    {
        // A second Kill is ignored, so notifications and scores happen once.
        if (killed)
        {
            return;
        }
        Cell cell = Cell;
        The.gameLogic.OnDestroyCandy(this);
        The.gameLogic.OnHarvestCollected(this);
        if (CandyMovementSettings.instance != null)
        {
            CandyMovementSettings.instance.CreateMovementObject(this, kind, ColorOf());
        }
        if (SoundCandyManager.instance != null)
        {
            SoundCandyManager.instance.PlayOnKill(kind, ColorOf());
        }
        OnKill();
        foreach (Cell c in Covered())
        {
            if (c.content != null)
            {
                c.content.OnCandyKilled();
            }
            if (c.movingJelly != null)
            {
                c.movingJelly.OnCandyKilled();
            }
            // Only these classes notify neighbours. The notice uses lastHit, which callers set to
            // the combo beforehand, so cakes can tell combos apart.
            if (this is ColorCandy || this is JokerCandy || this is MegaCandy)
            {
                The.gameLogic.OnNeighbourKilled(c.column, c.row, lastHit);
            }
        }
        The.gameLogic.OnBurned(cell);
        KillSilent(clearCell);
    }

    protected virtual void OnKill()
    {
    }

    public void KillSilent(bool clearCell)
    {
        // Marks the candy dead without scoring or notifications. clearCell frees the cell at once;
        // otherwise the cell stays held during the burn animation.
        killed = true;
        Ready = false;
        hinted = false;
        if (changeling != null)
        {
            The.gameLogic.changelingCandies.Remove(this);
            Destroy(changeling.gameObject);
        }
        if (clearCell)
        {
            Remove();
        }
        else
        {
            StartCoroutine(RemoveLater());
        }
    }

    IEnumerator RemoveLater()
    {
        TriggerAnimation("Burn");
        yield return new WaitForSeconds(BurnDelay);
        Remove();
    }

    void Remove()
    {
        ClearCell();
        Destroy(gameObject);
    }

    public virtual void OnNeighbourKilled(int comboId)
    {
    }

    public virtual void AfterMove()
    {
    }

    public virtual void OnWaterFlood()
    {
        TriggerAnimation("Flood");
    }

    public void SetCell(Cell cell, Action onFinish = null, MovementKind movementKind = MovementKind.None)
    {
        // Earlier cells are not released here, so callers clear them first, as CheckFallDiagonal
        // does.
        Cell = cell;
        foreach (Cell c in Covered())
        {
            c.candy = this;
        }
        NormalizePosition(onFinish, movementKind);
    }

    public void ClearCell()
    {
        if (Cell != null)
        {
            foreach (Cell c in Covered())
            {
                // Only cells still pointing at this candy are freed, so a cell another candy
                // already took keeps it.
                if (c.candy == this)
                {
                    c.candy = null;
                }
            }
        }
        Cell = null;
    }

    public void NormalizePosition(Action onFinish, MovementKind movementKind)
    {
        // Raising movement makes any earlier Move coroutine stop on its next frame.
        int id = ++movement;
        if (movementKind == MovementKind.None)
        {
            transform.localPosition = Cell.localPosition;
            Ready = true;
            if (onFinish != null)
            {
                onFinish();
            }
        }
        else
        {
            Ready = false;
            StartCoroutine(Move(id, onFinish, movementKind));
        }
    }

    IEnumerator Move(int id, Action onFinish, MovementKind movementKind)
    {
        while (true)
        {
            // A superseded, killed or unplaced candy stops silently: onFinish never runs and Ready
            // stays false.
            if (id != movement || killed || Cell == null)
            {
                yield break;
            }
            Vector3 target = Cell.localPosition;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, Speed * Time.deltaTime);
            // On arrival a falling candy tries another FallStep and keeps moving; it finishes only
            // when no further step exists.
            if (transform.localPosition.Equals(target) && ((movementKind & MovementKind.Falldown) == 0 || !FallStep()))
            {
                break;
            }
            yield return null;
        }
        Ready = true;
        if (onFinish != null)
        {
            onFinish();
        }
        if ((movementKind & MovementKind.Falldown) != 0)
        {
            // A fall ends with a match check at the landing cell.
            CheckBurn();
        }
    }

    bool FallStep()
    {
        // Moves only the cell claim one step, not the sprite, which Move then slides toward the
        // new cell.
        Cell target = CanMove() && !IsLocked() && !StopsIn(Cell) ? FallTarget() : null;
        if (target == null)
        {
            return false;
        }
        if (Cell.TeleportEnabled())
        {
            int dx, dy;
            target.cellConfig.gravity.GetOffset(out dx, out dy);
            // Leaving through a teleport puts the sprite one gravity step before the exit, so it
            // slides in from that side.
            transform.localPosition = Cell.GetTargetPosition(target.column - dx, target.row - dy);
        }
        ClearCell();
        Cell = target;
        target.candy = this;
        return true;
    }

    Cell FallTarget()
    {
        Cell cell = Cell;
        // A teleport cell falls only to its exit, and only when the exit is empty and can move.
        if (cell.TeleportEnabled())
        {
            Cell exit = The.gameLogic.GetCell(cell.cellConfig.teleport.column, cell.cellConfig.teleport.row);
            return exit != null && exit.candy == null && exit.CanMove() ? exit : null;
        }
        int dx, dy;
        cell.cellConfig.gravity.GetOffset(out dx, out dy);
        // Walks along gravity through passable cells that are not available, up to the first
        // available one, which must be empty. A board edge, a wall or an impassable cell stops the
        // fall.
        while (true)
        {
            Cell next = The.gameLogic.GetCell(cell.column + dx, cell.row + dy);
            if (next == null || Cell.IsWallBetween(cell, next, dx, dy))
            {
                return null;
            }
            if (next.IsAvailable())
            {
                return next.candy == null && next.CanMove() ? next : null;
            }
            if (!next.cellConfig.isPassable)
            {
                return null;
            }
            cell = next;
        }
    }

    Cell DiagonalTarget()
    {
        int dx1, dy1, dx2, dy2;
        Cell.cellConfig.gravity.GetDiagonalFallOffset(out dx1, out dy1, out dx2, out dy2);
        foreach (Cell target in new[] { The.gameLogic.GetCell(Cell.column + dx1, Cell.row + dy1), The.gameLogic.GetCell(Cell.column + dx2, Cell.row + dy2) })
        {
            // Takes the first of the two diagonal cells that is available, empty, movable and not
            // about to be filled.
            if (target != null && target.IsAvailable() && target.candy == null && target.CanMove() && !target.WillBeFilled())
            {
                return target;
            }
        }
        return null;
    }

    public bool IsUnlockedAndReadyInProgress()
    {
        return !killed && Ready && !IsLocked() && Cell != null;
    }

    public void CheckFallDown()
    {
        if (FallStep())
        {
            NormalizePosition(null, MovementKind.Falldown);
        }
    }

    public void CheckFallDiagonal()
    {
        Cell target = DiagonalTarget();
        ClearCell();
        SetCell(target, null, MovementKind.Falldown);
    }

    public void TriggerAnimation(string trigger)
    {
        GetComponent<Animator>().SetTrigger(trigger);
    }

    public void AnimateIn(float delay)
    {
        StartCoroutine(Hint(movement, delay));
    }

    IEnumerator Hint(int id, float delay)
    {
        hinted = true;
        GameLogic logic = The.gameLogic;
        // A new logic or a new move count restarts the idle clock.
        if (idleLogic != logic || idleMoves != logic.moves)
        {
            idleLogic = logic;
            idleMoves = logic.moves;
            idleSince = Time.time;
        }
        // The wait is idleSince + delay − now. With idle from t = 10, delay 5 and a call at t =
        // 12, the hint plays at t = 15.
        yield return new WaitForSeconds(idleSince + delay - Time.time);
        // StopAnimating, a kill or a new movement cancels the hint.
        if (hinted && id == movement)
        {
            TriggerAnimation("Hint");
        }
    }

    public void StopAnimating()
    {
        if (hinted)
        {
            hinted = false;
            TriggerAnimation("Idle");
        }
    }

    void OnMouseDown()
    {
        GameLogic logic = The.gameLogic;
        // Presses are ignored while input is locked, over a GUI element, or when CustomTouch takes
        // the cell.
        if (logic.IsInputLocked() || GuiBase.IsOnGuiElement(Input.mousePosition) || logic.CustomTouch(Cell))
        {
            return;
        }
        logic.selectedCandy = this;
    }

    void OnMouseEnter()
    {
        CandyObject selected = The.gameLogic.selectedCandy;
        // Only a live neighbour of the selected candy swaps. The selection is cleared first, so
        // one drag swaps at most once.
        if (selected != null && selected != this && !killed && The.gameLogic.AreNeighbours(selected, this))
        {
            The.gameLogic.selectedCandy = null;
            The.gameLogic.Swap(selected, this);
        }
    }

    void OnMouseUp()
    {
        The.gameLogic.selectedCandy = null;
    }
}
