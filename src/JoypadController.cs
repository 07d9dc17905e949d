using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, in the plain form of what the Input System generates from the action
/// asset: the Player map holds the stick and the four buttons of the joypad.
/// </summary>
public class JoypadController
{
    public class PlayerActions
    {
        public readonly InputAction Move = new InputAction("Move", binding: "<Gamepad>/leftStick");
        public readonly InputAction Fire = new InputAction("Fire", binding: "<Gamepad>/buttonWest");
        public readonly InputAction Jump = new InputAction("Jump", binding: "<Gamepad>/buttonSouth");
        public readonly InputAction InCar = new InputAction("InCar", binding: "<Gamepad>/buttonEast");
        public readonly InputAction Actions = new InputAction("Actions", binding: "<Gamepad>/buttonNorth");

        public void Enable()
        {
            Move.Enable();
            Fire.Enable();
            Jump.Enable();
            InCar.Enable();
            Actions.Enable();
        }

        public void Disable()
        {
            Move.Disable();
            Fire.Disable();
            Jump.Disable();
            InCar.Disable();
            Actions.Disable();
        }

        public void Dispose()
        {
            Move.Dispose();
            Fire.Dispose();
            Jump.Dispose();
            InCar.Dispose();
            Actions.Dispose();
        }
    }

    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.Enable();
    }

    public void Disable()
    {
        Player.Disable();
    }

    /// <summary>
    /// Releases the actions, with the handlers subscribed to them, when the owner is destroyed.
    /// </summary>
    public void Dispose()
    {
        Player.Dispose();
    }
}
