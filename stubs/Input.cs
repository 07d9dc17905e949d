// Stand-in for Unity's Input System (InputAction) and for the joypad it reads: the host moves the
// stick and presses buttons, named by their control paths such as "<Gamepad>/buttonSouth".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public readonly string name;
        internal readonly string binding;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            this.binding = binding;
            Joypad.actions.Add(this);
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>
        /// Takes the action out of the input system; it is not performed again.
        /// </summary>
        public void Dispose()
        {
            enabled = false;
            Joypad.actions.Remove(this);
        }

        /// <summary>
        /// The value of the bound control while the action is enabled, else the default.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct =>
            enabled && binding == Joypad.leftStickPath && Joypad.leftStick is TValue value ? value : default;

        internal void Perform() => performed?.Invoke(new CallbackContext());

        public struct CallbackContext
        {
        }
    }

    public static class Joypad
    {
        public const string leftStickPath = "<Gamepad>/leftStick";
        internal static readonly List<InputAction> actions = new List<InputAction>();
        public static Vector2 leftStick;

        /// <summary>
        /// Performs the actions bound to the control that are enabled when the press begins; an
        /// action that a handler enables during it does not get the same press.
        /// </summary>
        public static void Press(string controlPath)
        {
            foreach (InputAction action in actions.Where(a => a.enabled && a.binding == controlPath).ToList())
                action.Perform();
        }

        internal static void Clear()
        {
            actions.Clear();
            leftStick = Vector2.zero;
        }
    }
}
