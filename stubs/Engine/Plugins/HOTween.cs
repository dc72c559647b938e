// Stand-in for the HOTween tweening library: moves named fields or properties by reflection over simulated time, advanced on EngineHost.Tick.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal float startTime;
        internal bool killed;
        internal TweenDelegate.TweenCallback onComplete;

        public bool isComplete { get; private set; }

        public virtual bool isEmpty => killed;

        /// <summary>
        /// The duration is internal here, while HOTween exposes a tween's duration publicly.
        /// </summary>
        internal abstract float duration { get; }

        public void Kill() { killed = true; }

        public void Play() { HOTween.Run(this); }

        internal abstract void Goto(float time);

        internal void Finish()
        {
            isComplete = true;
            onComplete?.Invoke();
        }
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// Only one ease exists here, where HOTween offers many, and Goto falls back to quadratic
    /// ease-out when no ease is set.
    /// </summary>
    public enum EaseType { EaseInOutCubic }

    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public interface IHOTweenComponent
    {
        void Kill();
        bool isComplete { get; }
        bool isEmpty { get; }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType? ease;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }
    }

    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly float time;
        readonly EaseType? ease;
        readonly List<MemberInfo> members = new List<MemberInfo>();
        readonly List<object> ends = new List<object>();
        object[] starts;

        public AnimationCurve easeAnimationCurve { get; set; }

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            time = duration;
            ease = parms.ease;
            onComplete = parms.onComplete;
            foreach (var p in parms.props)
            {
                MemberInfo m = Find(target.GetType(), p.Key);
                if (m == null)
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property " + p.Key);
                else
                {
                    members.Add(m);
                    ends.Add(p.Value);
                }
            }
        }

        public override bool isEmpty => killed || members.Count == 0;

        internal override float duration => time;

        internal override void Goto(float t)
        {
            if (isComplete || killed)
                return;
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            starts ??= members.ConvertAll(m => m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target)).ToArray();
            float k = time > 0 ? Math.Min(1, t / time) : 1;
            float e = easeAnimationCurve != null ? easeAnimationCurve.Evaluate(k)
                : ease == EaseType.EaseInOutCubic ? (k < 0.5f ? 4 * k * k * k : 1 - (float)Math.Pow(2 - 2 * k, 3) / 2)
                : 1 - (1 - k) * (1 - k);
            for (int i = 0; i < members.Count; i++)
            {
                object v = Mix(starts[i], ends[i], e);
                if (members[i] is PropertyInfo p)
                    p.SetValue(target, v);
                else
                    ((FieldInfo)members[i]).SetValue(target, v);
            }
            if (k >= 1)
                Finish();
        }

        static MemberInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (; type != null; type = type.BaseType)
            {
                MemberInfo m = (MemberInfo)type.GetProperty(name, flags) ?? type.GetField(name, flags);
                if (m != null)
                    return m;
            }
            return null;
        }

        static object Mix(object a, object b, float e)
        {
            float L(float x, float y) => e == 1 ? y : x + (y - x) * e;
            float Angle(float x, float y) => e == 1 ? y : x + (((y - x) % 360 + 540) % 360 - 180) * e;
            switch (a)
            {
                case float f: return L(f, Convert.ToSingle(b));
                case int i: return (int)Math.Round(L(i, Convert.ToSingle(b)));
                case Vector2 u: { var v = (Vector2)b; return new Vector2(L(u.x, v.x), L(u.y, v.y)); }
                case Vector3 u: { var v = (Vector3)b; return new Vector3(L(u.x, v.x), L(u.y, v.y), L(u.z, v.z)); }
                case Color c: { var d = (Color)b; return new Color(L(c.r, d.r), L(c.g, d.g), L(c.b, d.b), L(c.a, d.a)); }
                case Rect r: { var s = (Rect)b; return new Rect(L(r.x, s.x), L(r.y, s.y), L(r.width, s.width), L(r.height, s.height)); }
                case Quaternion q:
                    {
                        Vector3 u = q.eulerAngles, v = b is Quaternion qb ? qb.eulerAngles : (Vector3)b;
                        return Quaternion.Euler(Angle(u.x, v.x), Angle(u.y, v.y), Angle(u.z, v.z));
                    }
                default: return e < 1 ? a : b;
            }
        }
    }

    public class Sequence : ABSTweenComponent
    {
        class Part
        {
            public float at;
            public ABSTweenComponent tween;
            public TweenDelegate.TweenCallback callback;
        }

        readonly List<Part> parts = new List<Part>();

        internal override float duration
        {
            get
            {
                float d = 0;
                foreach (var p in parts)
                    d = Math.Max(d, p.at + (p.tween != null ? p.tween.duration : 0));
                return d;
            }
        }

        public float Append(IHOTweenComponent twMember) => Insert(duration, twMember);

        public float Insert(float time, IHOTweenComponent twMember)
        {
            var tween = (ABSTweenComponent)twMember;
            HOTween.running.Remove(tween);
            parts.Add(new Part { at = time, tween = tween });
            return duration;
        }

        public void AppendCallback(TweenDelegate.TweenCallback callback) { parts.Add(new Part { at = duration, callback = callback }); }

        internal IEnumerable<ABSTweenComponent> Members()
        {
            foreach (var p in parts)
                if (p.tween != null)
                    yield return p.tween;
        }

        internal override void Goto(float t)
        {
            if (isComplete || killed)
                return;
            foreach (var p in parts)
            {
                if (t < p.at)
                    continue;
                if (p.tween != null)
                    p.tween.Goto(t - p.at);
                else if (p.callback != null)
                {
                    var call = p.callback;
                    p.callback = null;
                    call();
                }
            }
            if (t >= duration)
                Finish();
        }
    }

    public static class HOTween
    {
        internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();

        /// <summary>
        /// This does nothing here, while HOTween's Init sets up its update manager. Here Run hooks
        /// Step onto EngineHost.Tick instead.
        /// </summary>
        public static void Init() { }

        public static Tweener To(object target, float duration, string propName, object endVal)
        {
            return To(target, duration, new TweenParms().Prop(propName, endVal));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            Run(tweener);
            return tweener;
        }

        public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens)
        {
            var found = new List<Tweener>();
            void Collect(ABSTweenComponent c)
            {
                if (c is Tweener t)
                {
                    if (t.target == target && !t.isComplete && !t.killed)
                        found.Add(t);
                }
                else if (includeNestedTweens)
                    foreach (var m in ((Sequence)c).Members())
                        Collect(m);
            }
            foreach (var c in running)
                Collect(c);
            return found;
        }

        internal static void Run(ABSTweenComponent tween)
        {
            if (running.Contains(tween))
                return;
            tween.startTime = Time.time;
            running.Add(tween);
            EngineHost.Tick -= Step;
            EngineHost.Tick += Step;
        }

        static void Step()
        {
            foreach (var tween in running.ToArray())
            {
                try
                {
                    tween.Goto(Time.time - tween.startTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.Kill();
                }
                if (tween.isComplete || tween.killed)
                    running.Remove(tween);
            }
        }
    }
}
