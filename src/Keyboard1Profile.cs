/*
 * Makes keyboard keys act as one controller device by mapping each key onto a standard InControl
 * control. The Target controls match the ones ControlBindings binds by default, so keyboard input
 * reaches the same actions a gamepad does. Buttons go in one table and movement keys in another,
 * which feed the left-stick directions.
 */
using UnityEngine;
using InControl;

public class Keyboard1Profile : CustomInputDeviceProfile {
        public Keyboard1Profile()
        {
            Name = "Player 1 - Keyboard";
            Meta = "Player one keyboard controls";

            // Each mapping sends its key or keys to the Target control; with two keys, as for
            // Jump, either one presses it. The Ping entry's combo source needs every listed key
            // held, and with one key that is just Right Shift.
            ButtonMappings = new[] {
                new InputControlMapping {
                    // The Handle names the mapping; the Target is what counts, since
                    // ControlBindings binds Jump to Action1.
                    Handle = "Jump",
                    // InControl has pre-configured input controls to look for
                    Target = InputControlType.Action1,
                    Source = KeyCodeButton(KeyCode.Period, KeyCode.Return)
                },
                new InputControlMapping {
                    Handle = "Use",
                    Target = InputControlType.Action2,
                    Source = KeyCodeButton(KeyCode.Slash, KeyCode.Escape)
                },
                new InputControlMapping {
                    Handle = "Attack",
                    Target = InputControlType.Action3,
                    Source = KeyCodeButton(KeyCode.Comma)
                },
                new InputControlMapping {
                    Handle = "Stealth",
                    Target = InputControlType.RightTrigger,
                    Source = KeyCodeButton(KeyCode.LeftShift)
                },
                new InputControlMapping {
                    Handle = "Ping",
                    Target = InputControlType.LeftTrigger,
                    Source = KeyCodeComboButton(KeyCode.RightShift)
                },
                new InputControlMapping {
                    Handle = "Capture",
                    Target = InputControlType.Action4,
                    Source = KeyCodeButton(KeyCode.Space)
                },
                new InputControlMapping {
                    Handle = "Reminder",
                    Target = InputControlType.LeftBumper,
                    Source = KeyCodeButton(KeyCode.Q)
                },
                new InputControlMapping {
                    Handle = "ShowItem",
                    Target = InputControlType.RightBumper,
                    Source = KeyCodeButton(KeyCode.E)
                },
                new InputControlMapping {
                    Handle = "Start",
                    Target = InputControlType.Command,
                    Source = KeyCodeButton(KeyCode.P)
                }
            };

            // Movement keys map onto the four left-stick directions, so W, S, A and D drive the
            // same Up, Down, Left and Right actions as the stick and the d-pad.
            AnalogMappings = new[] {
                new InputControlMapping {
                    Handle = "Move Up",
                    Target = InputControlType.LeftStickUp,
                    Source = KeyCodeButton(KeyCode.W)
                },
                new InputControlMapping {
                    Handle = "Move Down",
                    Target = InputControlType.LeftStickDown,
                    Source = KeyCodeButton(KeyCode.S)
                },
                new InputControlMapping {
                    Handle = "Move Left",
                    Target = InputControlType.LeftStickLeft,
                    Source = KeyCodeButton(KeyCode.A)
                },
                new InputControlMapping {
                    Handle = "Move Right",
                    Target = InputControlType.LeftStickRight,
                    Source = KeyCodeButton(KeyCode.D)
                }
            };
        }
}
