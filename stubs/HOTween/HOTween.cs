// Stand-in for HOTween (Holoville.HOTween): tweens of Vector3, Color and float properties or fields by reflection,
// stepped each frame by the HOTween behaviour on a hidden DontDestroyOnLoad object it creates.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core {
	/// <summary>
	/// Unlike the real type, this one has no implicit conversion back to Vector2.
	/// </summary>
	public class TweenDelegate {
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween {
	public enum EaseType { Linear, EaseInCubic, EaseOutCubic, EaseOutQuad, EaseOutElastic }

	public class TweenParms {
		internal readonly List<(string name, object value)> props = new List<(string, object)>();
		internal EaseType ease = EaseType.EaseOutQuad; // HOTween's default ease
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;
		public TweenParms Prop(string propName, object endVal) { props.Add((propName, endVal)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
	}

	public class Tweener {
		class Channel { public PropertyInfo prop; public FieldInfo field; public Type type; public object end; public float[] from, to; }
		internal readonly object target;
		internal bool killed;
		readonly float duration;
		readonly TweenParms parms;
		readonly List<Channel> channels = new List<Channel>();
		float elapsed;
		bool started;

		internal Tweener(object target, float duration, TweenParms parms) {
			this.target = target; this.duration = duration; this.parms = parms;
			foreach (var p in parms.props) {
				var c = new Channel { prop = target.GetType().GetProperty(p.name, BindingFlags.Public | BindingFlags.Instance), end = p.value };
				if (c.prop == null) c.field = target.GetType().GetField(p.name, BindingFlags.Public | BindingFlags.Instance);
				c.type = c.prop != null ? c.prop.PropertyType : c.field != null ? c.field.FieldType : null;
				if (c.type == null) throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field " + p.name);
				if (c.type != p.value.GetType()) throw new ArgumentException("HOTween: " + p.name + " is a " + c.type.Name + ", not a " + p.value.GetType().Name);
				Parts(p.value);
				channels.Add(c);
			}
		}

		internal bool TargetGone { get { var o = target as UnityEngine.Object; return (object)o != null && o == null; } }
		internal void Complete() { if (parms.onComplete != null) parms.onComplete(); }

		// Advances by dt; true once the tween has reached its end values. Start values are read when the delay is over.
		internal bool Step(float dt) {
			elapsed += dt;
			if (elapsed < parms.delay) return false;
			if (!started) {
				started = true;
				foreach (var c in channels) {
					c.from = Parts(c.prop != null ? c.prop.GetValue(target) : c.field.GetValue(target));
					c.to = Parts(c.end);
				}
			}
			float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - parms.delay) / duration);
			float k = Ease(parms.ease, t);
			foreach (var c in channels) {
				var v = new float[c.from.Length];
				for (int i = 0; i < v.Length; i++) v[i] = c.from[i] + (c.to[i] - c.from[i]) * k;
				object value = Make(c.type, v);
				if (c.prop != null) c.prop.SetValue(target, value); else c.field.SetValue(target, value);
			}
			return t >= 1f;
		}

		static float Ease(EaseType e, float t) {
			switch (e) {
				case EaseType.Linear: return t;
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseOutCubic: t -= 1f; return t * t * t + 1f;
				case EaseType.EaseOutElastic: return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
				default: return t * (2f - t);
			}
		}

		static float[] Parts(object v) {
			if (v is float f) return new[] { f };
			if (v is Vector3 a) return new[] { a.x, a.y, a.z };
			if (v is Color c) return new[] { c.r, c.g, c.b, c.a };
			throw new ArgumentException("HOTween: cannot tween a " + v.GetType().Name);
		}

		static object Make(Type t, float[] p) {
			if (t == typeof(float)) return p[0];
			if (t == typeof(Vector3)) return new Vector3(p[0], p[1], p[2]);
			return new Color(p[0], p[1], p[2], p[3]);
		}
	}

	public class HOTween : MonoBehaviour {
		static readonly List<Tweener> tweens = new List<Tweener>();
		static HOTween runner;

		static HOTween() { StandIn.WorldReset += () => tweens.Clear(); }

		public static Tweener To(object target, float duration, string propName, object endVal) {
			return To(target, duration, new TweenParms().Prop(propName, endVal));
		}

		public static Tweener To(object target, float duration, TweenParms parms) {
			var t = new Tweener(target, duration, parms);
			if (runner == null) {
				var go = new GameObject("HOTween");
				runner = go.AddComponent<HOTween>();
				DontDestroyOnLoad(go);
			}
			tweens.Add(t);
			return t;
		}

		// Stops every tween of target where it is, without calling OnComplete; returns how many.
		public static int Kill(object target) {
			int n = 0;
			foreach (var t in tweens) if (t.target == target) { t.killed = true; n++; }
			tweens.RemoveAll(t => t.killed);
			return n;
		}

		void Update() {
			if (this != runner) return;
			foreach (var t in tweens.ToArray()) {
				if (t.killed) continue;
				bool gone = t.TargetGone;
				if (gone || t.Step(Time.deltaTime)) {
					t.killed = true;
					tweens.Remove(t);
					if (!gone) t.Complete();
				}
			}
		}
	}
}
