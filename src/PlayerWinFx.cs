/*
 * Plays the win effect each time this object is enabled. It shows the victory text and its shadow,
 * and shakes the artigliata sprite and its shadow for half a second. It also punch-scales both
 * texts for five seconds.
 */
using UnityEngine;
using DG.Tweening;
using TMPro ;

public class PlayerWinFx : MonoBehaviour
{
    public SpriteRenderer    artigliata;
    public SpriteRenderer    artigliataShadow;
    public TextMeshPro       testoVittoria;
    public TextMeshPro       testoVittoriaShadow;

    private void OnEnable()
    {
        testoVittoria.gameObject.SetActive( true );
        testoVittoriaShadow.gameObject.SetActive( true );
        artigliata.transform.DOShakePosition( 0.5f, 1, 10, 90, false, true );
        artigliataShadow.transform.DOShakePosition( 0.5f, 1, 10, 90, false, true );
        testoVittoria.gameObject.SetActive(true);
        testoVittoria.transform.DOPunchScale( Vector3.one * 1.25f, 5f, 10, 1f );
        testoVittoriaShadow.gameObject.SetActive(true);
        testoVittoriaShadow.transform.DOPunchScale( Vector3.one * 1.25f, 5f, 10, 1f );

    }
}
