/// <summary>
/// Request holding one friend's uid, names, photo and email, all set through the constructor.
/// </summary>
public class SyncFriend : AbstractRequest
{
    public string uid;
    public string name;
    public string lastName;
    public string photo;
    public string email;

    public SyncFriend(string uid, string name, string lastName, string photo, string email)
    {
        this.uid = uid;
        this.name = name;
        this.lastName = lastName;
        this.photo = photo;
        this.email = email;
    }
}
