// The panel of booster buttons in a level.
using System.Collections.Generic;
using UnityEngine;

public class BoosterPanel : MonoBehaviour
{
    /// <summary>
    /// The live panel, set in Awake; every static helper does nothing while it is null.
    /// </summary>
    internal static BoosterPanel instance;

    /// <summary>
    /// Buttons are made lazily, one per booster, the first time GetButton asks for that booster.
    /// </summary>
    private readonly Dictionary<SpellKind, UIButton> buttons = new Dictionary<SpellKind, UIButton>();

    void Awake()
    {
        instance = this;
        // Hands the count refresher to IntegrationCallbacks so outside code can refresh one
        // booster's button.
        IntegrationCallbacks.UpdateBoosterButton = UpdateBoosterButton;
    }

    /// <summary>
    /// AddMoves needs a move-limited level, and AddTime and TimeFreeze a time-limited one. Every
    /// other booster is always usable.
    /// </summary>
    public static bool IsUsable(SpellKind spellKind)
    {
        switch (spellKind)
        {
            case SpellKind.AddMoves:
                return The.level.IsMoveLimit;
            case SpellKind.AddTime:
            case SpellKind.TimeFreeze:
                return The.level.IsTimeLimit;
            default:
                return true;
        }
    }

    public static void UpdateBoosterButtons()
    {
        foreach (SpellKind spellKind in The.rubySetup.GetBoosters())
        {
            UpdateBoosterButton(spellKind);
        }
    }

    public static void UpdateBoosterButton(SpellKind spellKind)
    {
        // An unusable booster never reaches GetButton, so it never gets a button.
        if (instance != null && IsUsable(spellKind))
        {
            instance.GetButton(spellKind).GetComponentInChildren<UILabel>().text = GlobalLogic.GetBoosterCount(spellKind).ToString();
        }
    }

    /// <summary>
    /// Builds a child object with the sprite "Booster&lt;kind&gt;", a UIButton wired to OnClick and
    /// a child "count" label, which UpdateBoosterButton fills.
    /// </summary>
    UIButton GetButton(SpellKind spellKind)
    {
        UIButton button;
        if (!buttons.TryGetValue(spellKind, out button))
        {
            GameObject go = new GameObject("Booster" + spellKind);
            go.transform.parent = transform;
            go.AddComponent<UISprite>().spriteName = "Booster" + spellKind;
            button = go.AddComponent<UIButton>();
            EventDelegate.Set(button.onClick, () => OnClick(spellKind));
            GameObject count = new GameObject("count");
            count.transform.parent = go.transform;
            count.AddComponent<UILabel>();
            buttons[spellKind] = button;
        }
        return button;
    }

    static void OnClick(SpellKind spellKind)
    {
        GameLogic logic = The.gameLogic;
        // Clicks are ignored before the game starts, after it ends and while input is locked.
        if (!logic.gameStarted || logic.gameEnded || logic.IsInputLocked())
        {
            return;
        }
        // A booster that can be cast now is cast at once; otherwise the purchase popup opens.
        if (logic.CanCastNow(spellKind))
        {
            logic.CastBooster(spellKind);
        }
        else
        {
            BuySpellPopup.ShowPopup(spellKind);
        }
    }

    /// <summary>
    /// Only buttons already created are visited.
    /// </summary>
    static void ForAll(System.Action<SpellKind, UIButton> action)
    {
        if (instance != null)
        {
            foreach (KeyValuePair<SpellKind, UIButton> pair in instance.buttons)
            {
                action(pair.Key, pair.Value);
            }
        }
    }

    public static void EnableAllButtons()
    {
        ForAll((spellKind, button) => button.isEnabled = true);
    }

    public static void DisableAllButtons()
    {
        ForAll((spellKind, button) => button.isEnabled = false);
    }

    public static void HighlightButton(SpellKind spellKind)
    {
        // The chosen booster's button turns yellow and every other one white.
        ForAll((kind, button) => button.GetComponent<UISprite>().color = kind == spellKind ? Color.yellow : Color.white);
    }

    public static void ClearHighlightForAllButtons()
    {
        ForAll((spellKind, button) => button.GetComponent<UISprite>().color = Color.white);
    }

    public static void SetBoosterActiveState(SpellKind spellKind, bool active)
    {
        ForAll((kind, button) =>
        {
            if (kind == spellKind)
            {
                // For example, AddMoves becomes "BoosterAddMovesActive" when active and
                // "BoosterAddMoves" when not.
                button.GetComponent<UISprite>().spriteName = "Booster" + kind + (active ? "Active" : string.Empty);
            }
        });
    }
}
