/*
 * Serves as the base for device features that parse incoming command data, report their current
 * value and build outgoing command bytes. FireChangedCommand notifies whatever delegate
 * FeatureVariableChanged holds.
 */
using System;

namespace ProFlightCombat.Rhino.Devices.Features
{
    public abstract class FeatureBase : IFeature
    {
        #region IFeature Members

        /// <summary>
        /// This is a delegate property, not an event, so assigning it replaces any handler already
        /// held.
        /// </summary>
        public EventHandler FeatureVariableChanged { get; set; }

        public abstract void ProcessCommand(RhinoDevice sender, byte[] data);

        public abstract object GetValue();

        public abstract byte[] GetCommand(byte commandType, byte instructionType);

        protected virtual void FireChangedCommand(RhinoDevice sender)
        {
            if (FeatureVariableChanged != null)
            {
                FeatureVariableChanged(sender, null);
            }
        }

        #endregion
    }
}
