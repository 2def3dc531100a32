/// <summary>
/// Holds the partner kind read from stored login data and returns it through GetPartnerKind.
/// </summary>
public class AuthorizationInfo
{
    public PartnerKind partnerKind;

    public PartnerKind GetPartnerKind()
    {
        return partnerKind;
    }
}
