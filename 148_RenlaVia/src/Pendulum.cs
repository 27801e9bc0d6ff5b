/*
 * Holds a pendulum length clamped to be non-negative and recomputes the small-swing natural
 * frequency each time the length is set.
 */
using UnityEngine;

namespace RenlaVia
{
    public class Pendulum
    {
        public float PendulumLength
        {
            get => Mathf.Clamp(pendulumLength, 0f, float.MaxValue);
            set
            {
                pendulumLength = Mathf.Clamp(value, 0, float.MaxValue);
                // f = 1/(2π√(L/g)) with g = 9.8; e.g. L = 9.8 gives 1/(2π) ≈ 0.159 Hz, and L = 0
                // divides by zero, giving infinity.
                naturalFrequency = 1 / (2 * Mathf.PI * Mathf.Sqrt(pendulumLength / 9.8f));
            }
        }

        public float NaturalFrequency => naturalFrequency;

        private float pendulumLength;
        private float naturalFrequency;

        public Pendulum(float pendulumLength)
        {
            PendulumLength = pendulumLength;
        }
    }
}
