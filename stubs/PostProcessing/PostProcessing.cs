// Stand-in for Unity's post-processing stack (no renderer): a volume's profile holds effect
// settings whose parameters keep the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile
    {
        public readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting;
        }
    }

    public class PostProcessEffectSettings : Object
    {
    }

    public class FloatParameter
    {
        public float value;
    }

    public class ColorGrading : PostProcessEffectSettings
    {
        public readonly FloatParameter postExposure = new FloatParameter();
    }

    public class AmbientOcclusion : PostProcessEffectSettings
    {
        public readonly FloatParameter intensity = new FloatParameter();
    }
}
