/*
 * A claw effect that starts in the attacker's world and strikes in the other one. Activate parents
 * it to the source world, puts the mesh renderers on that world's layer and runs DoCR. DoCR
 * animates the slide, waits, moves the object and its claw parts to the target world at the same
 * local position, and then enables the damager before destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SlashFx : MonoBehaviour
{
    public Renderer[] meshRenderers;
    public AnimationCurve mappingCurve;
    public SpriteRenderer clawSprite;
    public SpriteRenderer clawSprite2;
    public GameObject clawDamager;
    public Vector3 localScaleLeft = new Vector3(100, -100, 100);
    public Vector3 localScaleRight = new Vector3(100, 100, 100);

    public Gattolandia world = null;
    public Gattolandia targetWorld = null;

    int countdown = 1;
    public void Activate(Vector3 pos, Gattolandia _world, Gattolandia _targetWorld) {

        transform.parent = _world.transform;
        transform.position = pos;
        world = _world;
        targetWorld = _targetWorld;

        countdown = 3;
        
        foreach (Renderer m in meshRenderers)
        {
            m.gameObject.layer = LayerMask.NameToLayer(world.name);
        }

        gameObject.SetActive(true);
        Do(Vector3.right, 2f);

        
    }    

    public void Do(Vector3 direction, float speed = 2)
    {
        StartCoroutine(DoCR(speed));
    }

    IEnumerator DoCR(float speed)
    {
        clawSprite.transform.DOPunchScale(Vector3.one * 1.5f, .25f);

        
        foreach (Renderer r in meshRenderers)
        {
            r.enabled = true;
        }
        
        
        float t = 0;
        // At speed 2 the slide runs about half a second, feeding mappingCurve(t) for t from 0
        // toward 1 into each material's _Slide.
        while(t < 1) {
            foreach (Renderer r in meshRenderers)
            {
                // Reading r.material gives each renderer its own material instance, which is why
                // these are destroyed at the end.
                r.material.SetFloat("_Slide", mappingCurve.Evaluate(t));
            }
            t += Time.deltaTime * speed;
            yield return new WaitForEndOfFrame();
        }

        foreach (Renderer r in meshRenderers)
        {
            r.enabled = false;
        }

        yield return new WaitForSeconds(1f);

        Vector3 originalLocalPosition = transform.localPosition;
        
        // Switch LAYER
        foreach (Renderer m in meshRenderers)
        {
            m.gameObject.layer = LayerMask.NameToLayer(world.name);
        }
        clawSprite2.gameObject.layer = LayerMask.NameToLayer(targetWorld.name);
        clawSprite.gameObject.layer = LayerMask.NameToLayer(targetWorld.name);
        clawDamager.gameObject.layer = LayerMask.NameToLayer(targetWorld.name);
        // Assigning parent keeps the world position, so the saved local position is reapplied to
        // place the claw at the same spot under the target world.
        gameObject.transform.parent = targetWorld.transform;
        transform.localPosition = originalLocalPosition;


        
        clawSprite2.gameObject.SetActive(true);
        clawDamager.transform.DOPunchScale(Vector3.one * 1.25f, .25f).SetEase(Ease.InOutBounce);

        yield return new WaitForSeconds(.5f);
        
        // The damager becomes active only 0.5 s after the move, following the first punch.
        clawDamager.gameObject.SetActive(true);
        clawDamager.transform.DOPunchScale(Vector3.one * 2f, .25f).SetEase(Ease.InOutBounce);
        yield return new WaitForSeconds(.25f);

        // Whole effect lives about 1.5 s after the slide, then destroys itself and its material copies.
        foreach (Renderer r in meshRenderers)
        {
            Destroy(r.material);
        }
        Destroy(gameObject);
    }
}
