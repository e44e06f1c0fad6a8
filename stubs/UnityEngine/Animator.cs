// Stand-in for UnityEngine Animator: host-defined timed states, StateMachineBehaviour callbacks, parameters.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimatorState
	{
		public string name, next;
		public int nameHash;
		public float length;
		public StateMachineBehaviour[] behaviours;
	}

	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorState> states = new List<AnimatorState>();
		public AnimatorState AddState(string name, float length, string next = null, params StateMachineBehaviour[] behaviours)
		{
			var s = new AnimatorState { name = name, nameHash = Animator.StringToHash(name), length = length, next = next, behaviours = behaviours };
			states.Add(s);
			return s;
		}
		internal AnimatorState Find(int hash) => states.Find(s => s.nameHash == hash);
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime, length;
		public int shortNameHash;
		/// <summary>
		/// Only the short state name is compared here, unlike Unity, whose IsName also matches the
		/// full path of layer and state name.
		/// </summary>
		public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
		internal StateMachineBehaviour HostClone() => (StateMachineBehaviour)MemberwiseClone();
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		public float speed = 1f;
		AnimatorState m_State, m_Pending;
		float m_Time, m_PendingTime;
		bool m_Started, m_Busy;
		Dictionary<AnimatorState, StateMachineBehaviour[]> m_Behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
		readonly Dictionary<int, float> m_Params = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => m_Controller;
			set { m_Controller = value; m_State = null; m_Started = false; m_Behaviours.Clear(); }
		}

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		/// <summary>
		/// layerIndex is ignored and the single current state is always reported, unlike Unity,
		/// which reports the state of the layer asked for.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info();

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			var s = m_Controller != null ? m_Controller.Find(stateNameHash) : null;
			if (s == null) { Debug.LogWarning("Animator.Play: state could not be found on " + name); return; }
			bool keep = float.IsNegativeInfinity(normalizedTime);
			if (s == m_State && keep) return;
			Enter(s, keep ? 0f : normalizedTime);
		}

		public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value ? 1f : 0f;
		public bool GetBool(string name) => Param(StringToHash(name)) != 0f;
		float Param(int id) => m_Params.TryGetValue(id, out var v) ? v : 0f;

		AnimatorStateInfo Info() => m_State == null ? default : new AnimatorStateInfo { normalizedTime = m_Time, length = m_State.length, shortNameHash = m_State.nameHash };

		// disabled or deactivated (a pooled object too): like Unity it starts over from the default state
		void OnDisable() { m_Started = false; m_State = null; m_Time = 0f; }

		StateMachineBehaviour[] Behaviours(AnimatorState s)
		{
			if (!m_Behaviours.TryGetValue(s, out var b))
				m_Behaviours[s] = b = System.Array.ConvertAll(s.behaviours ?? new StateMachineBehaviour[0], x => x.HostClone());
			return b;
		}

		void Enter(AnimatorState s, float t)
		{
			if (m_Busy) { m_Pending = s; m_PendingTime = t; return; }
			m_Busy = true;
			try
			{
				while (s != null)
				{
					m_Started = true;
					if (m_State != null) { var info = Info(); foreach (var b in Behaviours(m_State)) b.OnStateExit(this, info, 0); }
					m_State = s;
					m_Time = t;
					var enter = Info();
					foreach (var b in Behaviours(s)) b.OnStateEnter(this, enter, 0);
					s = m_Pending; t = m_PendingTime; m_Pending = null;
				}
			}
			finally { m_Busy = false; }
		}

		internal static void HostUpdate(float dt)
		{
			foreach (var a in Host.All<Animator>())
			{
				if (a == null || !a.enabled || !a.gameObject.activeInHierarchy || a.m_Controller == null || a.m_Controller.states.Count == 0) continue;
				if (!a.m_Started) a.Enter(a.m_Controller.states[0], 0f);
				var s = a.m_State;
				a.m_Time = s.length > 0f ? a.m_Time + dt * a.speed / s.length : Mathf.Max(a.m_Time, 1f);
				if (a.m_Time >= 1f && s.next != null)
				{
					var n = a.m_Controller.Find(StringToHash(s.next));
					if (n != null) a.Enter(n, 0f);
				}
			}
		}
	}
}
