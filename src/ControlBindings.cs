/*
 * Defines the game's InControl action set: the constructor creates each named action and builds
 * the movement axes from the four direction actions, and the static factory then gives every
 * action its default controller bindings. Actions must exist before bindings can be added, so the
 * factory always constructs first and binds second. The factory also sets how rebinding by
 * listening behaves: which devices count, how many bindings an action may hold, and how Escape
 * cancels a rebind.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class ControlBindings: PlayerActionSet {
    //Below are the buttons we're using in the game
    public PlayerAction Jump;
    public PlayerAction Attack;
    public PlayerAction Use;
    public PlayerAction Stealth;
    public PlayerAction Ping;
    public PlayerAction Capture;
    public PlayerAction Reminder;
    public PlayerAction ShowItem;
    public PlayerAction Pause;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction Left;
    public PlayerAction Right;

    //Create the control axis's so we can easily read them!
    public PlayerOneAxisAction xAxis;
    public PlayerOneAxisAction yAxis;
    public PlayerTwoAxisAction direction;

    //This will handle the AI actions
    public List<PlayerAction> aiActions = new List<PlayerAction>();

    /// <summary>
    /// The axes at the end are built from the direction actions, so those four must be created
    /// before them.
    /// </summary>
    public ControlBindings() {
        //Set up the actions the AI can use
        Jump = CreatePlayerAction("Jump");
        // Only the eight non-movement actions are added to aiActions, in this order; Pause and the
        // four directions are left out.
        aiActions.Add(Jump);
        Attack = CreatePlayerAction("Attack");
        aiActions.Add(Attack);
        Stealth = CreatePlayerAction("Stealth");
        aiActions.Add(Stealth);
        Use = CreatePlayerAction("Use Item");
        aiActions.Add(Use);
        Capture = CreatePlayerAction("Capture Flag");
        aiActions.Add(Capture);
        Reminder = CreatePlayerAction("Challenge Reminder");
        aiActions.Add(Reminder);
        Ping = CreatePlayerAction("Ping/Taunt");
        aiActions.Add(Ping);
        ShowItem = CreatePlayerAction("Show Item");
        aiActions.Add(ShowItem);

        //Set up the actions for movement
        Pause = CreatePlayerAction("Pause");
        Left = CreatePlayerAction("Move Left");
        Right = CreatePlayerAction("Move Right");
        Up = CreatePlayerAction("Move Up");
        Down = CreatePlayerAction("Move Down");
        // A one-axis action reads its first action as negative and its second as positive, so Left
        // gives -1 and Right +1 on xAxis, and Down -1 and Up +1 on yAxis.
        xAxis = CreateOneAxisPlayerAction(Left, Right);
        yAxis = CreateOneAxisPlayerAction(Down, Up);
        // Combines the same four actions into one 2D vector, so Left plus Up reads as (-1, 1).
        direction = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
    }

    //Create the actions for the player
    //Bind the controls like usual
    public static ControlBindings CreateWithDefaultBindings() {
        // Bindings are added here rather than in the constructor, so a set built with plain new
        // starts with no bindings.
        ControlBindings p = new ControlBindings();

        p.Jump.AddDefaultBinding(InputControlType.Action1);
        p.Attack.AddDefaultBinding(InputControlType.Action3);
        p.Use.AddDefaultBinding(InputControlType.Action2);
        p.Stealth.AddDefaultBinding(InputControlType.RightTrigger);
        p.Ping.AddDefaultBinding(InputControlType.LeftTrigger);
        p.Capture.AddDefaultBinding(InputControlType.Action4);
        p.Reminder.AddDefaultBinding(InputControlType.LeftBumper);
        p.ShowItem.AddDefaultBinding(InputControlType.RightBumper);
        p.Pause.AddDefaultBinding(InputControlType.Command);
        // Each direction gets both a left-stick and a d-pad binding, so either one moves; the
        // other actions get one default binding each.
        p.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        p.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        p.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        p.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        p.Left.AddDefaultBinding(InputControlType.DPadLeft);
        p.Right.AddDefaultBinding(InputControlType.DPadRight);
        p.Up.AddDefaultBinding(InputControlType.DPadUp);
        p.Down.AddDefaultBinding(InputControlType.DPadDown);

        // These options apply when a player rebinds an action by listening: controllers InControl
        // does not recognise are accepted, and an action may hold at most three bindings.
        p.ListenOptions.IncludeUnknownControllers = true;
        p.ListenOptions.MaxAllowedBindings = 3;
        // Returning false discards the found input. Pressing Escape while listening stops the
        // rebind instead of binding Escape to the action, and any other input is accepted.
        p.ListenOptions.OnBindingFound = (action, binding) => {
            if(binding == new KeyBindingSource(Key.Escape)) {
                action.StopListeningForBinding();
                return false;
            }
            return true;
        };
        p.ListenOptions.OnBindingAdded += (action, binding) => {
            Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name);
        };
        p.ListenOptions.OnBindingRejected += (action, binding, reason) => {
            Debug.Log("Binding rejected... " + reason);
        };
        return p;
    }
}
