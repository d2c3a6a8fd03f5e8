using UnityEngine;

/// <summary>
/// Plays the game's sounds through the AudioSource on its own object.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip clickSound;
    public AudioClip throwingDiceSound;
    public AudioClip throwDiceSound;
    public AudioClip setFigureSound;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void OnClick()
    {
        audioSource.PlayOneShot(clickSound);
    }

    public void InvokePlayThrowingDiceSound()
    {
        // The die rises 1.5 at moveSpeed 3 before it spins, so the rattle starts 0.5 s after the throw.
        Invoke("PlayThrowingDiceSound", 0.5f);
    }

    void PlayThrowingDiceSound()
    {
        audioSource.PlayOneShot(throwingDiceSound);
    }

    public void PlayThrowDiceSound()
    {
        audioSource.PlayOneShot(throwDiceSound);
    }

    public void PlaySetFigureSound()
    {
        audioSource.PlayOneShot(setFigureSound);
    }
}
