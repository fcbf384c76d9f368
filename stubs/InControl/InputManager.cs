// Stand-in for the InControl game pad library: pads are devices that the host attaches, detaches and presses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public static class InputManager {
		static readonly List<InputDevice> devices = new List<InputDevice>();
		public static readonly IList<InputDevice> Devices = devices.AsReadOnly();
		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;

		static InputManager() {
			Engine.Resetting += () => { devices.Clear(); OnDeviceAttached = null; OnDeviceDetached = null; };
		}

		// The attached device with the latest input (the latest attached when none has any), else
		// the null device, on which nothing is ever pressed.
		public static InputDevice ActiveDevice {
			get {
				InputDevice active = InputDevice.Null;
				foreach (var d in devices) if (active == InputDevice.Null || d.LastChange >= active.LastChange) active = d;
				return active;
			}
		}

		public static void AttachDevice(InputDevice device) {
			if (device == null || device == InputDevice.Null || devices.Contains(device)) return;
			devices.Add(device);
			OnDeviceAttached?.Invoke(device);
		}

		public static void DetachDevice(InputDevice device) {
			if (devices.Remove(device)) OnDeviceDetached?.Invoke(device);
		}
	}

	public class InputDevice {
		public static readonly InputDevice Null = new InputDevice("None");
		static long changes;
		internal long LastChange;

		public string Name { get; }
		public TwoAxisInputControl Direction { get; }
		public InputControl Action1 { get; }
		public InputControl Action2 { get; }
		public InputControl Action3 { get; }
		public InputControl Action4 { get; }
		public InputControl Menu { get; }
		readonly InputControl[] buttons;

		public InputDevice(string name) {
			Name = name;
			Direction = new TwoAxisInputControl(this);
			buttons = new[] {
				Action1 = new InputControl(this), Action2 = new InputControl(this), Action3 = new InputControl(this),
				Action4 = new InputControl(this), Menu = new InputControl(this)
			};
			LastChange = ++changes;
		}

		// A pressed button of the pad, else a control that is never pressed.
		public InputControl AnyButton {
			get {
				foreach (var b in buttons) if (b.IsPressed) return b;
				return InputControl.Null;
			}
		}

		public bool MenuWasPressed => Menu.WasPressed;

		internal void Touched() { LastChange = ++changes; }
	}

	// A button. As with keys, the state the host sets holds from the next frame on, and the press or
	// release shows in WasPressed / WasReleased during that one frame.
	public class InputControl {
		public static readonly InputControl Null = new InputControl(null);
		readonly InputDevice device;
		readonly List<(int frame, bool pressed)> changes = new List<(int, bool)>();

		internal InputControl(InputDevice device) { this.device = device; }

		bool PressedIn(int frame) {
			bool pressed = false;
			foreach (var c in changes) if (c.frame <= frame) pressed = c.pressed;
			return pressed;
		}

		public bool IsPressed => PressedIn(Time.frameCount);
		public bool WasPressed => IsPressed && !PressedIn(Time.frameCount - 1);
		public bool WasReleased => !IsPressed && PressedIn(Time.frameCount - 1);

		public void SetPressed(bool value) {
			if (device == null || device == InputDevice.Null)
				throw new InvalidOperationException("The null device's controls cannot be pressed.");
			while (changes.Count >= 2 && changes[1].frame < Time.frameCount) changes.RemoveAt(0);
			changes.Add((Time.frameCount + 1, value));
			device.Touched();
		}
	}

	public class TwoAxisInputControl {
		public InputControl Left { get; }
		public InputControl Right { get; }

		internal TwoAxisInputControl(InputDevice device) {
			Left = new InputControl(device);
			Right = new InputControl(device);
		}
	}
}
