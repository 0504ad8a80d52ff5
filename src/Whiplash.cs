/*
 * Keeps an audio source playing. On each physics step, if no clip has been picked yet or playback
 * has stopped, it picks a random clip from the array and plays it.
 */
using UnityEngine;

public class Whiplash : MonoBehaviour
{

    public AudioClip[]  randomAudioClips;
    public AudioClip    randomClip;
    public AudioSource  audioSource;

    // Start is called before the first frame update
    public void Start()
    {
    }

    public void FixedUpdate ()
    {
        if ( randomClip == null || !audioSource.isPlaying )
        {
        randomClip = randomAudioClips[Random.Range(0, randomAudioClips.Length)];
        audioSource.clip = randomClip;
        audioSource.Play();
        }
    }

}
