/*
 * Drives the hamster from the generated input actions: forward or back input moves it toward
 * pointMoveTo, sideways input turns it, and footstep sounds play while it moves. While it is
 * enabled, only the in-car button is shown, and that button's action hands control back to the owl
 * and destroys the hamster.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class HamsterController : MonoBehaviour
{
    private JoypadController joypad;
    [Tooltip("Ссылка на аниматор хомячка")]
    public Animator animator;
    [Tooltip("Скорость перемещения хомячка")]
    public float speed = 2.0f;
    [Tooltip("Скорость вращения хомячка")]
    public float speedRotate = 5.0f;
    [Tooltip("Точка которая будет отвечать за направление движения совы")]
    public GameObject pointMoveTo;
    [Tooltip("Звуки ходьбы")]
    public AudioClip[] m_FootstepSounds;    
    private float m_NextStep;
    private AudioSource audioSource;

    private void Awake()
    {
        joypad = new JoypadController();
    }

    private void OnDestroy()
    {
        joypad.Dispose();
    }

    // Жизненый цикл компонента
    public void OnEnable()
    {
        joypad.Enable();
        if (JoyInterfaces.instance)
        {
            JoyInterfaces.instance.disableAll();
            // The in-car button doubles as the way back to the owl.
            JoyInterfaces.instance.btnInCar.SetActive(true);
        }
    }

    public void OnDisable()
    {
        joypad.Disable();
        if(JoyInterfaces.instance.btnInCar != null)
        {
            JoyInterfaces.instance.btnJump.SetActive(true);
            JoyInterfaces.instance.btnAction.SetActive(true);
            JoyInterfaces.instance.btnInCar.SetActive(false);
        }
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        m_NextStep = 0;
        joypad.Player.InCar.performed += InCar_performed;
    }

    public void ReturnToOwlRun()
    {
        // Called directly so the buttons are restored at once, because Destroy only takes effect
        // at the end of the frame.
        OnDisable();
        OwlController.instance.OnEnable();
        Destroy(this.gameObject);
    }//void ReturnToOwlRun

    private void InCar_performed(InputAction.CallbackContext obj)
    {
        ReturnToOwlRun();
    }

    void FixedUpdate()
    {
        Vector2 move = joypad.Player.Move.ReadValue<Vector2>();
        bool isWalking = false;
        if (move.y != 0)
        {
            isWalking = true;
            // MoveTowards with a negative distance moves away from the target, so negative input
            // walks backwards.
            transform.position = Vector3.MoveTowards(transform.position, pointMoveTo.transform.position, move.y * speed * Time.fixedDeltaTime);
            if (m_NextStep <= 0)
            {
                // Example: [A, B, C] with n of 2 plays C and leaves [C, B, A].
                int n = Random.Range(1, m_FootstepSounds.Length);
                audioSource.clip = m_FootstepSounds[n];
                audioSource.PlayOneShot(audioSource.clip);
                // move picked sound to index 0 so it's not picked next time
                m_FootstepSounds[n] = m_FootstepSounds[0];
                m_FootstepSounds[0] = audioSource.clip;
                m_NextStep = 0.25f;
            }
            else
                m_NextStep -= Time.fixedDeltaTime;
        }
        animator.SetBool("run", isWalking);
        // Turning happens even while standing still, at move.x times speedRotate degrees per
        // physics step, which is 5 degrees at full input.
        transform.Rotate(0,  move.x * speedRotate, 0);
    }
}
