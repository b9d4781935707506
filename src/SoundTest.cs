/*
 * Plays the assigned AudioSource when the component starts; Update does nothing.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour
{
    public AudioSource sound;

    void Start()
    {
        sound.Play();
    }

    void Update()
    {

    }
}
