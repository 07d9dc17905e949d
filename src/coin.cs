/*
 * A spinning pickup: when the player touches it, its type goes to JoyInterfaces.setKey and it
 * destroys itself.
 */
using UnityEngine;

public class coin : MonoBehaviour
{
    public enum typeObject
    { 
        coin,
        keyCar,
        keyDoor,
        keyGate
    }
    public typeObject coinType;
    void Update()
    {
        // Turns one degree per frame, so the spin speed follows the frame rate.
        transform.Rotate(new Vector3(0, 1, 0));        
    }

    private void OnTriggerEnter(Collider Col)
    {
        if (Col.gameObject == PlayerController.instance.gameObject)
        {
            JoyInterfaces.instance.setKey(coinType);
            Destroy(gameObject);
        }
    }
}//coin
