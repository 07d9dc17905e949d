/*
 * Shows the configured banner text while a player, owl or hamster stands in the trigger, and
 * clears it when they leave.
 */
using UnityEngine;

public class BanerInfoActions : MonoBehaviour
{
	[Tooltip("Текст который необходимо выводить, пока игрок в зоне действия")]
	public string textBaner;

	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" || other.tag == "Owl" || other.tag == "Hamster")
        {
			// A timer of 60 keeps the text up for at most 60 seconds unless leaving clears it
			// sooner.
			JoyInterfaces.instance.infoP(textBaner, 60);
        }
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player" || other.tag == "Owl" || other.tag == "Hamster")
        {
			JoyInterfaces.instance.infoP("", 0);
		}
	}
}
