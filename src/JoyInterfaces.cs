/*
 * Holds the on-screen controls, coin count and collected keys, reached through the static instance
 * set in Awake. Update copies the coin count into the counter text every frame and counts down the
 * info message timer. The key flags can only be set through setKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoyInterfaces : MonoBehaviour
{
    public static JoyInterfaces instance;
    public GameObject btnJump;
    public GameObject btnFire;
    public GameObject btnAction;
    public GameObject btnInCar;
    public Text coinText;
    public GameObject keyCarInfo;
    public GameObject keyDoorInfo;
    public GameObject keyGateInfo;
    public Text textInfo;
    public int coins;
    public bool isKeyCar
    {
        get; private set;
    }
    public bool isKeyDoor
    {
        get; private set;
    }
    public bool isKeyGate
    {
        get; private set;
    }
    float timerText;
    private void Awake()
    {
        instance = this;
    }

    public void disableAll()
    {
        btnAction.SetActive(false);
        btnInCar.SetActive(false);
        btnFire.SetActive(false);
        btnJump.SetActive(false);
    }

    void Update()
    {
        coinText.text = coins.ToString();
        // A timer of zero or less never counts down, so the text stays until replaced; infoP("",
        // 0) therefore clears the message for good.
        if (timerText > 0)
        {
            timerText -= Time.deltaTime;
            // Example: infoP(text, 5) clears the text on the first frame after five seconds have
            // passed.
            if (timerText <= 0) {
                textInfo.text = "";
            }
        }
       
    }

    public void setKey(coin.typeObject tip)
    {
        switch (tip)
        {
            case coin.typeObject.keyCar:
                isKeyCar = true;
                keyCarInfo.SetActive(true);
                break;
            case coin.typeObject.keyGate:
                isKeyGate = true;
                keyGateInfo.SetActive(true);
                break;
            case coin.typeObject.keyDoor:
                isKeyDoor = true;
                keyDoorInfo.SetActive(true);
                break;
            case coin.typeObject.coin:
                // Picking up a coin only raises the count; nothing here lowers it.
                coins++;
                break;
            default: break;
        }
    }
    public void infoP(string txt, float timer = 5)
    {
        textInfo.text = txt;
        timerText = timer;
    }
}
