/// <summary>
/// Partners a build can run with; Cheats is the first value.
/// </summary>
public enum PartnerKind
{
    Cheats,
    Facebook,
    GooglePlus,
    Kakao,
    Amazon,
}
