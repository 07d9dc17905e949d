/*
 * Any collider entering the trigger shows the victory message for 360 seconds.
 */
using UnityEngine;

public class EndGame : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        JoyInterfaces.instance.infoP("Поздравляем!!!\n\nВы прошли эту игру!",360);
    }
}
