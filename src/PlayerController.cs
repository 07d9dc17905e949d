/*
 * Drives a third-person character from an input-actions object. FixedUpdate either walks, jumps
 * and shoots through Move, or, once InCar_performed has seated the player in a nearby car, steers
 * that car through MoveCar. Movement goes toward child marker objects rather than along raw
 * vectors, and the animator's StateAnim integer is both read and written each step: 1 while
 * walking, 2 on jump, 3 on fire, 0 otherwise. Trigger scripts fill targetCar, actionObjectTip and
 * actionObject, and Actions_performed acts on whichever is set. OnEnable and OnDisable are also
 * called directly to hand input and camera between this player and other controllers.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the most recently started instance, and other scripts reach the player
    /// through it, so it is null until a PlayerController has started.
    /// </summary>
    public static PlayerController instance;
    JoypadController joypad;
    [Tooltip("Точка которая будет отвечать за направление движения игрока")]
    public GameObject pointMoveTo;
    [Tooltip("Точка которая будет отвечать за вектор прыжка")]
    public GameObject pointJumpTo;
    [Tooltip("Точка которая будет отвечать за вектор прыжка по вертикали")]
    public GameObject pointJumpUpTo;
    [Tooltip("Точка которая будет отвечать за направление движения игрока")]
    public GameObject pointFireTo;
    [Tooltip("Камера игрока, для возможности ее отключения")]
    public GameObject m_Camera;
    [Tooltip("Префаб потронов, которые необходимо создавать в момент удара")]
    public GameObject BulletPrefab;
    [Tooltip("Аниматор игрока, который будет запускать различные движения")]
    public Animator animator;    
    [Tooltip("Скорость перемещения персонажа")]
    public float speed;
    [Tooltip("Скорость вращения персонажа")]
    public float speedRotate;
    [Tooltip("Скорость вылетающей потроны")]
    public float forceBullet;
    [Tooltip("Временное хранение ссылки на рядомстоящую машину, в которую может сесть игрок")]
    public CarGameController targetCar;
    [Tooltip("Временное хранение описания объекта, который необходимо активировать")]
    public ButtonActionController.tipObj actionObjectTip;
    [Tooltip("Временное хранение объекта, который необходимо активировать")]
    public GameObject actionObject;
    [Tooltip("Визуальный элемент игрока, который необходимо скрывать во время переключения управления на другой объект")]
    public GameObject hidePlMesh1;
    [Tooltip("Визуальный элемент игрока, который необходимо скрывать во время переключения управления на другой объект")]
    public GameObject hidePlMesh2;
    [Tooltip("Звуки ходьбы")]
    public AudioClip[] m_FootstepSounds;
    [Tooltip("Звук прыжка")]
    public AudioClip m_JumpSound;
    [Tooltip("Звук приземления")]
    public AudioClip m_LandSound;
    [Tooltip("Звук выстрела")]
    public AudioClip m_Shot;
    /// <summary>
    /// Countdown in seconds until the next footstep sound; it is reset to 0.28 after each step and
    /// to 0.5 after a landing.
    /// </summary>
    private float m_NextStep;
    /// <summary>
    /// Seconds of attack left. It counts down from 0.5 only while the animator is in the Attack
    /// state, and any positive value freezes movement in Move.
    /// </summary>
    float fireTime;
    /// <summary>
    /// Seconds of jump left, starting at 1; while it is positive, Move steers toward a jump marker
    /// instead of the walk marker.
    /// </summary>
    float jumpTime;
    /// <summary>
    /// Guards the bullet so each Fire press spawns at most one.
    /// </summary>
    bool fireBullet;
    /// <summary>
    /// Selects MoveCar over Move in FixedUpdate and decides whether InCar_performed enters or
    /// leaves the car.
    /// </summary>
    private bool isUseCar;
    private UnityStandardAssets.Vehicles.Car.CarController carCtrl;
    private AudioSource audioSource;
    /// <summary>
    /// Parent the player had before entering a car, restored on exit.
    /// </summary>
    private Transform tmpSaveTransform;

    private void Awake()
    {
        // Created in Awake because Unity runs OnEnable before Start, and OnEnable already calls
        // Enable on it.
        joypad = new JoypadController();
    }

    private void OnDestroy()
    {
        joypad.Dispose();
    }

    /// <summary>
    /// Called by Unity and also directly by other controllers to give control back to the player:
    /// it turns on the input actions, this camera and, if the joystick UI exists, the fire button.
    /// </summary>
    public void OnEnable()
    {
        joypad.Enable();
        m_Camera.SetActive(true);
        if (JoyInterfaces.instance != null)
            JoyInterfaces.instance.btnFire.SetActive(true);
    }

    public void OnDisable()
    {
        // Disabling the actions stops the performed callbacks, so jump, fire, car and action
        // presses no longer reach this player while another object is in control.
        joypad.Disable();
        if(JoyInterfaces.instance.btnFire != null && m_Camera!=null)
        {
            JoyInterfaces.instance.btnFire.SetActive(false);
            m_Camera.SetActive(false);
        }
        
    }

    void Start()
    {
        instance = this;     

        // Subscriptions are made once here; enabling and disabling the actions later switches them
        // on and off without resubscribing.
        joypad.Player.Fire.performed += Fire_performed;
        joypad.Player.Jump.performed += Jump_performed;
        joypad.Player.InCar.performed += InCar_performed;
        joypad.Player.Actions.performed += Actions_performed;
        audioSource = GetComponent<AudioSource>();
        m_NextStep = 0;
    }

    /// <summary>
    /// Runs the context action chosen by the trigger the player last entered; the none case does
    /// nothing.
    /// </summary>
    private void Actions_performed(InputAction.CallbackContext obj)
    {
        switch (actionObjectTip)
        {
            case ButtonActionController.tipObj.none: break;
            case ButtonActionController.tipObj.Owl:
                {
                    // Hands control to the owl: this player's input and camera go off first, then
                    // the owl controller is enabled.
                    this.OnDisable();
                    OwlController.instance.OnEnable();
                }; break;
            case ButtonActionController.tipObj.MiniCar:
                {
                    // An inactive car has already crossed its finish gate, because RaceFinishGate
                    // deactivates the car at that moment, so control is handed only to an active
                    // one.
                    if (actionObject.activeInHierarchy == true)
                    {
                        this.OnDisable();
                        actionObject.GetComponent<CarGameController>().OnEnable();
                    }
                    else//для сочетания событий сброс трасы и нажатия действия на машине
                    {
                        JoyInterfaces.instance.infoP("Эта машина уже финишировала", 5f);
                    }
                }; break;

            case ButtonActionController.tipObj.btnRaceReset: 
                {                    
                    // Returns every registered race car and its finish flag to the start state,
                    // then opens all gates.
                    RaceFinishGate.resetAllRaceCarTrace();
                    GateAutoClosed.allOpenGate ();
                }; break;
            case ButtonActionController.tipObj.btnResetCar:
                {
                    actionObject.GetComponent<CarGameController>().returnToStart();
                }; break;
            case ButtonActionController.tipObj.teleport:
                {
                    // Copies both the position and the rotation of the stored target, so the
                    // player ends up facing the way the target point faces.
                    this.transform.position = actionObject.transform.position;                    
                    this.transform.rotation = actionObject.transform.rotation;
                }; break;
        }
    }

    private void InCar_performed(InputAction.CallbackContext obj)
    {
        // A press with no car nearby is ignored. Leaving a car also needs targetCar, because it
        // supplies the exit point.
        if (targetCar != null)
        {
            if(!this.isUseCar)
            {
                this.isUseCar = true;
                this.tmpSaveTransform = this.transform.parent;
                // Parenting to the seat point lets the player ride with the car. The collider and
                // gravity are switched off below so the body neither falls nor collides with the
                // car it sits in.
                this.transform.SetParent(targetCar.playerPos.transform);
                this.gameObject.GetComponent<BoxCollider>().enabled = false;
                this.gameObject.GetComponent<Rigidbody>().useGravity = false;                
                this.transform.position = targetCar.playerPos.transform.position;
                this.transform.rotation = targetCar.transform.rotation;                
                this.carCtrl = targetCar.gameObject.GetComponent<UnityStandardAssets.Vehicles.Car.CarController>();
                
                // Fire and jump buttons are hidden because both handlers ignore presses while
                // isUseCar is true.
                JoyInterfaces.instance.btnFire.SetActive(false);
                JoyInterfaces.instance.btnJump.SetActive(false);
                
                
                this.hidePlMesh1.SetActive(false);
                this.hidePlMesh2.SetActive(false);
            }
            else//выход из машины
            {
                this.isUseCar = false;
                this.transform.parent = this.tmpSaveTransform;
                this.transform.position = targetCar.outPos.transform.position;
                // Keeping only the y and w quaternion components leaves a rotation about the
                // vertical axis, so the player stands upright even if the car was tilted.
                Quaternion rotation = this.transform.rotation;
                rotation.x = 0;
                rotation.z = 0;
                this.transform.rotation = rotation;
                this.gameObject.GetComponent<BoxCollider>().enabled = true;
                this.gameObject.GetComponent<Rigidbody>().useGravity = true;
                JoyInterfaces.instance.btnFire.SetActive(true);
                JoyInterfaces.instance.btnJump.SetActive(true);
                this.hidePlMesh1.SetActive(true);
                this.hidePlMesh2.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Starts a one-second jump that Move carries out. The press is ignored in a car or while the
    /// Attack animation plays.
    /// </summary>
    private void Jump_performed(InputAction.CallbackContext obj)
    {
        if (!this.isUseCar)
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {
                animator.SetInteger("StateAnim", 2);
                jumpTime = 1;
                audioSource.clip = m_JumpSound;
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Starts an attack; Move later spawns the bullet and returns StateAnim to 0. The press is
    /// ignored in a car.
    /// </summary>
    private void Fire_performed(InputAction.CallbackContext obj)
    {
        if (!this.isUseCar)
        {
            fireTime = 0.5f;
            animator.SetInteger("StateAnim", 3);
            fireBullet = false;
            audioSource.clip = m_LandSound;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Called from FixedUpdate, so every timer here counts down by Time.fixedDeltaTime per physics
    /// step.
    /// </summary>
    void Move()
    {
        // While an attack is pending, the return below skips walking, jumping and turning.
        if (fireTime> 0)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {                
                fireTime -= Time.fixedDeltaTime;
            }

            // The bullet leaves after 0.3 s of Attack time, as fireTime drops from 0.5 to below
            // 0.2. With the default 0.02 s fixed step that is about the sixteenth step in the
            // Attack state.
            if (fireTime < 0.2f && fireBullet == false)
            {
                // Spawned at the jump marker with the player's rotation, then pushed by an impulse
                // of forceBullet along the direction from the player to the fire marker.
                GameObject instBullet = Instantiate(BulletPrefab, pointJumpTo.transform.position, transform.rotation);
                instBullet.GetComponent<Rigidbody>().AddForce((pointFireTo.transform.position - transform.position).normalized * forceBullet, ForceMode.Impulse);

                animator.SetInteger("StateAnim", 0);
                fireBullet = true;
                audioSource.clip = m_Shot;
                audioSource.Play();
            }

            return;
        }

        Vector2 moveDir = joypad.Player.Move.ReadValue<Vector2>();
        Vector3 posTo = Vector3.zero;
        int stateAnim= animator.GetInteger("StateAnim");

        // With jump time left and no forward input, the player rises toward the upward jump
        // marker; forcing moveDir.y to 1 gives a full speed * fixedDeltaTime step. With forward
        // input, the next branch jumps toward the forward jump marker, with the step scaled by the
        // stick.
        if (jumpTime > 0 && moveDir.y==0)
        {            
            posTo = pointJumpUpTo.transform.position;
            jumpTime -= Time.fixedDeltaTime;
            moveDir.y = 1;
            // Landing: StateAnim goes back to 0, the land sound plays and footsteps wait 0.5 s.
            if (jumpTime <= 0)
            {
                stateAnim = 0;
                audioSource.clip = m_LandSound;
                audioSource.Play();
                this.m_NextStep = 0.5f;
            }

        }
        else if (jumpTime > 0)
        {            
            posTo = pointJumpTo.transform.position;
            jumpTime -= Time.fixedDeltaTime;
            if (jumpTime <= 0)
            {
                stateAnim = 0;
                audioSource.clip = m_LandSound;
                audioSource.Play();
                this.m_NextStep = 0.5f;
            }
        }
        else if (moveDir.y != 0)
        {
            posTo = pointMoveTo.transform.position;
            // The walk animation starts only from state 0, so walking does not overwrite a jump or
            // attack state.
            if (stateAnim == 0)
            {
                stateAnim = 1;
            }

            if(m_NextStep<= 0)
            {
                // Random.Range with ints excludes the upper bound, so only indices 1 to Length-1
                // are drawn; with 4 clips, n is 1, 2 or 3.
                int n = Random.Range(1, m_FootstepSounds.Length);
                audioSource.clip = m_FootstepSounds[n];
                audioSource.PlayOneShot(audioSource.clip);
                // move picked sound to index 0 so it's not picked next time
                m_FootstepSounds[n] = m_FootstepSounds[0];
                m_FootstepSounds[0] = audioSource.clip;
                // Footsteps repeat every 0.28 s while forward input is held.
                m_NextStep = 0.28f;
            }
            else
            {
                m_NextStep -= Time.fixedDeltaTime;
            }
        }
        else if (moveDir.y == 0 && stateAnim == 1)
        {
            stateAnim = 0;
        }

        // MoveTowards moves away from the target when the step is negative, so pulling the stick
        // back walks the player backwards from the walk marker. With no input the step is 0 and
        // the player stays put.
        transform.position = Vector3.MoveTowards(transform.position, posTo, moveDir.y * speed * Time.fixedDeltaTime);
        animator.SetInteger("StateAnim", stateAnim);
        // The turn is moveDir.x * speedRotate degrees per physics step and is not scaled by time;
        // for example, speedRotate 2 at full stick gives 2 degrees each step.
        transform.Rotate(0f, moveDir.x * speedRotate, 0f);

    }

    /// <summary>
    /// Drives the stored car from the same move input and pins the player to the seat point each
    /// step.
    /// </summary>
    private void MoveCar()
    {
        Vector2 moveDir = joypad.Player.Move.ReadValue<Vector2>();
        if(moveDir.y!=0)
        {
            // The vertical axis is passed as both the second and the third argument of the car
            // controller's Move.
            carCtrl.Move(moveDir.x, moveDir.y, moveDir.y, 0);
        }
        else if (carCtrl.CurrentSpeed < 5f)//красивая остановка нажимаем на ноль скорость не нулится, тормозим в движении когда
        {
            carCtrl.Move(moveDir.x, 0, 0, 0);
            // Below speed 5 with no throttle, the car's rigidbody velocity and spin are zeroed so
            // it stops at once instead of rolling.
            Rigidbody rb = carCtrl.gameObject.GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
            rb.angularDrag = 0f;
            rb.angularVelocity = Vector3.zero;
            rb.ResetCenterOfMass();
            rb.ResetInertiaTensor();

            
        }
        else
        {
            carCtrl.Move(moveDir.x, 0, 0, 0);
        }
        // Placing the player here every step keeps it on the seat even though its collider and
        // gravity are off.
        this.transform.position = targetCar.playerPos.transform.position;
        this.transform.rotation = targetCar.transform.rotation;
    }

    private void FixedUpdate()
    {      

        if (this.isUseCar)
        {
            this.MoveCar();
        }
        else
        {
            this.Move();
        }
    }

}
