// Stand-in for InControl: action sets bound to device controls, keyboard profiles, host-pressed pads, rebinding.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		/// <summary>
		/// Only these controls exist here; InControl's InputControlType names many more, such as
		/// the analog sticks and triggers.
		/// </summary>
		Action1, Action2, Action3, Action4, LeftTrigger, RightTrigger, LeftBumper, RightBumper, Command,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, DPadUp, DPadDown, DPadLeft, DPadRight
	}

	/// <summary>
	/// Only Escape, Space, Return and the letters exist here; InControl's Key enum covers the whole
	/// keyboard, digits and modifiers included.
	/// </summary>
	public enum Key { Escape, Space, Return, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public enum BindingSourceRejectionType { DuplicateBindingOnAction }

	public class InputControl
	{
		public bool IsPressed { get; internal set; }
		public bool LastState { get; internal set; }
		public bool WasPressed { get { return IsPressed && !LastState; } }
	}

	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None");
		public string Name { get; protected set; }
		readonly InputControl[] m_Controls = new InputControl[Enum.GetValues(typeof(InputControlType)).Length];
		readonly bool[] m_Set = new bool[Enum.GetValues(typeof(InputControlType)).Length];

		public InputDevice(string name)
		{
			Name = name;
			for (int i = 0; i < m_Controls.Length; i++) m_Controls[i] = new InputControl();
		}

		public InputControl GetControl(InputControlType type) { return m_Controls[(int)type]; }

		// Host side: holds or releases a control; read at the next InputManager update.
		public void SetControl(InputControlType type, bool pressed) { m_Set[(int)type] = pressed; }

		protected virtual bool Read(InputControlType type) { return m_Set[(int)type]; }

		// Returns true when a control went down this frame.
		internal bool Update()
		{
			bool pressed = false;
			for (int i = 0; i < m_Controls.Length; i++)
			{
				InputControl c = m_Controls[i];
				c.LastState = c.IsPressed;
				c.IsPressed = Read((InputControlType)i);
				pressed |= c.WasPressed;
			}
			return pressed;
		}
	}

	public class InputControlSource
	{
		internal KeyCode[] m_Keys;
		internal bool m_All;
		internal bool Read()
		{
			foreach (KeyCode k in m_Keys)
				if (Input.GetKey(k) != m_All) return !m_All;
			return m_All && m_Keys.Length > 0;
		}
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
	}

	public class CustomInputDeviceProfile
	{
		public string Name, Meta;
		public InputControlMapping[] ButtonMappings = new InputControlMapping[0], AnalogMappings = new InputControlMapping[0];

		// Pressed while any of the keys is held.
		protected static InputControlSource KeyCodeButton(params KeyCode[] keys) { return new InputControlSource { m_Keys = keys }; }
		// Pressed while all of the keys are held.
		protected static InputControlSource KeyCodeComboButton(params KeyCode[] keys) { return new InputControlSource { m_Keys = keys, m_All = true }; }
	}

	// A device whose controls read the keys of a profile's mappings.
	public class ProfileInputDevice : InputDevice
	{
		readonly CustomInputDeviceProfile m_Profile;

		public ProfileInputDevice(CustomInputDeviceProfile profile) : base(profile.Name) { m_Profile = profile; }

		protected override bool Read(InputControlType type)
		{
			foreach (InputControlMapping[] maps in new[] { m_Profile.ButtonMappings, m_Profile.AnalogMappings })
				if (maps != null)
					foreach (InputControlMapping m in maps)
						if (m.Target == type && m.Source != null && m.Source.Read()) return true;
			return false;
		}
	}

	public static class InputManager
	{
		static readonly List<InputDevice> s_Devices = new List<InputDevice>();
		static InputDevice s_Active;
		internal static readonly List<PlayerAction> s_Listening = new List<PlayerAction>();
		static readonly int s_KeyCount = Enum.GetValues(typeof(Key)).Length;
		internal static bool[] s_KeysNow = new bool[s_KeyCount], s_KeysLast = new bool[s_KeyCount];

		public static IList<InputDevice> Devices { get { return s_Devices.AsReadOnly(); } }

		// The device whose control went down most recently, else the first attached one.
		public static InputDevice ActiveDevice { get { return s_Active ?? (s_Devices.Count > 0 ? s_Devices[0] : InputDevice.Null); } }

		public static void AttachDevice(InputDevice device) { if (!s_Devices.Contains(device)) s_Devices.Add(device); }

		internal static void HostUpdate()
		{
			s_KeysLast = s_KeysNow;
			s_KeysNow = new bool[s_KeyCount];
			for (int i = 0; i < s_KeyCount; i++)
				s_KeysNow[i] = Enum.TryParse(((Key)i).ToString(), out KeyCode k) && Input.GetKey(k);
			foreach (InputDevice d in s_Devices)
				if (d.Update()) s_Active = d;
			// Only keyboard keys are offered while listening here, whereas InControl also listens
			// to controller inputs by default.
			foreach (PlayerAction a in s_Listening.ToArray())
				for (int i = 0; i < s_KeyCount && s_Listening.Contains(a); i++)
					if (s_KeysNow[i] && !s_KeysLast[i]) a.Found(new KeyBindingSource((Key)i));
		}

		internal static void HostReset()
		{
			s_Devices.Clear();
			s_Active = null;
			s_Listening.Clear();
			s_KeysNow = new bool[s_KeyCount];
			s_KeysLast = new bool[s_KeyCount];
		}
	}

	public abstract class BindingSource
	{
		public abstract string Name { get; }
		public abstract string DeviceName { get; }
		internal abstract object Id { get; }
		internal abstract bool State(InputDevice device, bool last);

		public override bool Equals(object o) { return o is BindingSource b && b.GetType() == GetType() && Equals(b.Id, Id); }
		public override int GetHashCode() { return Id.GetHashCode(); }
		public static bool operator ==(BindingSource a, BindingSource b) { return Equals(a, b); }
		public static bool operator !=(BindingSource a, BindingSource b) { return !Equals(a, b); }
	}

	public class KeyBindingSource : BindingSource
	{
		public Key Control { get; private set; }
		public KeyBindingSource(Key key) { Control = key; }
		public override string Name { get { return Control.ToString(); } }
		public override string DeviceName { get { return "Keyboard"; } }
		internal override object Id { get { return Control; } }
		internal override bool State(InputDevice device, bool last) { return (last ? InputManager.s_KeysLast : InputManager.s_KeysNow)[(int)Control]; }
	}

	public class DeviceBindingSource : BindingSource
	{
		public InputControlType Control { get; private set; }
		public DeviceBindingSource(InputControlType control) { Control = control; }
		public override string Name { get { return Control.ToString(); } }
		public override string DeviceName { get { return "Controller"; } }
		internal override object Id { get { return Control; } }
		internal override bool State(InputDevice device, bool last) { InputControl c = device.GetControl(Control); return last ? c.LastState : c.IsPressed; }
	}

	public class BindingListenOptions
	{
		/// <summary>
		/// Not read in this stub, so any controller inputs are never offered whatever its value; in
		/// InControl it decides whether unrecognized controllers can supply bindings.
		/// </summary>
		public bool IncludeUnknownControllers;
		public int MaxAllowedBindings;
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public Action<PlayerAction, BindingSource> OnBindingAdded;
		public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
	}

	public class PlayerActionSet
	{
		public InputDevice Device;
		public BindingListenOptions ListenOptions = new BindingListenOptions();
		internal InputDevice ActiveDevice { get { return Device ?? InputManager.ActiveDevice; } }

		public PlayerAction CreatePlayerAction(string name) { return new PlayerAction(name, this); }
		public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive) { return new PlayerOneAxisAction(negative, positive); }
		public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction left, PlayerAction right, PlayerAction down, PlayerAction up) { return new PlayerTwoAxisAction(left, right, down, up); }
	}

	public class PlayerAction
	{
		public string Name { get; private set; }
		internal PlayerActionSet Owner { get; private set; }
		public List<BindingSource> Bindings = new List<BindingSource>();

		internal PlayerAction(string name, PlayerActionSet owner) { Name = name; Owner = owner; }

		public void AddDefaultBinding(InputControlType control)
		{
			BindingSource b = new DeviceBindingSource(control);
			if (!Bindings.Contains(b)) Bindings.Add(b);
		}

		internal bool State(bool last)
		{
			InputDevice d = Owner.ActiveDevice;
			foreach (BindingSource b in Bindings)
				if (b.State(d, last)) return true;
			return false;
		}

		public bool IsPressed { get { return State(false); } }
		public bool WasPressed { get { return State(false) && !State(true); } }
		/// <summary>
		/// Always 0 or 1 here, because each binding is read as on or off; InControl reports analog
		/// values from 0 to 1 for sticks and triggers.
		/// </summary>
		public float Value { get { return State(false) ? 1f : 0f; } }
		internal float LastValue { get { return State(true) ? 1f : 0f; } }
		public static implicit operator bool(PlayerAction a) { return !ReferenceEquals(a, null) && a.IsPressed; }

		// While listening, each key that goes down is offered to ListenOptions.OnBindingFound.
		public bool IsListeningForBinding { get { return InputManager.s_Listening.Contains(this); } }
		public void ListenForBinding() { if (!IsListeningForBinding) InputManager.s_Listening.Add(this); }
		public void StopListeningForBinding() { InputManager.s_Listening.Remove(this); }

		internal void Found(BindingSource binding)
		{
			BindingListenOptions o = Owner.ListenOptions;
			if (o.OnBindingFound != null && !o.OnBindingFound(this, binding)) return;
			if (Bindings.Contains(binding))
			{
				if (o.OnBindingRejected != null) o.OnBindingRejected(this, binding, BindingSourceRejectionType.DuplicateBindingOnAction);
				return;
			}
			// When full, the oldest binding makes room.
			if (o.MaxAllowedBindings > 0 && Bindings.Count >= o.MaxAllowedBindings) Bindings.RemoveAt(0);
			Bindings.Add(binding);
			StopListeningForBinding();
			if (o.OnBindingAdded != null) o.OnBindingAdded(this, binding);
		}
	}

	public class PlayerOneAxisAction
	{
		readonly PlayerAction m_Negative, m_Positive;
		internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive) { m_Negative = negative; m_Positive = positive; }

		public float Value { get { return m_Positive.Value - m_Negative.Value; } }
		float LastValue { get { return m_Positive.LastValue - m_Negative.LastValue; } }
		public bool IsPressed { get { return Value != 0f; } }
		public bool WasPressed { get { return Value != 0f && LastValue == 0f; } }
	}

	public class PlayerTwoAxisAction
	{
		readonly PlayerAction m_Left, m_Right, m_Down, m_Up;
		internal PlayerTwoAxisAction(PlayerAction left, PlayerAction right, PlayerAction down, PlayerAction up) { m_Left = left; m_Right = right; m_Down = down; m_Up = up; }

		public float X { get { return m_Right.Value - m_Left.Value; } }
		public float Y { get { return m_Up.Value - m_Down.Value; } }
		public Vector2 Value { get { return new Vector2(X, Y); } }
	}
}
