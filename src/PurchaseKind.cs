/// <summary>
/// Purchase kinds: None, six numbered Rubies entries, a premium account and ad removal.
/// </summary>
public enum PurchaseKind
{
    None,
    Rubies1,
    Rubies2,
    Rubies3,
    Rubies4,
    Rubies5,
    Rubies6,
    PremiumAccount,
    NoAds,
}
