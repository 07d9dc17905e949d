/*
 * Controls a drivable car, and only the mini type reacts to input. For a mini car, enabling turns
 * on joypad input and its camera and hides the fire and jump buttons, and disabling reverses this.
 * Start records the spawn pose, puts mini cars into the disabled state and subscribes the Actions
 * input, so pressing it leaves the car and re-enables the player. FixedUpdate feeds stick input
 * into the CarController each physics step, and returnToStart restores the recorded pose.
 */
using UnityEngine;

public class CarGameController : MonoBehaviour
{
    [Tooltip("Объект позиция, куда будет добавлен игрок во время поездки")]
    public GameObject playerPos;
    [Tooltip("Объект позиця, куда ставить пользователя после того, как он выйдет из машины")]
    public GameObject outPos;
    [Tooltip("Привязанная камера, только для типа MINI")]
    public GameObject m_Camera;
    JoypadController joypad;
    [Tooltip("Определяет тип машины, у каждого типа свои правила взаимодействия")]
    public TypeCar typeCar;
    [Tooltip("Сколько необходимо собрать монет, что бы сесть в эту машину")]
    [Min(0)]
    public int countCoin;

    bool isActive = false;

    private UnityStandardAssets.Vehicles.Car.CarController carCtrl;

    Vector3 startPosition;
    Quaternion startRotation;
    private void Awake()
    {
        // The joypad is created here because Unity calls OnEnable right after Awake and it needs
        // the object; OnDestroy disposes it.
        joypad = new JoypadController();
    }

    private void OnDestroy()
    {
        joypad.Dispose();
    }
    public void OnEnable()
    {
        if (typeCar == TypeCar.mini){
            isActive = true;
            joypad.Enable();
            m_Camera.SetActive(true);

            if (JoyInterfaces.instance)
            {
                JoyInterfaces.instance.btnFire.SetActive(false);
                JoyInterfaces.instance.btnJump.SetActive(false);
            }
        }
       
    }

    public void OnDisable()
    {
        if (typeCar == TypeCar.mini)
        {
            isActive = false;
            joypad.Disable();

            if (JoyInterfaces.instance && JoyInterfaces.instance.btnFire != null && m_Camera != null)
            {
                JoyInterfaces.instance.btnFire.SetActive(true);
                JoyInterfaces.instance.btnJump.SetActive(true);
                m_Camera.SetActive(false);
            }
        }
    }
    void Start()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;

        if (typeCar == TypeCar.mini)
        {
            // Unity has already run OnEnable by now, which switched on the joypad and camera, so
            // this resets the car to inactive until the player enters.
            OnDisable();
            joypad.Player.Actions.performed += Actions_performed;
            carCtrl = GetComponent<UnityStandardAssets.Vehicles.Car.CarController>();
        }
    }

    private void Actions_performed(UnityEngine.InputSystem.InputAction.CallbackContext obj)
    {
        // Leaving the car disables its input and camera and hands control back to the player.
        OnDisable();
        PlayerController.instance.OnEnable();
    }

    /// <summary>
    /// Sends zero input to the controller when one exists, then clears linear and angular velocity
    /// and resets the mass properties so the body starts from rest.
    /// </summary>
    public void stopMotor(Rigidbody _rb)
    {
        if (carCtrl != null)
        {
            carCtrl.Move(0, 0, 0, 0);
        }

        _rb.velocity = Vector3.zero;
        _rb.angularDrag = 0;
        _rb.angularVelocity = Vector3.zero;
        _rb.ResetCenterOfMass();
        _rb.ResetInertiaTensor();
    }
    void FixedUpdate()
    {
        if (typeCar == TypeCar.mini)
        {
            if (isActive){
                Vector2 direction = joypad.Player.Move.ReadValue<Vector2>();

                if (direction.y != 0)
                {
                    // The vertical axis is passed as both the second and third arguments, so a
                    // stick at (0.5, -1) gives Move(0.5, -1, -1, 0).
                    carCtrl.Move(direction.x, direction.y, direction.y, 0);
                }
                else
                {
                    // With no throttle, a car slower than 5 is snapped to a halt and steering is
                    // still applied. At 5 or more it keeps coasting.
                    if (carCtrl.CurrentSpeed < 5)
                    {
                        stopMotor(GetComponent<Rigidbody>());
                        carCtrl.Move(direction.x, 0, 0, 0);
                    }
                    else
                    {
                        carCtrl.Move(direction.x, 0, 0, 0);
                    }
                }
            }
            else
            {
                if (carCtrl.CurrentSpeed < 5)
                {
                    stopMotor(GetComponent<Rigidbody>());
                    carCtrl.Move(0.000001f, 0, 0, 0);
                }
                else
                {
                    carCtrl.Move(0.000001f, 0, 0, 0);
                }
            }
        }
    }

    public void returnToStart()
    {
        transform.position = startPosition;
        transform.rotation = startRotation;
        stopMotor(GetComponent<Rigidbody>());
    }

    /// <summary>
    /// The values are written out explicitly because Unity saves enum fields as integers, so
    /// reordering members would change saved cars.
    /// </summary>
    public enum TypeCar
    {
        city = 0,
        taxi = 1,
        policy = 2,
        mini = 3,
    }
}
