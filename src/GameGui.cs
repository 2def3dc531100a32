// The level's GUI (targets, moves or time, score, combo).
using System.Collections.Generic;
using UnityEngine;

public class GameGui : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest GameGui; the static Pause and Unpause check it for null before
    /// tweening.
    /// </summary>
    public static GameGui instance;

    public GameObject TaskCompleteEffect;
    public GameObject KillerHelper;
    public UILabel scoreLabel;
    public UILabel movesLabel;
    public UILabel timeLabel;
    public UILabel targetLabel;
    public UILabel comboLabel;
    public CandyMovementSettings candyMovementSettings;
    /// <summary>
    /// Starts empty, so Sync before SetWinCondition writes an empty target label.
    /// </summary>
    private List<WinTargetInternal> winTargets = new List<WinTargetInternal>();

    void Awake()
    {
        instance = this;
        NGUITools.SetActive(TaskCompleteEffect, false);
        NGUITools.SetActive(KillerHelper, false);
    }

    void Update()
    {
        // Only time-limited levels refresh the time label each frame, and only once gameLogic
        // exists.
        if (The.level.IsTimeLimit && The.gameLogic != null)
        {
            timeLabel.text = The.gameLogic.TimeLeft.ToString();
        }
    }

    public static void Pause()
    {
        if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
        {
            // Scales the whole GUI to 1.5 over 0.2 seconds; Unpause tweens it back to 1 with the
            // same timing.
            TweenScale.Begin(instance.gameObject, .2f, Vector3.one * 1.5f).method = UITweener.Method.EaseOut;
        }
    }

    public static void Unpause()
    {
        if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
        {
            TweenScale.Begin(instance.gameObject, .2f, Vector3.one).method = UITweener.Method.EaseOut;
        }
    }

    /// <summary>
    /// Replaces the targets Sync shows, adds a movement target for each target item when the
    /// settings allow it, then refreshes every label.
    /// </summary>
    public void SetWinCondition(List<WinTargetInternal> winTargets)
    {
        this.winTargets = winTargets;
        CandyMovementSettings settings = CandyMovementSettings.instance;
        foreach (WinTargetInternal winTarget in winTargets)
        {
            foreach (ItemCount item in winTarget.targetCandies)
            {
                // Without movement settings or a parent, the item still appears in the target text
                // but gets no movement target.
                if (settings != null && settings.uiMovementTargetParent != null)
                {
                    // The object's name joins the item kind and colour, so each target item gets
                    // its own object.
                    GameObject go = new GameObject("Target" + item.ItemKind + item.Color);
                    go.transform.parent = settings.uiMovementTargetParent.transform;
                    CandyMovementTarget target = go.AddComponent<CandyMovementTarget>();
                    target.itemKind = item.ItemKind;
                    target.colorKind = item.Color;
                    // The counter label is made on a new object, which is then parented under the
                    // target object.
                    target.counter = new GameObject("counter").AddComponent<UILabel>();
                    target.counter.transform.parent = go.transform;
                    settings.RegisterMovementTarget(item.ItemKind, item.Color, target);
                }
            }
        }
        Sync();
    }

    public void Sync()
    {
        GameLogic logic = The.gameLogic;
        LevelConfig level = The.level;
        scoreLabel.text = logic.score.ToString();
        movesLabel.text = level.IsMoveLimit ? logic.LeftMoves.ToString() : string.Empty;
        timeLabel.text = level.IsTimeLimit ? logic.TimeLeft.ToString() : string.Empty;
        // The multiplier shows only from the second combo step: ComboCount 1 shows nothing, while
        // ComboCount 3 with ScoreMult 2 shows x2.
        comboLabel.text = logic.ComboCount > 1 ? "x" + logic.ScoreMult : string.Empty;
        string text = string.Empty;
        foreach (WinTargetInternal winTarget in winTargets)
        {
            // Targets are joined with newlines, with none before the first, so two targets A and B
            // give A, a newline, then B.
            text += (text.Length > 0 ? "\n" : string.Empty) + GetTargetText(winTarget, logic, level);
        }
        targetLabel.text = text;
    }

    static string GetTargetText(WinTargetInternal winTarget, GameLogic logic, LevelConfig level)
    {
        // The localization key is Target followed by the win condition's name.
        string title = Localization.Get("Target" + winTarget.winCondition);
        switch (winTarget.winCondition)
        {
            case WinCondition.Scores:
                // Score targets take their whole text from the level, not from the localized
                // title.
                return level.GetTargetText();
            case WinCondition.DestroyAllJelly:
                return title + ": " + logic.TotalNoOfJellies;
            case WinCondition.DestroyAllMovingJelly:
                return title + ": " + logic.TotalNoOfMovingJellies;
            case WinCondition.DestroyAllChocolate:
                return title + ": " + logic.TotalNoOfChocolate;
            case WinCondition.DestroyAllCreme:
                return title + ": " + logic.TotalNoOfCreme;
            case WinCondition.DestroyAllCakeCandy:
                return title + ": " + logic.TotalNoOfCakes;
            case WinCondition.DestroyAllChangeling:
                return title + ": " + logic.changelingCandies.Count;
            case WinCondition.CollectTargetItems:
            case WinCondition.DestroyTargetItems:
            // Item targets list each item on its own line under the title, using the item's text
            // form.
            case WinCondition.ShowTargetItems:
                foreach (ItemCount item in winTarget.targetCandies)
                {
                    title += "\n" + item;
                }
                return title;
            default:
                return title;
        }
    }

    /// <summary>
    /// Hides the helper and the combo label and, if a booster panel exists, the panel too.
    /// </summary>
    public void DisableGameUI()
    {
        NGUITools.SetActive(KillerHelper, false);
        NGUITools.SetActive(comboLabel.gameObject, false);
        if (BoosterPanel.instance != null)
        {
            BoosterPanel.instance.gameObject.SetActive(false);
        }
    }
}
