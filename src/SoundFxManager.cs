// The sound effects of a level.
using UnityEngine;

public class SoundFxManager : MonoBehaviour
{
    public static SoundFxManager instance;

    public AudioClip StartGame;
    public AudioClip Shuffle;
    public AudioClip Win;
    public AudioClip GameFailed;
    public AudioClip winCoroutineStart;
    public AudioClip JellyDestoryed;
    public AudioClip HarvestCollected;
    public AudioClip checkpoint;
    public AudioClip waterStartToFlow;
    public AudioClip SpellBought;
    public AudioClip Spawn;
    public AudioClip[] LineBurn;
    /// <summary>
    /// Frame number of the last spawn sound, compared against Time.frameCount.
    /// </summary>
    private int spawnFrame;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the spawn sound at half volume at most once per frame, so many candies spawning
    /// together give one sound.
    /// </summary>
    public void PlaySpawn()
    {
        if (spawnFrame != Time.frameCount)
        {
            spawnFrame = Time.frameCount;
            SoundUtils.PlaySound(Spawn, .5f);
        }
    }

    public void PlayLineBurn(int comboCount)
    {
        if (LineBurn != null && LineBurn.Length > 0)
        {
            // The combo count picks the clip, capped at the last one: with three clips, a combo of
            // 5 plays index 2.
            SoundUtils.PlaySound(LineBurn[Mathf.Min(comboCount, LineBurn.Length - 1)]);
        }
    }
}
