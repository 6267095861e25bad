// Stand-in for the render pipeline's volume parameters.
namespace UnityEngine.Rendering
{
    /// <summary>
    /// Holds one value and an override flag; the clamped float kind clamps each assigned value,
    /// Override included.
    /// </summary>
    public class VolumeParameter<T>
    {
        protected T current;
        public bool overrideState;
        public VolumeParameter(T value) { current = value; }
        public virtual T value { get => current; set => current = value; }

        // Sets the value and marks it overridden.
        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        public static implicit operator T(VolumeParameter<T> p) => p.value;
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        readonly float min, max;
        public ClampedFloatParameter(float value, float min, float max) : base(value) { this.min = min; this.max = max; }
        public override float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value) : base(value) { }
    }
}
