/*
 * Shows the story screen. A black overlay fades from half opacity to clear over about a second.
 * The first key press then fades it to full black over about a second and loads SampleScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Story : MonoBehaviour
{
    public SpriteRenderer fade;
    private void Start()
    {
        StartCoroutine( FadeIn() );
    }

    private void Update()
    {
        // The flag ensures the fade-out starts only once, even while keys stay held.
        if ( Input.anyKey && !_fadingOut )
        {
            StartCoroutine( FadeOut() );
            _fadingOut = true;
        }
    }

    private bool _fadingOut = false;

    private IEnumerator FadeIn()
    {
        float _timer = 1;
        while ( _timer > 0 )
        {
            _timer -= Time.deltaTime;
            // Multiplying Color.black by the timer scales alpha too, so at timer 1 alpha is 0.5
            // and at timer 0.5 it is 0.25.
            fade.color = Color.black * _timer * 0.5f;
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator FadeOut()
    {
        float _timer = 0;
        while ( _timer < 1 )
        {
            _timer += Time.deltaTime;
            fade.color = Color.black * _timer;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene( "SampleScene" );
    }
    
}
