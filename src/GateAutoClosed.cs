/*
 * Gates close when any car passes through their trigger. Every live gate is kept in a static list
 * so allOpenGate can reopen them all at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GateAutoClosed : MonoBehaviour
{
    [Tooltip("Аниматор врат")]
    public Animator animator;
    public static List<GateAutoClosed> Gates = new List<GateAutoClosed>();
    private void Start()
    {
        Gates.Add(this);
    }

    private void OnDestroy()
    {
        Gates.Remove(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The search looks upward from the collider, so a car's child collider counts.
        if(other.GetComponentInParent<CarGameController>() != null)
        {
            animator.SetBool("open", false);
        }
    }

    static public void allOpenGate()
    {
        foreach (GateAutoClosed gate in Gates)
        {
            gate.animator.SetBool("open", true);
        }
    }
}//class
