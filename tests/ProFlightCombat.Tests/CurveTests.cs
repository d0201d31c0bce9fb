/*
 * Checks the response curve calculator and the curve settings record with no device involved: J
 * and S curve shapes from deadband, saturation and curvature, the two-byte table sent to the
 * device, the settings' byte layout, and their equality and scaling rules.
 */
using System;
using Xunit;
using Zalvazo.Branding.ProFlightCombat;
using Zalvazo.WPF_ControlLib;

public class CurveTests
{
    private static AxisResponseCurve Curve(AxisResponseCurve.CurveType type, double deadBand, double saturationX, double saturationY, double curvature)
    {
        return new AxisResponseCurve { Curve = type, DeadBand = deadBand, SaturationX = saturationX, SaturationY = saturationY, Curvature = curvature };
    }

    [Fact]
    public void JCurveHoldsDeadbandRisesAndSaturates()
    {
        int[] straight = Curve(AxisResponseCurve.CurveType.JCurve, 0, 1, 1, 0).GetResponseCurve(0, 2048, 0, 2048);
        int[] shaped = Curve(AxisResponseCurve.CurveType.JCurve, 0.1, 0.8, 0.9, 0.5).GetResponseCurve(0, 2048, 0, 2048);
        int[] bentUp = Curve(AxisResponseCurve.CurveType.JCurve, 0.1, 0.8, 0.9, -0.5).GetResponseCurve(0, 2048, 0, 2048);

        Assert.Equal(2048, straight.Length);
        Assert.Equal(1000, straight[1000]);
        Assert.Equal(2047, straight[2047]);
        // Deadband: the first tenth of the input gives the lowest output.
        Assert.Equal(0, shaped[204]);
        // 0.1 × 2047 = 204.7, so index 204 still lies inside the deadband while 300 lies past it.
        Assert.True(shaped[300] > 0);
        // Saturation: from 0.8 of the input the output holds at 0.9 of its range.
        Assert.Equal(1842, shaped[1638]);
        Assert.Equal(1842, shaped[2047]);
        Assert.True(shaped[1636] < 1842);
        // Curvature: halfway up the rise, positive bends below the straight rise, negative above.
        int halfway = (int)(0.45 * 2047);
        Assert.InRange(shaped[halfway], 0, 900);
        Assert.InRange(bentUp[halfway], 1000, 1842);
    }

    [Fact]
    public void SCurveMirrorsAroundTheCentreWithTheDeadbandThere()
    {
        int[] values = Curve(AxisResponseCurve.CurveType.SCurve, 0.2, 0.5, 1, 0.5).GetResponseCurve(0, 2048, 0, 2048);

        Assert.Equal(1024, values[1023]);
        Assert.Equal(1024, values[1024]);
        Assert.Equal(1024, values[1023 - 200]);
        Assert.Equal(0, values[0]);
        // Deadband and saturation apply to each half around the centre indices 1023 and 1024,
        // which both give 1024; at saturation 0.5 the outer inputs already hold at the ends, so
        // 510 gives 0 and 1537 gives 2047.
        Assert.Equal(0, values[510]);
        Assert.Equal(2047, values[1537]);
        for (int offset = 0; offset < 1024; offset += 50)
        {
            // Mirrored within the rounding of each side to whole outputs.
            Assert.InRange(values[1023 - offset] + values[1024 + offset], 2046, 2048);
        }
        Assert.True(values[700] > 0 && values[700] < 1024);
    }

    [Fact]
    public void DeviceTableIsCentredOnTheRestPosition()
    {
        // Bit count 10 gives 1024 entries of two bytes, most significant first as the entry
        // function reads them; rest position 300 maps to the middle output 512, so each side has
        // its own slope and 150 lands halfway at 256.
        byte[] data = Curve(AxisResponseCurve.CurveType.SCurve, 0, 1, 1, 0).GetResponseCurveData(10, 300);
        Func<int, int> entry = index => data[index * 2] << 8 | data[index * 2 + 1];

        Assert.Equal(2048, data.Length);
        Assert.Equal(0, entry(0));
        Assert.Equal(512, entry(300));
        Assert.Equal(256, entry(150));
        Assert.Equal(1023, entry(1023));
    }

    [Fact]
    public void CurveValuesRoundTripThroughTheirBytes()
    {
        CurveValues values = new CurveValues(0x01020304, AxisResponseCurve.CurveType.SCurve, 900, 800, 100, 650, 511);
        byte[] report = new byte[5 + CurveValues.SerializedLength];
        Array.Copy(values.Serialize(), 0, report, 5, CurveValues.SerializedLength);

        CurveValues read = new CurveValues();
        read.Deserialize(report, 5);

        Assert.Equal(0x01020304u, read.HidId);
        Assert.True(read.EqualTo(values));
        // The first seven bytes are the id 0x01020304 most significant first, curve type 1 for
        // SCurve, then XSaturation 900 as 0x0384.
        Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x04, 1, 0x03, 0x84 }, values.Serialize()[0..7]);
    }

    [Fact]
    public void EqualToIgnoresHidIdAndFailsOnAnyCurveField()
    {
        Func<CurveValues> make = () => new CurveValues(7, AxisResponseCurve.CurveType.JCurve, 900, 800, 100, 650, 511);
        CurveValues values = make();
        CurveValues other = make();
        other.HidId = 8;
        Assert.True(values.EqualTo(other));

        Action<CurveValues>[] changes =
        {
            v => v.Curve = AxisResponseCurve.CurveType.SCurve,
            v => v.XSaturation++,
            v => v.YSaturation++,
            v => v.Deadband++,
            v => v.Curvature++,
            v => v.CenterIndex++,
        };
        foreach (Action<CurveValues> change in changes)
        {
            other = make();
            change(other);
            Assert.False(values.EqualTo(other));
        }
    }

    [Fact]
    public void CalculatorValuesScaleTheAttributes()
    {
        // Arguments after the curve type are XSaturation, YSaturation, Deadband, Curvature and
        // CenterIndex; 250 reads as 0.25 and 1000 as 1.0, Curvature spans -1 at 0 to 1 at
        // MaxAttributeValue, and a default record reads as 0.
        CurveValues values = new CurveValues(0, AxisResponseCurve.CurveType.JCurve, 250, 1000, 100, 0, 0);
        Assert.Equal(0.25, values.XSaturationForCalculator);
        Assert.Equal(1.0, values.YSaturationForCalculator);
        Assert.Equal(0.1, values.DeadbandForCalculator);
        Assert.Equal(-1.0, values.CurvatureForCalculator);
        Assert.Equal(0.0, new CurveValues().CurvatureForCalculator);
        values.Curvature = CurveValues.MaxAttributeValue;
        Assert.Equal(1.0, values.CurvatureForCalculator);
    }
}
