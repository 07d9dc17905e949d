/*
 * Each instance is a parking slot waiting for one specific car, and every slot registers in a
 * shared static list. When the right car enters, the slot marks itself filled and, if every
 * registered slot is filled, opens its end-game door. Leaving unmarks the slot but does not close
 * the door.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinalCarPosition : MonoBehaviour
{
    public static List<FinalCarPosition> FinalsCar = new List<FinalCarPosition>();

    [Tooltip("Машина, которая должна тут стоять")]
    public CarGameController findCar;
    [Tooltip("Аниматор двери конца игры")]
    public Animator EndGameDoor;
    [Tooltip("На месте ли нужная машина")]
    public bool isCar;

    private void Start()
    {
        FinalsCar.Add(this);
        EndGameDoor.SetBool("open", false);
    }

    private void OnDestroy()
    {
        FinalsCar.Remove(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<CarGameController>() == findCar)
        {
            isCar = true;
            if(isAllCarFinished())
            {
                EndGameDoor.SetBool("open", true);
            }
        }//if
    }//OntriggerEnter

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<CarGameController>() == findCar)
        {
            isCar = false;
        }//if
    }//OntriggerExit

    public bool isAllCarFinished()
    {
        bool done = true;
        // Example: with slots A and B, A already filled and B's car entering, the loop sees both
        // as true and returns true.
        foreach (FinalCarPosition fin in FinalsCar)
        {
            done &= fin.isCar;
        }//foreach
        return done;
    }//void isAllCarFinished
}//class
