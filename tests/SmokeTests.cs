using System;
using ScpiInstrument;
using TelbeRen.ValiFrame.Base;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void RoundTrip()
    {
        using (var server = new ScpiInstrumentServer(new[] { "*IDN?=Maker,Model1,1,2" }, 0))
        {
            var i = new VFVisaInstrument("x");
            i.Connect(server.Address, TimeSpan.FromSeconds(5), true, false);
            i.SendCommand(":VOLT1 1.5V");
            Assert.Equal(1.5, i.QueryDouble("v", "volt1?"));
            Assert.Equal("Model1", i.Model);
        }
    }
}
