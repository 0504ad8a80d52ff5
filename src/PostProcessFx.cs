/*
 * Makes the volume's color grading exposure and ambient occlusion flicker with sums of sines; a
 * setting missing from the profile stays null and is skipped.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessFx : MonoBehaviour
{
    public PostProcessVolume volume;
    public ColorGrading colorGrading;
    public AmbientOcclusion ambientOcclusion;
    
    void Start()
    {
        volume.profile.TryGetSettings(out colorGrading);
        volume.profile.TryGetSettings(out ambientOcclusion);
    }


    void Update()
    {

        // Exposure stays within 1.3 ± 0.09, and occlusion within 0.73 to 0.89.
        if(colorGrading) colorGrading.postExposure.value = 1.3f + Mathf.Cos(Time.time * 10) * (.1f + Mathf.Sin(Time.time*5) * 0.2f) * .3f;
        if(ambientOcclusion) ambientOcclusion.intensity.value = 0.73f + Mathf.Abs(Mathf.Cos(Time.time * 10) * (.1f + Mathf.Sin(Time.time*5) * 0.2f) + Mathf.Sin(Time.time * 3 + Mathf.Cos(Time.time)) * 0.5f) * 0.2f;
    }
}
