/// <summary>
/// Music tracks by place: the map or the game.
/// </summary>
public enum MusicTrackKind
{
    Map,
    Game,
}
