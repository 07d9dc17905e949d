/*
 * Lets the player board a nearby car. Entering the trigger shows the get-in button and sets the
 * car as PlayerController's target, unless the car is a taxi the player can't afford or a police
 * car without the car key.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarPlayerDetectToActBtn : MonoBehaviour
{
    [Tooltip("Ссылка на машину, в которую может сесть игрок, если будет недалеко от нее")]
    public CarGameController car;
    private void OnTriggerEnter(Collider other)
    {       
        if (PlayerController.instance == null) return;
        if (other.gameObject == PlayerController.instance.gameObject)
        {
            // Example: with a countCoin of 10 and 7 coins, the shortfall message shows and no
            // button appears; coins are only compared here, not spent.
            if (car.typeCar == CarGameController.TypeCar.taxi && JoyInterfaces.instance.coins < car.countCoin)
            {
                JoyInterfaces.instance.infoP("У вас недостаточно монет, что бы сесть в эту машину.\n\nНеобходимо: " + car.countCoin + " монет",5);
                return;
            }

            if (car.typeCar == CarGameController.TypeCar.policy && !JoyInterfaces.instance.isKeyCar)
            {
                JoyInterfaces.instance.infoP("Закрыто, необходимо найти ключи",5);
                return;
            }            
            JoyInterfaces.instance.btnInCar.SetActive(true);
            PlayerController.instance.targetCar = car;
        }//if
    }//OntriggerEnter

    private void OnTriggerExit(Collider other)
    {
        if (PlayerController.instance == null) return;
        if (other.gameObject == PlayerController.instance.gameObject)
        {
            // Exit resets the button and target even when entry was refused and they were never
            // set.
            JoyInterfaces.instance.btnInCar.SetActive(false);
            PlayerController.instance.targetCar = null;
            JoyInterfaces.instance.infoP("", 0);
        }
    }//OntriggerExit
}//class
