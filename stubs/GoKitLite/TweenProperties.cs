// Stand-in for the tween kit's property tweens: tween a named float or Vector2 property/field of any object by reflection.
using System;
using System.Reflection;
using UnityEngine;

namespace Prime31.GoKitLite
{
    public abstract class TweenPropertyLite
    {
        internal readonly object target;
        protected readonly bool isRelative;
        private readonly PropertyInfo property;
        private readonly FieldInfo field;

        protected TweenPropertyLite(object target, string propertyName, bool isRelative)
        {
            this.target = target;
            this.isRelative = isRelative;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            property = target.GetType().GetProperty(propertyName, flags);
            if (property == null) field = target.GetType().GetField(propertyName, flags);
            if (property == null && field == null)
                throw new ArgumentException("no property or field '" + propertyName + "' on " + target.GetType().Name);
        }

        protected object getValue() { return property != null ? property.GetValue(target, null) : field.GetValue(target); }

        protected void setValue(object v)
        {
            if (property != null) property.SetValue(target, v, null);
            else field.SetValue(target, v);
        }

        internal abstract void prepare();              // captures the start value
        internal abstract void apply(float progress);  // progress 0..1 (may overshoot with some easings)
    }

    public class FloatTweenPropertyLite : TweenPropertyLite
    {
        private readonly float endValue;
        private float from, to;

        public FloatTweenPropertyLite(object target, string propertyName, float endValue, bool isRelative = false)
            : base(target, propertyName, isRelative) { this.endValue = endValue; }

        internal override void prepare()
        {
            from = (float)getValue();
            to = isRelative ? from + endValue : endValue;
        }

        internal override void apply(float progress) { setValue(progress >= 1f ? to : from + (to - from) * progress); }
    }

    public class Vector2TweenPropertyLite : TweenPropertyLite
    {
        private readonly Vector2 endValue;
        private Vector2 from, to;

        public Vector2TweenPropertyLite(object target, string propertyName, Vector2 endValue, bool isRelative = false)
            : base(target, propertyName, isRelative) { this.endValue = endValue; }

        internal override void prepare()
        {
            from = (Vector2)getValue();
            to = isRelative ? from + endValue : endValue;
        }

        internal override void apply(float progress) { setValue(progress >= 1f ? to : from + (to - from) * progress); }
    }
}
