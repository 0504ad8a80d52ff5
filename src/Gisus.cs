/*
 * A scene-wide singleton, set in Awake, that plays sounds and runs the world-swap screen effect.
 * PlaySfx sends a clip to the left emitter for the world named P0Env and to the right emitter for
 * any other world. Swap starts the shader transition and alternates the music between solo and
 * base on each call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gisus : MonoBehaviour
{
    public GameObject playerZeroWin;
    public GameObject playerOneWin;

    public static Gisus instance;
    public AudioSource musicEmitter;
    public AudioSource leftEmitter;
    public AudioSource rightEmitter;
    public AudioClip baseMusic;
    public AudioClip soloMusic;
    public AudioClip toSolo;
    public AudioClip toBase;
    public AudioClip idolOverload;
    public AudioClip getIdol;
    public AudioClip loseIdol;
    public AudioClip playerWin;
    public AudioClip playerDeath;
    public AudioClip playerJump;
    public AudioClip playerFall;
    public AudioClip playerSwitchFail;



    void Awake()
    {
        instance = this;
    }

    public void PlaySfx(AudioClip sfx, Gattolandia world, float volume = 1f)
    {
        if (world.name == "P0Env") leftEmitter.PlayOneShot(sfx, volume);
        else rightEmitter.PlayOneShot(sfx, volume);
    }

    /// <summary>
    /// Counts swaps; odd counts play solo music with the toSolo sting, even counts play base music
    /// with toBase.
    /// </summary>
    int turn = 0;
   

    public void Swap(Vector2 vpPos0, Vector2 vpPos1)
    {
        StartCoroutine(SwapRC(vpPos0, vpPos1));

        turn++;
        Debug.Log(turn % 2);
        musicEmitter.clip = turn % 2 == 1 ? soloMusic : baseMusic;
        musicEmitter.Stop();
        musicEmitter.Play();
        AudioSource.PlayClipAtPoint(turn % 2 == 1 ? toSolo : toBase, transform.position);
    }

    public IEnumerator SwapRC(Vector2 vpPos0, Vector2 vpPos1)
    {
        float t = 1;
        // Shader globals: the two viewport points, then _Swap counting down from 1 to 0 over about
        // one second and forced to exactly 0 at the end.
        Shader.SetGlobalVector("_SwapVP0", vpPos0);
        Shader.SetGlobalVector("_SwapVP1", vpPos1);

        while (t > 0)
        {
            Shader.SetGlobalFloat("_Swap", t);
            t -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Shader.SetGlobalFloat("_Swap", 0);
    }


    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
