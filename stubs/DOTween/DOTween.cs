// Stand-in for DOTween (DG.Tweening): value tweens and sequences stepped once a frame by the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public class Tween
	{
		internal object m_Target, m_Id;
		internal float m_Duration, m_Time;
		internal bool m_SpeedBased, m_Independent, m_Started, m_Playing = true;
		internal Action m_Begin, m_Rewind;
		internal Action<float> m_Set;

		public Tween SetId(object id) { m_Id = id; return this; }
		// The duration becomes a speed in units per second.
		public Tween SetSpeedBased(bool isSpeedBased = true) { m_SpeedBased = isSpeedBased; return this; }

		// Advances by dt; returns the time left over once complete, or -1 while running. The small margin
		// lets 60 steps of 1/60 s finish a 1 s tween despite float rounding.
		internal virtual float Step(float dt)
		{
			if (!m_Started) { m_Started = true; if (m_Begin != null) m_Begin(); }
			m_Time += dt;
			if (m_Time >= m_Duration - 1e-5f) { if (m_Set != null) m_Set(1f); return Math.Max(0f, m_Time - m_Duration); }
			if (m_Set != null) m_Set(m_Time / m_Duration);
			return -1f;
		}

		internal virtual void Rewind() { if (m_Started && m_Rewind != null) m_Rewind(); }
	}

	public class Sequence : Tween
	{
		internal List<Tween> m_Items = new List<Tween>();
		internal int m_Index;

		public Sequence Append(Tween t) { DOTween.s_Tweens.Remove(t); m_Items.Add(t); return this; }
		public Sequence AppendInterval(float interval) { m_Items.Add(new Tween { m_Duration = interval }); return this; }
		public Sequence AppendCallback(TweenCallback callback) { m_Items.Add(new Tween { m_Set = f => callback() }); return this; }

		internal override float Step(float dt)
		{
			m_Started = true;
			for (; m_Index < m_Items.Count; m_Index++)
			{
				dt = m_Items[m_Index].Step(dt);
				if (dt < 0f) return -1f;
			}
			return dt;
		}

		internal override void Rewind() { for (int i = m_Items.Count - 1; i >= 0; i--) m_Items[i].Rewind(); }
	}

	public static class DOTween
	{
		internal static List<Tween> s_Tweens = new List<Tween>();
		public static bool defaultTimeScaleIndependent;

		static T Add<T>(T t) where T : Tween { t.m_Independent = defaultTimeScaleIndependent; s_Tweens.Add(t); return t; }

		internal static Tween Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
		{
			Tween t = new Tween { m_Target = target, m_Duration = duration };
			T start = default(T);
			t.m_Begin = () => { start = get(); if (t.m_SpeedBased) t.m_Duration = duration > 0f ? distance(start, end) / duration : 0f; };
			// Values move linearly here; real DOTween eases tweens by default, with OutQuad.
			t.m_Set = f => set(lerp(start, end, f));
			t.m_Rewind = () => set(start);
			return Add(t);
		}

		public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => Mathf.Abs(b - a));
		}

		public static Tween ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
		{
			return To(() => getter().a, x => { Color c = getter(); c.a = x; setter(c); }, endValue, duration);
		}

		internal static Tween ColorTo(object target, Func<Color> get, Action<Color> set, Color end, float duration)
		{
			return Make(target, get, set, end, duration, Color.Lerp, (a, b) => Mathf.Sqrt((a.r - b.r) * (a.r - b.r) + (a.g - b.g) * (a.g - b.g) + (a.b - b.b) * (a.b - b.b) + (a.a - b.a) * (a.a - b.a)));
		}

		internal static Tween FloatTo(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			Tween t = To(get, set, end, duration);
			t.m_Target = target;
			return t;
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		static List<Tween> Matching(object targetOrId)
		{
			return s_Tweens.FindAll(t => Equals(t.m_Id, targetOrId) || (t.m_Target != null && ReferenceEquals(t.m_Target, targetOrId)));
		}

		// Matches the id or the target; complete jumps to the end first.
		public static void Kill(object targetOrId, bool complete = false)
		{
			foreach (Tween t in Matching(targetOrId))
			{
				s_Tweens.Remove(t);
				if (complete) t.Step(float.PositiveInfinity);
			}
		}

		// Puts the value back where the tween started and stops it (it is killed).
		public static void Rewind(object targetOrId, bool includeDelay = true)
		{
			// includeDelay is ignored here, as these tweens have no delay.
			foreach (Tween t in Matching(targetOrId)) { s_Tweens.Remove(t); t.Rewind(); }
		}

		public static void PauseAll() { foreach (Tween t in s_Tweens) t.m_Playing = false; }
		public static void PlayAll() { foreach (Tween t in s_Tweens) t.m_Playing = true; }

		internal static void HostUpdate()
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.m_Playing || !s_Tweens.Contains(t)) continue;
				if ((t.m_Target is UnityEngine.Object o && !o) || t.Step(t.m_Independent ? Time.unscaledDeltaTime : Time.deltaTime) >= 0f)
					s_Tweens.Remove(t);
			}
		}

		internal static void HostReset() { s_Tweens.Clear(); defaultTimeScaleIndependent = false; }
	}

	public static class ShortcutExtensions
	{
		public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.FloatTo(target, () => target.alpha, x => target.alpha = x, endValue, duration);
		}

		public static Tween DOFade(this Graphic target, float endValue, float duration)
		{
			return DOTween.FloatTo(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration);
		}

		public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tween DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.FloatTo(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
		}
	}
}
