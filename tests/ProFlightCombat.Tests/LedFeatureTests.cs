/*
 * Checks the byte commands the LED brightness and colour features build and how they read a device
 * report.
 */
using ProFlightCombat.Rhino;
using ProFlightCombat.Rhino.Devices;
using ProFlightCombat.Rhino.Devices.Features;
using Xunit;

public class LedFeatureTests
{
    private const byte ValueRequest = 2;
    private const byte Set = 1;

    [Fact]
    public void BrightnessCommandsAndReportsHoldItTo100()
    {
        LedBrightnessFeature feature = new LedBrightnessFeature { Brightness = 150 };
        RhinoDevice device = new RhinoDevice("Pedals");
        object changedBy = null;
        feature.FeatureVariableChanged = (sender, e) => changedBy = sender;

        // A command is the id, the request and a byte fixed per feature, 2 here and 3 for colour;
        // Set appends the value, and 150 is held at 100.
        Assert.Equal(new byte[] { 9, ValueRequest, 2 }, feature.GetCommand(9, ValueRequest));
        Assert.Equal(new byte[] { 9, Set, 2, 100 }, feature.GetCommand(9, Set));

        // The report has one leading byte, then id, command, feature byte and value; 120 is held
        // at 100, and the change handler receives the device as sender, here one opened for an
        // absent product.
        feature.ProcessCommand(device, new byte[] { 0, 9, 1, 2, 120 });
        Assert.Equal((byte)100, feature.GetValue());
        Assert.Same(device, changedBy);
    }

    [Fact]
    public void ColourCommandsAndReportsCarryRedGreenBlue()
    {
        IFeature feature = new LedRgbColourFeature { ColourValue = new Colour { Red = 1, Green = 2, Blue = 3 } };
        bool changed = false;
        feature.FeatureVariableChanged = (sender, e) => changed = true;

        Assert.Equal(new byte[] { 9, ValueRequest, 3 }, feature.GetCommand(9, ValueRequest));
        Assert.Equal(new byte[] { 9, Set, 3, 1, 2, 3 }, feature.GetCommand(9, Set));

        feature.ProcessCommand(null, new byte[] { 0, 9, 1, 3, 10, 20, 30 });
        Assert.Equal(new byte[] { 10, 20, 30 }, feature.GetValue());
        Assert.True(changed);
    }
}
