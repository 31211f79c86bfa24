// Stand-in for Rewired's ControllerMap and ActionElementMap (the plug-in cannot be had here): a player's bindings for one controller type, category and layout.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>A player's copy of a map of the InputManager; the game switches it on and off.</summary>
    public sealed class ControllerMap
    {
        private readonly ControllerType m_controllerType;
        private readonly int m_categoryId;
        private readonly int m_layoutId;
        private readonly List<ActionElementMap> m_elementMaps = new List<ActionElementMap>();

        internal ControllerMap(ControllerMapData data)
        {
            m_controllerType = data.controllerType;
            m_categoryId = data.categoryId;
            m_layoutId = data.layoutId;
            enabled = data.enabled;
            if (data.bindings != null)
            {
                foreach (ActionElementMapData binding in data.bindings)
                {
                    m_elementMaps.Add(new ActionElementMap(binding));
                }
            }
        }

        public ControllerType controllerType
        {
            get { return m_controllerType; }
        }

        public int categoryId
        {
            get { return m_categoryId; }
        }

        public int layoutId
        {
            get { return m_layoutId; }
        }

        public bool enabled { get; set; }

        internal IList<ActionElementMap> elementMaps
        {
            get { return m_elementMaps; }
        }
    }

    /// <summary>One binding of a map: a controller element that drives an action.</summary>
    public sealed class ActionElementMap
    {
        private readonly int m_actionId;
        private readonly string m_element;
        private readonly AxisRange m_axisRange;
        private readonly Pole m_axisContribution;
        private readonly bool m_invert;

        internal ActionElementMap(ActionElementMapData data)
        {
            m_actionId = data.actionId;
            m_element = data.element;
            m_axisRange = data.axisRange;
            m_axisContribution = data.axisContribution;
            m_invert = data.invert;
        }

        internal int actionId
        {
            get { return m_actionId; }
        }

        internal string element
        {
            get { return m_element; }
        }

        /// <summary>What this binding adds to its action this frame (negative for a negative contribution).</summary>
        internal float Evaluate(Controller controller)
        {
            float value = controller.GetElementValue(m_element);
            if (m_axisRange == AxisRange.Positive)
            {
                value = Mathf.Max(value, 0f);
            }
            else if (m_axisRange == AxisRange.Negative)
            {
                value = Mathf.Max(-value, 0f);
            }
            if (m_invert)
            {
                value = -value;
            }
            return m_axisContribution == Pole.Negative ? -value : value;
        }
    }
}
