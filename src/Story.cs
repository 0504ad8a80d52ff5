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
        StartCoroutine( PEHEPHEPHE() );
    }

    private void Update()
    {
        // The _t flag ensures the fade-out starts only once, even while keys stay held.
        if ( Input.anyKey && !_t )
        {
            StartCoroutine( BEEPBOP() );
            _t = true;
        }
    }

    private bool _t = false;

    private IEnumerator PEHEPHEPHE()
    {
        float _timer = 1;
        while ( _timer > 0 )
        {
            _timer -= Time.deltaTime;
            // The screen goes from half-opaque black to clear over about one second.
            fade.color = Color.black * _timer * 0.5f;
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator BEEPBOP()
    {
        float _timer = 0;
        while ( _timer < 1 )
        {
            _timer += Time.deltaTime;
            fade.color = Color.black * _timer;
            yield return new WaitForEndOfFrame();
        }
        // One extra frame lets the fully black fade be drawn before the scene switches.
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene( "SampleScene" );
    }
    
}
