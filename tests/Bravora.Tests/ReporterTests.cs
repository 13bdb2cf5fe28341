/*
 * Checks that GetAllVentilation turns a session's timed ventilation volumes into evenly spaced
 * chart points, interpolating straight lines between the recorded samples both while volume rises
 * and after it falls.
 */
using System;
using System.Linq;
using Bravora.Domain;
using Bravora.Domain.Session;
using Bravora.Reporter;
using Xunit;

namespace Bravora.Tests
{
    /// <summary>
    /// The report's chart points, from the report window's own source (the window itself is WPF).
    /// </summary>
    public class ReporterTests
    {
        [Fact]
        public void VentilationChartRunsForwardAcrossAFall()
        {
            var start = new DateTime(2026, 1, 1, 12, 0, 0);
            var session = new CprSession("s", "1", 30, 2, start, start.AddSeconds(5));
            foreach (var (ms, volume) in new[] { (0, 300), (1200, 500), (2400, 100) })
                session.Write(ManekenDataFactory.CreateDirectData(1, 0, 0, volume, 0, true, start.AddMilliseconds(ms)));

            var points = new GetAllPoints().GetAllVentilation(session);

            // Each 1200 ms gap between samples is split into five 240 ms steps, so 300→500 climbs
            // 40 per step and 500→100 drops 80 per step, with x still increasing through the fall.
            Assert.Equal(new[] { 0, 240, 480, 720, 960, 1200, 1440, 1680, 1920, 2160, 2400 }, points.Select(p => p.x));
            Assert.Equal(new[] { 300, 340, 380, 420, 460, 500, 420, 340, 260, 180, 100 }, points.Select(p => p.y));
        }
    }
}
