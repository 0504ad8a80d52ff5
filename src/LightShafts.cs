/*
 * Sways a sprite about Z by up to mag degrees on a cosine of time and pulses its alpha above the
 * original by up to 0.1; offset keeps copies out of step.
 */
using UnityEngine;

public class LightShafts : MonoBehaviour
{
    public float frequency = 10f;
    public float mag = 1f;
    public float offset;

    Quaternion _originalRotation;
    Color _originalColor;
    SpriteRenderer _spriteRenderer;

    void Start()
    {
        _originalRotation = transform.rotation;
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _originalColor = _spriteRenderer.color;
    }

    void Update()
    {
        float rot = Mathf.Cos(Time.time * frequency + offset) * mag;
        // Angles are added to the rotation captured in Start, so the sway stays centred on it.
        transform.rotation = Quaternion.Euler(_originalRotation.eulerAngles + new Vector3(0, 0, rot));
        Color c = new Color(_originalColor.r, _originalColor.g, _originalColor.b, _originalColor.a + Mathf.Abs(Mathf.Sin(Time.time * .3f + offset * 10)) * .1f);
        _spriteRenderer.color = c;
    }
}
