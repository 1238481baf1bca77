using UnityEngine;

/// <summary>
/// Chooses a random horn sound to play when attached to a game object
/// </summary>

public class RandomHornPlayer : MonoBehaviour
{
    public AudioClip[] HornSounds;

    AudioSource _hornPlayer;
    int _maxIndex;

    void Start()
    {
        _hornPlayer = GetComponent<AudioSource>();
        // The int overload of Random.Range excludes its maximum, so indices 0 to Length - 1 can be
        // picked.
        _maxIndex = HornSounds.Length;
        PlayRandomSound();
    }

    public void PlayRandomSound()
    {
        // A horn already sounding is never cut off; calls made during playback are ignored.
        if (!_hornPlayer.isPlaying)
        {
            int clipIndex = UnityEngine.Random.Range(0, _maxIndex);
            _hornPlayer.clip = HornSounds[clipIndex];
            _hornPlayer.Play();
        }
    }
}
