using System;

public static class Auth
{
    public static AuthResponse currentAuth;
    public static AuthResponse loginData;
    public static bool isReady;

    public static bool IsAuthorized()
    {
        return currentAuth != null;
    }

    public static void SetReady()
    {
        isReady = true;
    }

    public static bool IsAuthEnabled()
    {
        throw new NotImplementedException("online");
    }

    public static bool HasLogedInWithPartner()
    {
        throw new NotImplementedException("online");
    }

    public static AuthorizationInfo GetAuthorizationInfo()
    {
        throw new NotImplementedException("online");
    }

    public static bool CanGiftsBeSentNow()
    {
        throw new NotImplementedException("online");
    }

    public static bool CanLogin()
    {
        throw new NotImplementedException("online");
    }
}
