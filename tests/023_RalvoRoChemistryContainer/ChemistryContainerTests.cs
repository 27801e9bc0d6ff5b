/*
 * Checks the chemistry container manager. It builds vessels, transfer containers, pipes and
 * combined apparatus by type id from the config folder, adds and takes reagents, and reads the
 * liquid level when tilted. It also covers links, heat sources, saving and restoring a vessel, and
 * error logging. A Lazy creates the manager once per process, starting the engine first and then
 * calling Init, so every test shares it and its owners. Reagent changes show up later, not
 * straight after a call, so the tests poll with WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Interface;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;
using Xunit;
using EngineTests = Tests.RalvoRo.ChemistryEngine.ChemistryEngineTests;

namespace Tests.RalvoRo.ChemistryContainer
{
    // Vessel types are those of 023's ContainerConfig.json: 1 beaker (cylinder r 3.5, h 6.5), 2 test tube
    // (r 1, h 15), 10 glass tube (r 0.3, length 30), 20 gas generator (flask + delivery tube).
    [Collection("ChemistryEngine")]   // one engine per process: its users run one at a time
    public class ChemistryContainerTests
    {
        /// <summary>
        /// On first use the Lazy starts the engine and then runs Init, in that order and only once;
        /// every later mgr.Value returns the same manager.
        /// </summary>
        internal static readonly Lazy<ChemistryContainerMgr> mgr = new Lazy<ChemistryContainerMgr>(() =>
        {
            EngineTests.Engine();
            var m = ChemistryContainerMgr.GetInstance();
            m.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/StreamingAssets"));
            return m;
        });

        private static IReactionOwner Beaker()
        {
            // Every call makes a new beaker, type 1, so tests never share a vessel's contents.
            var beaker = mgr.Value.CreateContainer(1);
            beaker.SetContainerSpeedRate(10);
            return beaker;
        }

        [Fact]
        public void InitLoadsTheConfigFolder()
        {
            var beaker = Beaker();
            Assert.Equal("Beaker", beaker.Name);
            // The volume is the cylinder's π r² h taken from the config: π × 3.5² × 6.5.
            Assert.Equal(Math.PI * 3.5 * 3.5 * 6.5, beaker.ContainerVolume, 6);
            Assert.True(mgr.Value.ContainsOwner(beaker.OwnerID));
        }

        [Fact]
        public void ApparatusIsCreatedAndRemoved()
        {
            var tube = mgr.Value.CreateTransferContainer(2);
            var pipe = mgr.Value.CreateTransferPipe(10);
            var generator = mgr.Value.CreateCombineContainer(20);
            // A test tube of radius 1 and height 15 holds π × 1² × 15; the glass tube of radius
            // 0.3 and length 30 holds π × 0.09 × 30.
            Assert.Equal(Math.PI * 15, tube.ContainerVolume, 6);
            Assert.Equal(Math.PI * 0.09 * 30, pipe.ContainerVolume, 6);
            // The gas generator is one owner whose child owners are keyed by name.
            Assert.Equal(new[] { "DeliveryTube", "Flask" }, generator.GetChildOwners().Keys.OrderBy(k => k));
            Assert.NotEmpty(generator.GetChildOwnerID("Flask"));
            Assert.True(mgr.Value.RemoveOwner(tube.OwnerID));
            Assert.False(mgr.Value.ContainsOwner(tube.OwnerID));
            // An unknown type id gives null rather than an exception.
            Assert.Null(mgr.Value.CreateTransferContainer(99));
        }

        [Fact]
        public void ReagentsInAVesselFollowItsGeometry()
        {
            var beaker = Beaker();
            var changed = new List<Dictionary<string, object>>();
            // The list is locked because the notification may be raised on another thread while
            // the test reads it.
            beaker.OnDrugChangedNotify += (s, e) => { lock (changed) changed.Add(e.Datas); };
            Assert.True(beaker.AddDrug("Top", 6, 20, (int)PhysicalType.Liquid));
            // Adding at Top is accepted while adding at Side is refused, so the add point is
            // checked.
            Assert.False(beaker.AddDrug("Side", 6, 20, (int)PhysicalType.Liquid));
            Assert.True(EngineTests.WaitFor(() => Math.Abs(beaker.LiquidVolume - 20) < 1e-6));
            // 20 of this liquid weighs 20, a density of 1.
            Assert.Equal(20, beaker.LiquidMass, 6);
            Assert.True(EngineTests.WaitFor(() => { lock (changed) return changed.Any(d => d.ContainsKey("CnName") && Equals(d["CnName"], "水")); }));

            // Upright, the level is the water column over the vessel height.
            double upright = beaker.GetLiquidLevel(beaker.LiquidVolume);
            // 20 / (π × 3.5²) is a column of about 0.52, and dividing by the height 6.5 gives a
            // level of about 0.08.
            Assert.Equal(20 / (Math.PI * 3.5 * 3.5) / 6.5, upright, 6);
            Assert.True(beaker.SetRotationAngle(60));
            double tilted = beaker.GetLiquidLevel(beaker.LiquidVolume);
            // At 60 degrees the level is still a fraction but differs from the upright one; the
            // angle is reset so the later steps see an upright vessel.
            Assert.InRange(tilted, 0.001, 1);
            Assert.NotEqual(upright, tilted, 3);
            Assert.True(beaker.SetRotationAngle(0));

            IArtFutureData taken = beaker.TakeLiquidDrug(5);
            // TakeLiquidDrug returns at once; its data is filled in when IsUpdate turns true, by
            // which time 5 has left the 20, leaving 15.
            Assert.True(EngineTests.WaitFor(() => taken.IsUpdate && Math.Abs(beaker.LiquidVolume - 15) < 1e-6));
            Assert.False(string.IsNullOrEmpty(taken.ArtID));
        }

        [Fact]
        public void VesselsConnectAndHeat()
        {
            var beaker = Beaker();
            var pipe = mgr.Value.CreateTransferPipe(10);
            Assert.True(mgr.Value.CreateLink(beaker.OwnerID, "Top", pipe.OwnerID, "In", false));
            // A link at a point the beaker does not have is refused.
            Assert.False(mgr.Value.CreateLink(beaker.OwnerID, "Nowhere", pipe.OwnerID, "In", false));
            // RemoveLink accepts only a link that exists in both directions.
            Assert.True(EngineTests.WaitFor(() => mgr.Value.RemoveLink(beaker.OwnerID, "Top", pipe.OwnerID, "In")));

            beaker.AddDrug("Top", 6, 50, (int)PhysicalType.Liquid);
            Assert.True(EngineTests.WaitFor(() => beaker.LiquidVolume > 49));
            // The engine component has the same id as the vessel's OwnerID, which is how its
            // temperature is read.
            var engine = (ContainerComponent)ChemistryEngineMgr.Instance.GetComponentById(beaker.OwnerID);
            Assert.True(mgr.Value.UpdateHeatSource(beaker.OwnerID, 300, 300));
            Assert.True(EngineTests.WaitFor(() => engine.Temperature > 26));
            Assert.True(mgr.Value.RemoveHeatSource(beaker.OwnerID));
        }

        [Fact]
        public void SavedVesselIsRestoredAndLogsGoToTheLogger()
        {
            var beaker = Beaker();
            beaker.AddDrug("Top", 4, 5, (int)PhysicalType.Solid);
            beaker.AddDrug("Top", 6, 30, (int)PhysicalType.Liquid);
            Assert.True(EngineTests.WaitFor(() => beaker.SolidMass > 4.9 && beaker.LiquidVolume > 29));
            ContainerRecord record = beaker.GetContainerRecord();
            // The record holds one artifact per reagent, the solid and the liquid.
            Assert.Equal(2, record.artifacts.Count);
            beaker.ClearDrugs();
            Assert.True(EngineTests.WaitFor(() => beaker.LiquidVolume == 0 && beaker.SolidMass == 0));
            beaker.RecoverContainerRecord(record);
            // Restoring the record after ClearDrugs brings back 5 of solid and 30 of liquid.
            Assert.True(EngineTests.WaitFor(() => Math.Abs(beaker.SolidMass - 5) < 1e-6 && Math.Abs(beaker.LiquidVolume - 30) < 1e-6));

            var log = new RecordingLogger();
            // LoggerImpl is static, so the finally block sets it back to null to keep other tests
            // from writing into this logger.
            Logger.LoggerImpl = log;
            try
            {
                Assert.Null(mgr.Value.GetIReactionOwner("no-such-owner", "Top"));
                // An unknown owner id returns null and logs exactly this error.
                Assert.Contains("containerOwners Without BaseOwner", log.Errors);
            }
            finally
            {
                Logger.LoggerImpl = null;
            }
        }

        /// <summary>
        /// Keeps only ErrorLog output, formatted and under a lock; every other method discards its
        /// input.
        /// </summary>
        private class RecordingLogger : global::RalvoRo.ChemistryContainer.ILogger
        {
            public readonly List<string> Errors = new List<string>();
            public void Log(string color, string format, params string[] args) { }
            public void ErrorLog(string format, params string[] args) { lock (Errors) Errors.Add(string.Format(format, args)); }
            public void InfoLog(string format, params string[] args) { }
            public void NotifyLog(string format, params string[] args) { }
            public void TransLog(string format, params string[] args) { }
            public void TransferLog(string format, params string[] args) { }
            public void Log(string msg) { }
            public void LogInfo(string msg) { }
            public void LogError(string msg) { }
            public void LogWarning(string msg) { }
            public void LogFormat(string msg, params object[] objs) { }
            public void LogInfoFormat(string msg, params object[] objs) { }
            public void LogWarningFormat(string msg, params object[] objs) { }
            public void LogErrorFormat(string msg, params object[] objs) { }
            public void DebugLog() { }
        }
    }
}
