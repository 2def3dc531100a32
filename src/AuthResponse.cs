using System.Collections.Generic;

public class AuthResponse
{
    public List<BonusResponse> bonuses = new List<BonusResponse>();
}
