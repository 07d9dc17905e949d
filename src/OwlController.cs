using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The owl that the player hands the stick to in its action zone; it flies with the stick and drops
/// the hamster on Jump.
/// </summary>
public class OwlController : MonoBehaviour
{
    /// <summary>
    /// Set in Start, as PlayerController's instance is.
    /// </summary>
    public static OwlController instance;
    private JoypadController joypad;
    [Tooltip("Ссылка на аниматор совы")]
    public Animator animator;
    [Tooltip("Камера совы, для возможности ее отключения")]
    public GameObject m_Camera;
    [Tooltip("Скорость полета совы")]
    public float speed = 4.0f;
    [Tooltip("Скорость вращения совы")]
    public float speedRotate = 3.0f;
    [Tooltip("Точка которая будет отвечать за направление движения совы")]
    public GameObject pointMoveTo;
    [Tooltip("Префаб хомячка, которого сбрасывает сова")]
    public GameObject hamsterPrefab;
    [Tooltip("Точка, из которой сова сбрасывает хомячка")]
    public GameObject pointDrop;

    private void Awake()
    {
        // Created in Awake because OnEnable runs before Start and already uses the joypad.
        joypad = new JoypadController();
    }

    private void OnDestroy()
    {
        joypad.Dispose();
    }

    public void OnEnable()
    {
        joypad.Enable();
        m_Camera.SetActive(true);
    }

    public void OnDisable()
    {
        joypad.Disable();
        // The camera may already be gone during scene teardown.
        if (m_Camera != null)
        {
            m_Camera.SetActive(false);
        }
    }

    void Start()
    {
        instance = this;
        // OnEnable already ran at load; the owl waits until the player hands it control.
        OnDisable();
        joypad.Player.Actions.performed += Actions_performed;
        joypad.Player.Jump.performed += Jump_performed;
    }

    private void Actions_performed(InputAction.CallbackContext obj)
    {
        // The action button gives control back to the player, as the mini car does.
        OnDisable();
        PlayerController.instance.OnEnable();
    }

    private void Jump_performed(InputAction.CallbackContext obj)
    {
        // The dropped hamster takes the stick in its own OnEnable and hands it back to the owl
        // through ReturnToOwlRun.
        OnDisable();
        Instantiate(hamsterPrefab, pointDrop.transform.position, transform.rotation);
    }

    void FixedUpdate()
    {
        Vector2 move = joypad.Player.Move.ReadValue<Vector2>();
        if (move.y != 0)
        {
            // A negative step flies away from the point, so pulling back flies backwards.
            transform.position = Vector3.MoveTowards(transform.position, pointMoveTo.transform.position, move.y * speed * Time.fixedDeltaTime);
        }
        animator.SetBool("fly", move.y != 0);
        transform.Rotate(0, move.x * speedRotate, 0);
    }
}
