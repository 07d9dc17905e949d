// Stand-in for Standard Assets' car (UnityStandardAssets.Vehicles.Car.CarController): a plain model
// that drives the car's Rigidbody along its forward, with no wheels.
using System;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        [Tooltip("Top speed forward, m/s")]
        public float topSpeed = 20;
        [Tooltip("Top speed in reverse, m/s")]
        public float reverseSpeed = 6;
        [Tooltip("Gain of speed at full throttle, m/s each second")]
        public float acceleration = 8;
        [Tooltip("Loss of speed at full brake, m/s each second")]
        public float brake = 16;
        [Tooltip("Loss of speed with no throttle, m/s each second")]
        public float rollDrag = 3;
        [Tooltip("Turn at full steering and 5 m/s or more, degrees each second")]
        public float turnRate = 60;
        bool moved;

        /// <summary>
        /// Speed in km/h.
        /// </summary>
        public float CurrentSpeed => GetComponent<Rigidbody>().velocity.magnitude * 3.6f;

        /// <summary>
        /// accel (0 to 1) pushes along the car's forward; a footbrake below 0 brakes, then
        /// reverses; with neither the speed falls off; steering (-1 to 1) turns the car while it moves.
        /// The callers never pull the handbrake, so it has no effect here.
        /// </summary>
        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            moved = true;
            Rigidbody body = GetComponent<Rigidbody>();
            float speed = Vector3.Dot(body.velocity, transform.forward), dt = Time.fixedDeltaTime;
            accel = Math.Clamp(accel, 0, 1);
            footbrake = -Math.Clamp(footbrake, -1, 0);
            if (accel > 0)
                speed += accel * acceleration * dt;
            else if (footbrake > 0)
                speed = speed > 0 ? Math.Max(0, speed - footbrake * brake * dt) : speed - footbrake * acceleration * dt;
            else
                speed = Roll(speed, rollDrag * dt);
            speed = Math.Clamp(speed, -reverseSpeed, topSpeed);
            transform.Rotate(0, Math.Clamp(steering, -1, 1) * turnRate * dt * Math.Clamp(speed / 5, -1, 1), 0);
            body.velocity = transform.forward * speed + Vector3.up * body.velocity.y;
        }

        static float Roll(float speed, float loss) => Math.Sign(speed) * Math.Max(0, Math.Abs(speed) - loss);

        /// <summary>
        /// A car that nobody drives rolls out as the wheels would stop it.
        /// </summary>
        void FixedUpdate()
        {
            if (!moved)
            {
                Rigidbody body = GetComponent<Rigidbody>();
                float speed = Vector3.Dot(body.velocity, transform.forward);
                body.velocity = transform.forward * Roll(speed, rollDrag * Time.fixedDeltaTime) + Vector3.up * body.velocity.y;
            }
            moved = false;
        }
    }
}
