/*
 * Holds a vehicle's saved data, a slot index and one part name per part type, together with
 * locomotion stats derived from those parts. Changing the slot or a part, or calling Initialize
 * after a load, flags the object dirty, which runs UpdateParameterInternal to sum and normalize
 * the part values. The derived fields live in VehicleProtectedParameter, so BaseSave's
 * declared-only reflection stores only slot and m_parts. The configuration is valid only when
 * every part type has a name. PlayerInstance.CreateOrUpdateInstance rebuilds the vehicle while the
 * flag is set.
 */
using Pelnevia.Downhill.Data;
using Pelnevia.Framework;
using System;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.SaveGame.Parameter
{
    public class VehicleParameter : VehicleProtectedParameter
    {
        int slot;
        /// <summary>
        /// The field is initialized here so the constructors can append to it. On load, BaseSave
        /// replaces it with a new list built from the saved text.
        /// </summary>
        StringParameterList m_parts = new StringParameterList();

        public VehicleParameter() : base()
        {
            // This is the constructor that CreateParameter reaches through new T(). It fills in
            // one empty name per part type before the saved values are applied.
            InitPartsList(false);
        }

        /// <summary>
        /// Setting vehicleSlot flags the object dirty, so the locomotion values are already
        /// computed from the default parts.
        /// </summary>
        public VehicleParameter(int slot) : base()
        {
            InitPartsList(true);
            vehicleSlot = slot;
        }

        #region properties
        public int vehicleSlot
        {
            get { return slot; }
            set { slot = value; FlagAsDirty(); }
        }
        #endregion

        public void SetPart(int typeIndex, string name)
        {
            // The index must be a part type position within the list, from 0 to Count - 1.
            if(typeIndex >= m_parts.Count || typeIndex < 0)
            {
                throw new IndexOutOfRangeException("Index "+ typeIndex +" is out of range while setting VehicleParameter part.");
            }
            m_parts[typeIndex] = name;
            FlagAsDirty();
        }

        public string GetPart(int typeIndex)
        {
            if (typeIndex >= m_parts.Count || typeIndex < 0)
            {
                throw new IndexOutOfRangeException("Index " + typeIndex + " is out of range while getting VehicleParameter part.");
            }
            return m_parts[typeIndex];
        }

        private void InitPartsList(bool addDefaultParts)
        {
            int _typecount = Database.PartTypes.Count;
            for (int _type = 0; _type < _typecount; _type++)
            {
                // This adds one entry per part type, either the database's default part name or an
                // empty string.
                m_parts.Add(addDefaultParts ? Database.PartLists(_type).GetDefault.name : string.Empty);
            }
        }

        #region VehicleLocomotion-related
        public LocomotionParameter LocomotionParam
        {
            get { return m_locomotionParameter; }
        }

        public LocomotionParameter NormalizedLocomotionParam
        {
            get { return m_normalizedLocomotionParameter; }
        }

        public bool ConfigurationValid
        {
            get { return m_configurationValid; }
        }

        protected override void UpdateParameterInternal()
        {
            if (m_locomotionParameter == null)
            {
                m_locomotionParameter = new LocomotionParameter();
            }

            m_locomotionParameter.ResetValues();
            m_configurationValid = true;

            string _partName;
            // GetPart throws if m_parts has fewer entries than Database.PartTypeCount.
            for (int _type = 0; _type < Database.PartTypeCount; _type++)
            {
                _partName = GetPart(_type);
                Database.PartLists(_type).ValidatePart(_partName);
                if (!string.IsNullOrEmpty(_partName))
                {
                    m_locomotionParameter.AddPartValues(Database.PartLists(_type).GetByName(_partName).locomotionParameter);
                }
                else
                {
                    // An empty name marks the configuration invalid, but the remaining parts are
                    // still summed into the totals.
                    m_configurationValid = false;
                }
            }

            // When the configuration is invalid, the normalized values keep their previous result,
            // or stay null if they were never computed.
            if (!m_configurationValid) return;
            CalculateNormalizedParameter();

            m_configurationValid = true;
        }

        private void CalculateNormalizedParameter()
        {
            // Each value is (total − minimum) divided by maximum. For example, speed 12 with a
            // minimum of 4 and a maximum of 16 gives 0.5.
            m_normalizedLocomotionParameter = new LocomotionParameter(
                (m_locomotionParameter.speed - Database.MinimumConfiguration.speed) / Database.MaxiumConfiguration.speed,
                (m_locomotionParameter.acceleration - Database.MinimumConfiguration.acceleration) / Database.MaxiumConfiguration.acceleration,
                (m_locomotionParameter.braking - Database.MinimumConfiguration.braking) / Database.MaxiumConfiguration.braking,
                (m_locomotionParameter.handling - Database.MinimumConfiguration.handling) / Database.MaxiumConfiguration.handling,
                (m_locomotionParameter.grip - Database.MinimumConfiguration.grip) / Database.MaxiumConfiguration.grip,
                (m_locomotionParameter.weight - Database.MinimumConfiguration.weight) / Database.MaxiumConfiguration.weight
                );
        }

        #endregion

        protected override void CheckCompatibility(int prevMain, int prevSub)
        {
            Console.LogMessage(ConsoleCategory.SaveLoadSystem, "actual implementation...");
        }
    }

    /// <summary>
    /// Holds the derived locomotion values. Because BaseSave reads only fields declared on the
    /// runtime type, these fields are never saved.
    /// </summary>
    public class VehicleProtectedParameter : BaseParameter
    {
        protected LocomotionParameter m_locomotionParameter;
        protected LocomotionParameter m_normalizedLocomotionParameter;
        protected bool m_configurationValid;

        public VehicleProtectedParameter() : base()
        {
        }

        public override void Initialize()
        {
            // Flagging dirty after a load recomputes the derived stats from the loaded parts and
            // marks the vehicle as changed.
            FlagAsDirty();
        }
        protected override void CheckCompatibility(int prevMain, int prevSub)
        {
        }
    }
}
