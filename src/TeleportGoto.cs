/*
 * Offers a teleport while the player stands in this trigger. Entering shows the action button,
 * points the player's action at pointTo and shows a message; leaving clears all of these.
 */
using UnityEngine;

public class TeleportGoto : MonoBehaviour
{
    [Tooltip("Точка куда телепорт будет отправлять")]
    public GameObject pointTo;
    [Tooltip("Текст который отобразиться игроку при входе в зону телепорта")]
    public string textTo;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            JoyInterfaces.instance.btnAction.SetActive(true);
            PlayerController.instance.actionObjectTip = ButtonActionController.tipObj.teleport;
            PlayerController.instance.actionObject = this.pointTo;
            JoyInterfaces.instance.infoP(this.textTo, 5f);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            JoyInterfaces.instance.btnAction.SetActive(false);
            PlayerController.instance.actionObjectTip = ButtonActionController.tipObj.none;
            PlayerController.instance.actionObject = null;
            // Sends an empty text with zero duration in place of the message shown on entry.
            JoyInterfaces.instance.infoP("",0);
        }
    }
}
