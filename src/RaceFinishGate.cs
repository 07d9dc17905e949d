/*
 * Tracks one race car per gate in a shared static list. Each gate registers an entry in Start,
 * marks it crossed when its own car enters the trigger, and removes it on destroy. Crossing hands
 * control from the car back to the player and deactivates the car; resetAllRaceCarTrace
 * reactivates every car and returns it to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceFinishGate : MonoBehaviour
{
    public class mapGatesItem
    {
        public RaceFinishGate Gate;
        public bool hasCarCrossLine;
        public CarGameController carDetected;
        public mapGatesItem(RaceFinishGate _Gate, CarGameController _carDetected)
        {
            Gate = _Gate;
            carDetected = _carDetected;
            hasCarCrossLine = false;
        }
        public void reset()
        {
            // The car is reactivated before its methods are called, since crossLine deactivated
            // it.
            carDetected.gameObject.SetActive(true);
            carDetected.OnDisable();
            carDetected.returnToStart();
            hasCarCrossLine = false;
        }

        public void crossLine()
        {
            hasCarCrossLine = true;
            carDetected.OnDisable();
            PlayerController.instance.OnEnable();
            carDetected.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Static, so it outlives scene reloads; each gate removes its entry when it is destroyed.
    /// </summary>
    public static List<mapGatesItem> mapGatesItems = new List<mapGatesItem>();

    [Tooltip("Объект машины, которая должна проехать, что бы сработало событие")]
    public CarGameController carF;

    mapGatesItem entry;

    /// <summary>
    /// A logical AND over all entries; an empty list returns true.
    /// </summary>
    public static bool isAllGatesAction()
    {
        bool All = true;
        foreach (mapGatesItem item in mapGatesItems)
        {
            All &= item.hasCarCrossLine;
        }
        return All;
    }
    public static void resetAllRaceCarTrace()
    {
        foreach (mapGatesItem item in mapGatesItems)
        {

            item.reset();
        }
    }

    private void Start()
    {
        entry = new mapGatesItem(this, carF);
        mapGatesItems.Add(entry);
    }

    private void OnDestroy()
    {
        mapGatesItems.Remove(entry);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Matches when the collider belongs to carF or to any of its child objects.
        if (other.GetComponentInParent<CarGameController>() == carF)
        {
            entry.crossLine();
        }
    }
}
