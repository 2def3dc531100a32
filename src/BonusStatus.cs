/// <summary>
/// Bonus states: None, or Received.
/// </summary>
public enum BonusStatus
{
    None,
    Received,
}
