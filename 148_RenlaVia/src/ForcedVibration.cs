/*
 * Animates two pendulums for a forced-vibration demo by writing the Y rotation of two transforms
 * each frame. SetVibrationObject builds both pendulums from their lengths, SetForcedVibrationModel
 * records the phase speed and start time, and Calculate derives the steady amplitudes. Update then
 * drives both transforms from the time elapsed since setup. For the first five seconds the driving
 * angle falls and the forced amplitude grows from zero, after which both hold. The forced
 * amplitude peaks when the two natural frequencies match and falls off as a Gaussian in their
 * difference.
 */
using System;
using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// Pendulum motion
    /// </summary>
    public class ForcedVibration : ForceMotion
    {
        //driving pendulunm
        private Pendulum drivingPendulum;
        //Forced vibration pendulum
        private Pendulum forcedVibrationPendum;

        /// <summary>
        /// Limit for both pendulums' rotation: every angle written in Update is clamped to plus or
        /// minus this value.
        /// </summary>
        private float drivingSwingAngularForced;
        public PendulumObject drivingPendulumObject ;
        public PendulumObject forcedVibrationPenDulumObject ;
        /// <summary>
        /// Reset by SetForcedVibrationModel, so the five-second ramp and the phase of both swings
        /// count from the latest setup call.
        /// </summary>
        private float startTime;
        /// <summary>
        /// Equals sqrt(9.8 / length), the angular rate of the driving swing in radians per second;
        /// a length of 2.45 gives 2.
        /// </summary>
        private float speed;
        //Whip Angle
        private float drivingSwingAngular = 0;
        //Pendulum frequency;
        private float frequency = 0;
        //Amplitude 0
        private float A0 = 0;
        //Forced vibration pendulum angle
        private float swingAngular = 0;
        //Forced vibration amplitude
        private float swingAmplitude = 0;
        //driving amplitude
        private float drivingAmplitude = 0;

        //Pendulum frequency
        public float Frequency
        {
            get { return frequency; }
        }

        //Forced vibration pendulum angle
        public float SwingAngular
        {
            get { return swingAngular; }
        }

        //Forced vibration amplitude
        public float SwingAmplitude
        {
            get { return swingAmplitude; }
        }
        //Direction of motion of the forced vibration pendulum
        private int direction = 1;

        public ForcedVibration()
        {
        }

        /// <summary>
        /// Setting the pendulum：driving pendulunm length, the driving pendulum transform, coercive pendulum length, the transform of coercive pendulum, coercive swing angle, driving pendulum swing angle change
        /// </summary>
        public void SetVibrationObject(float drivingPendulumLength, Transform drivingPendulumTransform, float forcedVibrationPenDulumLength, Transform forcedVibrationPenDulumTransform, float drivingSwingAngularForced, float drivingSwingAngular)
        {
            // Keeps the initial driving angle, because Update rescales drivingSwingAngular from it
            // every frame.
            this.A0 = drivingSwingAngular;
            PendulumObject driving = new PendulumObject();
            driving.pendulumLength = drivingPendulumLength;
            driving.rotateTran = drivingPendulumTransform;
            PendulumObject newOne = new PendulumObject();
            newOne.pendulumLength = forcedVibrationPenDulumLength;
            newOne.rotateTran = forcedVibrationPenDulumTransform;
            this.drivingPendulumObject = driving;
            this.forcedVibrationPenDulumObject = newOne;
            // Pendulum instances receive only the lengths; the transforms stay in the
            // PendulumObject pair that Update rotates.
            Pendulum pendulum1 = new Pendulum(this.drivingPendulumObject.pendulumLength);
            Pendulum pendulum2 = new Pendulum(this.forcedVibrationPenDulumObject.pendulumLength);
            this.drivingSwingAngularForced = drivingSwingAngularForced;
            this.SetForcedVibrationModel(pendulum1, drivingSwingAngular, pendulum2);
        }

        /// <summary>
        /// Set the coercion vibration model
        /// </summary>
        /// <param name="drivingPendulum">Driving pendulum</param>
        /// <param name="drivingSwingAngular">The  pendulum swing angle</param>
        /// <param name="forcedVibrationPendum">Coercive swing pendulum</param>
        private void SetForcedVibrationModel(Pendulum drivingPendulum, float drivingSwingAngular, Pendulum forcedVibrationPendum)
        {
            this.drivingPendulum = drivingPendulum;
            this.drivingSwingAngular = drivingSwingAngular;
            this.forcedVibrationPendum = forcedVibrationPendum;
            // Sign of the initial driving angle: -30 gives -1 and 30 gives 1. Update multiplies
            // the forced swing by it so the forced pendulum starts on the same side.
            direction = (int)(drivingSwingAngular / Mathf.Abs(drivingSwingAngular));
            speed = 1f / (float)System.Math.Sqrt(drivingPendulum.PendulumLength / 9.8f);
            // SetVibrationObject reaches this line, so calling it again restarts the ramp.
            startTime = Time.time;
            Calculate();
        }

        /// <summary>
        /// Calculate the swing frequency, the periodic swing angle, cycle motion amplitude based on driving pendulum swing angle
        /// </summary>
        public void Calculate()
        {
            frequency = drivingPendulum.NaturalFrequency;
            // Chord length 2·L·sin(θ/2) of the driving swing; for L = 1 and θ = 60 it is 1. It is
            // computed from the initial angle and Update reuses it unchanged.
            drivingAmplitude = Mathf.Abs(2 * drivingPendulum.PendulumLength * Mathf.Sin(drivingSwingAngular * 0.5f * Mathf.Deg2Rad));
            float delta_n = forcedVibrationPendum.NaturalFrequency - drivingPendulum.NaturalFrequency;
            float deltaN = drivingPendulum.NaturalFrequency;
            float Nw = forcedVibrationPendum.NaturalFrequency;
            // Gain is 1.5·exp(-150·Δn²)/sqrt(2π): about 0.598 at Δn = 0 and about 0.133 at Δn =
            // 0.1, so only near-equal frequencies give a large forced swing.
            swingAmplitude = (drivingAmplitude * 2.5f * 0.6f * (Mathf.Pow(Mathf.Exp(1), -150 * Mathf.Pow(delta_n, 2))) / (float)(System.Math.Sqrt(2 * System.Math.PI)));
            // Asin needs its argument within [-1, 1], so half the amplitude must not exceed the
            // forced pendulum's length. Update recomputes this angle as 2·asin, replacing this
            // value.
            swingAngular = (float)System.Math.Asin(0.5f * swingAmplitude / forcedVibrationPendum.PendulumLength) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Pendulum force model update
        /// </summary>
        internal override void Update(float dt)
        {
            // Nothing moves until SetVibrationObject has created both pendulum objects.
            if (this.drivingPendulumObject == null || this.forcedVibrationPenDulumObject == null)
            {
                return;
            }

            // A zero step skips all work; otherwise dt is unused, because positions come from
            // Time.time.
            if (dt != 0)
            {
                if ((Time.time - startTime) <= 5)
                {
                    // During the ramp, at t = 0 the driving angle is A0 and at t = 5 it is 0.6·A0,
                    // which matches the else branch so the hand-over has no jump.
                    float delta_n = forcedVibrationPendum.NaturalFrequency - drivingPendulum.NaturalFrequency;
                    //Whip swing
                    drivingSwingAngular = (-0.08f) * A0 * (Time.time - startTime) + A0;
                    //Amplitude
                    swingAmplitude = (drivingAmplitude * 2.5f * 0.6f * (Mathf.Pow(Mathf.Exp(1), -150 * Mathf.Pow(delta_n, 2))) / (float)(System.Math.Sqrt(2 * System.Math.PI)));
                    //Coercive vibration amplitude
                    swingAmplitude = swingAmplitude * (Time.time - startTime) / 5;
                    //Coercive vibration angle
                    swingAngular = 2 * (float)System.Math.Asin((double)(0.5f * swingAmplitude) / forcedVibrationPendum.PendulumLength) * Mathf.Rad2Deg;
                }
                else
                {
                    // After five seconds both amplitudes stay fixed and only the sine phase
                    // advances.
                    float delta_n = forcedVibrationPendum.NaturalFrequency - drivingPendulum.NaturalFrequency;
                    //Whip swing
                    drivingSwingAngular = 0.6f * A0;
                    //Amplitude
                    swingAmplitude = (drivingAmplitude * 2.5f * 0.6f * (Mathf.Pow(Mathf.Exp(1), -150 * Mathf.Pow(delta_n, 2))) / (float)(System.Math.Sqrt(2 * System.Math.PI)));
                    //Coercive vibration angle
                    swingAngular = 2 * (float)System.Math.Asin((double)(0.5f * swingAmplitude) / forcedVibrationPendum.PendulumLength) * Mathf.Rad2Deg;
                }
                // Exits before touching any transform when a length or the driving angle is zero.
                if (this.drivingPendulumObject.pendulumLength == 0 || this.forcedVibrationPendum.PendulumLength == 0 || this.drivingSwingAngular == 0)
                {
                    return;
                }
                // sin(x + π/2) equals cos(x), so each pendulum starts at full displacement when
                // elapsed time is zero.
                this.drivingPendulumObject.rotateTran.localEulerAngles = SetVector3Util.SetY(
                    this.drivingPendulumObject.rotateTran.localEulerAngles, 
                    Mathf.Clamp(drivingSwingAngular, -drivingSwingAngularForced, drivingSwingAngularForced) * Mathf.Sin((Time.time - startTime) * speed + Mathf.PI / 2));
                // The forced pendulum swings at its own rate sqrt(9.8 / length) rather than the
                // driving rate.
                float s = 1f / (float)System.Math.Sqrt(forcedVibrationPendum.PendulumLength / 9.8f);
                this.forcedVibrationPenDulumObject.rotateTran.localEulerAngles = SetVector3Util.SetY(
                    this.forcedVibrationPenDulumObject.rotateTran.localEulerAngles,
                     direction* Mathf.Clamp(swingAngular, -drivingSwingAngularForced, drivingSwingAngularForced) * Mathf.Sin((Time.time - startTime) * s + Mathf.PI / 2));
            }
        }

        /// <summary>
        /// Motion is applied straight to the transforms, so these vector members and StopMotion
        /// throw NotSupportedException and callers must not use them.
        /// </summary>
        public override Vector3 GetAcceleration()
        {
            throw new NotSupportedException();
        }

        public override Vector3 GetVelocity()
        {
            throw new NotSupportedException();
        }

        public override Vector3 GetPosition()
        {
            throw new NotSupportedException();
        }

        internal override void SetPosition(Vector3 position)
        {
            throw new NotSupportedException();
        }

        internal override void SetVelocity(Vector3 velocity)
        {
            throw new NotSupportedException();
        }

        internal override void StopMotion()
        {
            throw new NotSupportedException();
        }

        internal override void SetAcceleration(Vector3 acceleration)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Pairs a length with the Transform whose local Y angle Update sets.
        /// </summary>
        public class PendulumObject
        {
            public float pendulumLength;
            public Transform rotateTran;
        }
    }
}
