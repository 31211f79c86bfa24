/*
 * Holds six locomotion values. A vehicle's total is built by resetting them to zero and then
 * adding each part's values.
 */
using UnityEngine;

namespace Pelnevia.Downhill.SaveGame.Parameter
{
    public class LocomotionParameter
    {
        /// <summary>
        /// All six values start at zero, ready for AddPartValues to accumulate into.
        /// </summary>
        public LocomotionParameter()
        {
            ResetValues();
        }

        public LocomotionParameter(float speed, float acceleration, float braking, float handling, float grip, float weight)
        {
            this.speed = speed;
            this.acceleration = acceleration;
            this.braking = braking;
            this.handling = handling;
            this.grip = grip;
            this.weight = weight;
        }
        #region properties
        public float speed { get; private set; }
        public float acceleration { get; private set; }
        public float braking { get; private set; }
        public float handling { get; private set; }
        public float grip { get; private set; }
        public float weight { get; private set; }
        #endregion

        public void ResetValues()
        {
            speed = 0;
            acceleration = 0;
            braking = 0;
            handling = 0;
            grip = 0;
            weight = 0;
        }

        /// <summary>
        /// Values are summed one by one; for example, a total speed of 3 plus a part speed of 2
        /// gives 5. Weight is summed in the same way as the others.
        /// </summary>
        public void AddPartValues(LocomotionParameter otherLP)
        {
            speed += otherLP.speed;
            acceleration += otherLP.acceleration;
            braking += otherLP.braking;
            handling += otherLP.handling;
            grip += otherLP.grip;
            weight += otherLP.weight;
        }
    }
}
