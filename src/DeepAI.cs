/*
 * Moves a creature at random between the child transforms of MapPoints, pausing for a random time
 * at each point. A bullet hit makes it pause for 20 seconds, and touching a part of a car tagged
 * GreenCar sends that car back to its start. TimeStop is the pause counter shared by the trigger,
 * the physics step and the choice of the next point.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeepAI : MonoBehaviour
{
    List<Transform> wayPoint = new List<Transform>();
    int curWayPoint = -1;
    public Animator anim;
    [Tooltip("Карта точек, по которой будут бегать объекты")]
    public GameObject MapPoints;
    public float speed;
    public float TimeStop;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Bullet")
        {
            anim.SetBool("run", false);
            newPointRandom();
            // Set after newPointRandom, which also writes TimeStop; the other order would lose the
            // 20-second pause.
            TimeStop = 20;
        }
        else if(other.gameObject.transform.parent != null && other.gameObject.transform.parent.gameObject.tag == "GreenCar")
        {
           CarGameController car = other.gameObject.transform.parent.gameObject.GetComponent<CarGameController>();
            if (car != null)
            {
                car.returnToStart();
            }//if            
        }
    }

    void Start()
    {
        foreach(Transform child in MapPoints.transform)
        {
            wayPoint.Add(child);
        }
        // With no children, Range(0, 0) gives 0, and the count check in FixedUpdate keeps the
        // creature idle.
        curWayPoint = UnityEngine.Random.Range(0, wayPoint.Count);
    }

   
    void FixedUpdate()
    {
        if (TimeStop > 0)
        {
            TimeStop -= Time.fixedDeltaTime;
            anim.SetBool("run", false);
            return;
        }

        if(wayPoint.Count > 0)
        {
            
            float dist = Vector3.Distance(transform.position, wayPoint[curWayPoint].position);
            anim.SetBool("run", true);
            transform.position = Vector3.MoveTowards(transform.position, wayPoint[curWayPoint].position, speed * Time.fixedDeltaTime);

            var direction = (wayPoint[curWayPoint].position - transform.position).normalized;
            var lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 10);

            // Distance is measured before the step, so the target switches once the creature was
            // within one unit of it.
            if (dist <= 1)
            {
                newPointRandom();
            }
        }
    }

    public void newPointRandom()
    {
        int old = curWayPoint;
        // With a single waypoint the loop is skipped and the same point is kept.
        while (old == curWayPoint && wayPoint.Count > 1)
        {
            curWayPoint = UnityEngine.Random.Range(0, wayPoint.Count);
        }
        // Values at or below zero mean no pause, because FixedUpdate only pauses while TimeStop is
        // above zero.
        TimeStop = UnityEngine.Random.Range(-2f, 5);
    }//void newPointRandom

}//class
