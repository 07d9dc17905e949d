/*
 * Destroys its game object once more than time seconds have passed since it began updating; for
 * example, time 3 ends it on the first frame after 3 s.
 */
using UnityEngine;

public class TimeDestroy : MonoBehaviour
{
    [Tooltip("Время жизни объекта")]
    public float time;

    float sumTime;    

    // Update is called once per frame
    void Update()
    {
        sumTime += Time.deltaTime;
        if(sumTime > time)
        {
            Destroy(this.gameObject);
        }
    }
}
