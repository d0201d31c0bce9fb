/*
 * Drives the axis curve manager against a simulated stick that each test builds with only a 10-bit
 * X axis; its control endpoint keeps the axis data store, and its background thread reports every
 * axis's table output every 20 milliseconds. Each test gets a fresh instance, so the hardware,
 * device, manager and event list start empty. The upload events append to m_events, and the
 * finished or failed event also releases m_uploadEnded, which the tests wait on with a timeout.
 * Stored settings and reported values are read through the two helpers below.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using ProFlightCombat.Rhino;
using ProFlightCombat.Rhino.Devices;
using Xunit;
using Zalvazo.Branding.ProFlightCombat;
using Zalvazo.Devices;
using Zalvazo.WPF_ControlLib;

public class AxisCurveManagerTests
{
    private const uint XAxis = 0x30;
    private const int BitCount = 10;

    /// <summary>
    /// Its own simulated stick rather than the attached one from HidHardware.Find, so each test
    /// starts with the straight table and the default settings; 10 bits give 1 &lt;&lt; 10 = 1024
    /// positions.
    /// </summary>
    private readonly HidHardware m_hardware = new HidHardware("Stick", new HidAxis(XAxis, "X-Axis", BitCount));
    private readonly RhinoDevice m_device;
    private readonly AxisCurveManager m_manager;
    private readonly List<string> m_events = new List<string>();
    private readonly ManualResetEvent m_uploadEnded = new ManualResetEvent(false);

    public AxisCurveManagerTests()
    {
        m_device = new RhinoDevice(m_hardware);
        m_manager = new AxisCurveManager(m_device);
        m_manager.UploadStarted += (sender, e) => m_events.Add("started");
        m_manager.UploadProgressUpdated += (sender, e) => m_events.Add("progress " + e.Percent);
        m_manager.UploadFinished += (sender, e) => { m_events.Add("finished"); m_uploadEnded.Set(); };
        m_manager.UploadFailed += (sender, e) => { m_events.Add("failed"); m_uploadEnded.Set(); };
    }

    /// <summary>
    /// Returns the curve values sent back for the id, or null if none arrive; it reads the local
    /// right after GetAxisCurveValues, so it relies on AxisDataReceived being raised before that
    /// call returns, as the stub endpoint raises its input report inside SetFeature.
    /// </summary>
    private CurveValues ReadBack(uint hidId)
    {
        CurveValues received = null;
        m_manager.AxisDataReceived += (sender, e) => received = e.Values;
        m_manager.GetAxisCurveValues(hidId);
        return received;
    }

    /// <summary>
    /// The second report for the axis, which the device sent after the position was set.
    /// </summary>
    private int ReportedValue(uint hidId)
    {
        // Reports arrive on the hardware's reporting thread, so a blocking collection hands them
        // over; the first may have been read before the position changed, hence the second is
        // returned, each wait giving up after 5 seconds.
        var reports = new BlockingCollection<int>();
        EventHandler<HidControlEventArgs> handler = (sender, e) => { if (e.Id == hidId) reports.Add(e.Value); };
        m_device.HidReportData += handler;
        int value;
        Assert.True(reports.TryTake(out value, 5000) && reports.TryTake(out value, 5000));
        m_device.HidReportData -= handler;
        return value;
    }

    [Fact]
    public void UploadedCurveIsReportedAndReadBackForItsAxis()
    {
        CurveValues values = new CurveValues(XAxis, AxisResponseCurve.CurveType.SCurve, 900, 800, 100, 700, 300);
        m_manager.UploadAxisResponseCurve(XAxis, BitCount, values);

        Assert.True(m_uploadEnded.WaitOne(5000));
        Assert.Equal("started", m_events[0]);
        // Progress may be reported several times, but the last one before finished has to be 100.
        Assert.Equal("progress 100", m_events[m_events.Count - 2]);
        Assert.Equal("finished", m_events[m_events.Count - 1]);
        CurveValues stored = ReadBack(XAxis);
        Assert.Equal(XAxis, stored.HidId);
        Assert.True(stored.EqualTo(values));
    }

    [Fact]
    public void UploadForAnAxisTheDeviceDoesNotHaveRaisesNothing()
    {
        m_manager.UploadAxisResponseCurve(0x99, BitCount, new CurveValues());

        Assert.False(m_uploadEnded.WaitOne(200));
        Assert.Empty(m_events);
        Assert.Null(ReadBack(0x99));
    }

    [Fact]
    public void FailedBulkUploadRaisesUploadFailedAndKeepsNoSettings()
    {
        CurveValues before = ReadBack(XAxis);
        // A table for a 9-bit axis does not fit this 10-bit one, so the device fails the transfer.
        m_manager.UploadAxisResponseCurve(XAxis, BitCount - 1, new CurveValues(XAxis, AxisResponseCurve.CurveType.JCurve, 500, 500, 0, 500, 0));

        Assert.True(m_uploadEnded.WaitOne(5000));
        Assert.Equal(new[] { "failed" }, m_events);
        Assert.True(ReadBack(XAxis).EqualTo(before));
    }

    [Fact]
    public void CrossHairSitsOnTheUploadedCurveAtTheReportedValue()
    {
        CurveValues values = new CurveValues(XAxis, AxisResponseCurve.CurveType.JCurve, 900, 800, 100, 800, 0);
        m_manager.UploadAxisResponseCurve(XAxis, BitCount, values);
        Assert.True(m_uploadEnded.WaitOne(5000));
        m_hardware.Axes[0].Position = 700;
        int reported = ReportedValue(XAxis);

        AxisControl axis = new AxisControl { HidId = XAxis, BitCount = BitCount, StoredValues = values };
        double x, y;
        axis.GetCrossHairPositionPercentage(reported, out x, out y);

        Assert.Equal(1022, axis.MaxAxisValue);
        Assert.InRange(reported, 200, 600);
        Assert.Equal(700 / 1023.0, x, 2);
        Assert.Equal(reported / 1023.0, y, 2);
    }

    [Fact]
    public void DevicesOpenByProductName()
    {
        RhinoDevice stick = new RhinoDevice(RhinoDevice.StickProductName);
        RhinoDevice missing = new RhinoDevice("Pedals");

        Assert.True(stick.IsComplete);
        Assert.Equal("X-Axis", stick.Axes[0].Name);
        Assert.False(missing.IsComplete);
        Assert.Empty(missing.Axes);
    }
}
