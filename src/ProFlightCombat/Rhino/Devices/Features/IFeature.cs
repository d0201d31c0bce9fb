using System;

namespace ProFlightCombat.Rhino.Devices.Features
{
    /// <summary>
    /// One setting the device holds: the command that asks for it or sets it, and the reading of
    /// the device's report about it.
    /// </summary>
    public interface IFeature
    {
        EventHandler FeatureVariableChanged { get; set; }

        void ProcessCommand(RhinoDevice sender, byte[] data);

        object GetValue();

        byte[] GetCommand(byte commandType, byte instructionType);
    }
}
