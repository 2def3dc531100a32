public class PlayerWealth
{
    public pint rubies;
    public pint lives;
}
