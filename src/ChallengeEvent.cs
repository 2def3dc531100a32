/// <summary>
/// SpecialEvent subtype with no members of its own.
/// </summary>
public class ChallengeEvent : SpecialEvent
{
}
