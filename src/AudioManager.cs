using UnityEngine;

/// <summary>
/// Plays the game's 2D sounds, each once, on its own AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    private AudioSource audioSource;

    private void Awake()
    {
        Instance = this;

        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A null clip plays nothing.
    /// </summary>
    public void PlaySound2D(AudioClip clip, float volume, float pitch)
    {
        if (clip == null)
        {
            return;
        }

        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, volume);
    }
}
