/*
 * Runs a bomb's timed life. Activate places the bomb in one Gattolandia world on that world's
 * layer and starts the coroutine. The coroutine pulses three times, moves the bomb to the same
 * local spot in the target world, and shrinks it. It then removes its renderer, flashes the
 * explosion object twice and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LaBbbbomba : MonoBehaviour
{
    public GameObject   explosion;
    public Gattolandia  world;
    public Gattolandia  targetWorld;
    public void Activate( Vector3 pos, Gattolandia _world, Gattolandia _targetWorld ) 
    {
        transform.parent = _world.transform;
        transform.position = pos;
        world = _world;
        targetWorld = _targetWorld;
        // Reset here so each activation gets three pulses.
        countdown = 3;
        gameObject.layer = LayerMask.NameToLayer( world.name );
        explosion.layer = LayerMask.NameToLayer( world.name );
        StartCoroutine( CountdownCoroutine() );
    }
    private int countdown = 3;
    private IEnumerator CountdownCoroutine()
    {
        while ( countdown > 0 )
        {
            // The time to return to normal size shrinks as the count drops: 1/3 s, then 1/2 s,
            // then 1 s, against a fixed 0.8 s wait per pulse.
            float _timeleft = 1f/countdown;
            GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.magenta );
            GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
            transform.DOScale( Vector3.one * 2, 0.1f ).OnComplete( () =>
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black );
                transform.DOScale( Vector3.one, _timeleft ).SetEase( Ease.InOutQuad );
            } );
            yield return new WaitForSeconds( 0.8f );
            countdown -- ;
        }
        // Assigning the parent keeps the world position, so the local offset is saved and restored
        // to land at the matching spot in the target world.
        Vector3 offset = transform.localPosition;
        gameObject.layer    = LayerMask.NameToLayer(targetWorld.name);
        explosion.layer     = LayerMask.NameToLayer(targetWorld.name);
        gameObject.transform.parent = targetWorld.transform;
        transform.localPosition = offset;
        // Stops the last pulse's 1 s scale tween, which is still running after the 0.8 s wait,
        // before the shrink starts.
        transform.DOKill();
        yield return new WaitForSeconds(0.1f);
        transform.DOScale( Vector3.one/5, 0.9f ).OnComplete( () =>
        {
            transform.DOScale( Vector3.one*1.5f, 0.1f ).SetEase( Ease.InOutQuad );
        } );
        GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.magenta );
        yield return new WaitForSeconds(1);
        Destroy( GetComponent<Renderer>() );
        explosion.SetActive( true );
        transform.DOScale(Vector3.one*2, .2f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(.2f);
        explosion.SetActive( false );
        yield return new WaitForSeconds(.2f);
        transform.DOScale(Vector3.one*2, .2f).SetEase(Ease.InOutQuad);
        explosion.SetActive( true );
        yield return new WaitForSeconds(0.35f);
        Destroy( gameObject );
    }
}
