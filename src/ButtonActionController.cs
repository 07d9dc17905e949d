/*
 * Marks a trigger zone as an interaction point. When the player enters, the action button appears
 * and the zone's action type and target object are handed to PlayerController, which holds them
 * until the player leaves. Four of the types also show a five-second hint. Leaving undoes all of
 * it, resetting the type to none and the object to null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonActionController : MonoBehaviour
{
    /// <summary>
    /// Kinds of action a zone can offer; none is the value PlayerController is reset to when no
    /// zone is active.
    /// </summary>
    public enum tipObj
    {
        none,
        Owl,
        MiniCar,
        btnRaceReset,
        btnResetCar,
        teleport
    }

    [Tooltip("Имя объекта, на который необходимо переключиться")]
    public tipObj tipObjToControl;
    [Tooltip("ссылка на сам объект")]
    public GameObject objToControl;

    private void OnTriggerEnter(Collider other)
    {
        if (PlayerController.instance == null) return;
        if (other.gameObject == PlayerController.instance.gameObject)
        {
            JoyInterfaces.instance.btnAction.SetActive(true);
            PlayerController.instance.actionObjectTip = tipObjToControl;
            PlayerController.instance.actionObject = objToControl;
            switch (tipObjToControl)
            {
                case tipObj.btnResetCar:
                    JoyInterfaces.instance.infoP("Активация вернет, стоявшую тут, машину в исходную позицию", 5);
                    break;
                case tipObj.btnRaceReset:
                    JoyInterfaces.instance.infoP("Активация вернет все гоночные машины на старт, а так же откроет все закрытые двери трассы", 5);
                    break;
                case tipObj.Owl:
                    JoyInterfaces.instance.infoP("Активация позволит вам управлять совой", 5);
                    break;
                case tipObj.MiniCar:
                    JoyInterfaces.instance.infoP("Активация позволит вам управлять удаленно гоночной машиной", 5);
                    break;
                // teleport and none show no hint.
                default: break;
            }//switch
        }//if оба объекта коллайдящиеся
    }//OntriggerEnter

    private void OnTriggerExit(Collider other)
    {
        if (PlayerController.instance == null) return;
        if (other.gameObject == PlayerController.instance.gameObject)
        {
            JoyInterfaces.instance.btnAction.SetActive(false);
            PlayerController.instance.actionObjectTip = tipObj.none;
            PlayerController.instance.actionObject = null;
            // Clearing with a timer of 0 empties the text at once, even if another message was
            // showing.
            JoyInterfaces.instance.infoP("", 0);
        }
    }//OntriggerExit
}//class
