/*
 * Runs one reaction in a container vessel built from a config folder, then prints what the vessel
 * holds. Arguments are parsed into the vessel type, drugs and conditions. The engine database and
 * loggers are set before the container manager is initialised, and then the vessel is created.
 * Event handlers feed a running-reaction counter and a last-event time, which Example024.Settle
 * polls to decide when the vessel has gone quiet. The optional restore pass saves a record, clears
 * the vessel and recovers it. Teardown removes the vessel and then stops the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Interface;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace Examples
{
    // 023_RalvoRoChemistryContainer: mono out/Examples.exe 023 [--config DIR] [--db DIR] [vessel=TYPE]
    //   DRUG:AMOUNT:PHASE... [angle=DEG] [stir] [flame=TEMP] [seconds=N] [restore]
    // PHASE is solid, liquid, gas or solution (amounts in g for solids, ml otherwise); TYPE is a ContainerType
    // of ContainerConfig.json (1 beaker, 2 test tube). e.g. 023 4:5:solid 1:20:solution
    public static class Example023
    {
        public static int Run(string[] args)
        {
            // Default paths sit under the application's base directory; --config and --db replace
            // them.
            string assets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/StreamingAssets");
            string config = assets, db = Path.Combine(assets, "DataBase/");
            int vesselType = 1;
            double seconds = 30, angle = -1, flame = 0;
            bool stir = false, restore = false;
            var drugs = new List<string[]>();
            // The first matching branch wins, so a drug must be written as exactly three
            // colon-separated parts, and anything else is rejected with exit code 2.
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                // The i + 1 guard means a trailing --config or --db with no value falls through to
                // the other tests and ends as an unknown argument. Malformed numbers make
                // int.Parse or double.Parse throw instead of being reported.
                if (a == "--config" && i + 1 < args.Length) config = args[++i];
                else if (a == "--db" && i + 1 < args.Length) db = args[++i];
                else if (a.StartsWith("vessel=")) vesselType = int.Parse(a.Substring(7));
                else if (a.StartsWith("angle=")) angle = double.Parse(a.Substring(6));
                else if (a.StartsWith("flame=")) flame = double.Parse(a.Substring(6));
                else if (a.StartsWith("seconds=")) seconds = double.Parse(a.Substring(8));
                else if (a == "stir") stir = true;
                else if (a == "restore") restore = true;
                else if (a.Split(':').Length == 3) drugs.Add(a.Split(':'));
                else { Console.Error.WriteLine("unknown argument: " + a); return 2; }
            }

            // The caller's part: the engine's database first, then the container manager's config folder.
            ChemistryEngineMgr.DatabaseRoot = db;
            // The engine logger is Example024's console logger, so engine warnings and errors show
            // with the "[engine]" prefix.
            ChemistryEngineMgr.Instance.SetLogger(new Example024.ConsoleLogger());
            Logger.LoggerImpl = new ErrorLogger();
            ChemistryContainerMgr mgr = ChemistryContainerMgr.GetInstance();
            mgr.Init(config);

            // CreateContainer gives null for a type the config folder does not define, and the run
            // exits with 1.
            IReactionOwner vessel = mgr.CreateContainer(vesselType);
            if (vessel == null)
            {
                Console.Error.WriteLine("no vessel of type " + vesselType + " in " + config);
                return 1;
            }
            Example024.Print("vessel {0} ({1}): capacity {2:0.##} ml", vessel.Name, vessel.OwnerID, vessel.ContainerVolume);
            // Both locals are captured by the handlers below and read by Settle through delegates,
            // so they keep their latest values while Settle waits.
            DateTime lastEvent = DateTime.Now;
            int running = 0;
            vessel.OnReactionNotify += (s, e) =>
            {
                // A Start adds one and any other state takes one away. For example, Start followed
                // by a non-Start state brings the counter back to 0.
                Interlocked.Add(ref running, e.DrugReac.ReacState == RalvoRo.ChemistryEngine.Events.ReactionState.Start ? 1 : -1);
                Example024.Print("reaction {0}: {1}", e.DrugReac.ReacState, e.DrugReac.Formula);
            };
            vessel.OnPhenomenonNotify += (s, e) => Example024.Print("phenomenon {0} {1}", e.DrugPhen.phenType, e.DrugPhen.phenState);
            // Only drug-list changes refresh lastEvent here, so Settle's one-second quiet window
            // counts from the last list change.
            vessel.OnDrugListChangedNotify += (s, e) => lastEvent = DateTime.Now;
            vessel.OnDrugChangedNotify += (s, e) =>
            {
                object name, ops;
                e.Datas.TryGetValue("CnName", out name);
                // OperateTypes may arrive as a collection, which is joined with "/", for example
                // two types give "A/B". A string is excluded because it is itself enumerable and
                // would be split into characters.
                if (e.Datas.TryGetValue("OperateTypes", out ops) && ops is System.Collections.IEnumerable && !(ops is string))
                    ops = string.Join("/", ((System.Collections.IEnumerable)ops).Cast<object>());
                // Changes whose only operation is "React" are skipped to keep the output short,
                // and a change with no OperateTypes entry is never printed.
                if (ops != null && ops.ToString() != "React")
                    Example024.Print("drug {0} {1}", name, ops);
            };
            vessel.OnExceptionNotify += (s, e) => Example024.Print("exception: {0}", e.message);

            // An angle of -1 means "not given", so 0 is still a valid angle to set.
            if (angle >= 0) vessel.SetRotationAngle(angle);
            if (stir) vessel.SwitchStirState(true);
            // Heat is applied only for a positive flame temperature, and it is addressed to the
            // vessel by its OwnerID.
            if (flame > 0) mgr.UpdateHeatSource(vessel.OwnerID, flame, 300);
            string channel = FirstChannel(vesselType);
            foreach (var d in drugs)
            {
                // The phase is parsed case-insensitively as a PhysicalType name and passed on as
                // its integer value. An unknown name makes Enum.Parse throw.
                int phase = (int)(PhysicalType)Enum.Parse(typeof(PhysicalType), d[2], true);
                // AddDrug reports whether the drug was accepted, and every drug goes through the
                // same channel.
                bool queued = vessel.AddDrug(channel, int.Parse(d[0]), double.Parse(d[1]), phase);
                Example024.Print("add drug {0} {1} ({2}) through {3}: {4}", d[0], d[1], d[2], channel, queued ? "queued" : "refused");
            }

            // Settle returns once no reaction is running and no list change has come for a second,
            // or once the seconds limit passes.
            Example024.Settle(() => Volatile.Read(ref running), () => lastEvent, seconds);
            PrintVessel("contents", vessel, channel);

            if (restore)
            {
                // The record is taken before ClearDrugs so it holds the contents shown above. The
                // fixed sleeps are the only wait between the steps.
                ContainerRecord record = vessel.GetContainerRecord();
                vessel.ClearDrugs();
                Thread.Sleep(500);
                PrintVessel("emptied", vessel, channel);
                vessel.RecoverContainerRecord(record);
                Thread.Sleep(800);
                PrintVessel("restored from " + record.artifacts.Count + " records", vessel, channel);
            }
            // The vessel is removed before the engine is stopped.
            mgr.RemoveOwner(vessel.OwnerID);
            ChemistryEngineMgr.Instance.StopReaction();
            Thread.Sleep(200);   // let the engine thread finish its last pass
            return 0;
        }

        private static string FirstChannel(int vesselType)
        {
            // Type 2 uses "Mouth", and every other type uses "Top".
            return vesselType == 2 ? "Mouth" : "Top";
        }

        private static void PrintVessel(string title, IReactionOwner vessel, string channel)
        {
            // Holding the shared print lock keeps this multi-line block from interleaving with
            // lines printed by the event handlers.
            lock (Example024.printLock)
            {
                Console.WriteLine("{0}:", title);
                Console.WriteLine("  solid {0:0.####} g ({1:0.####} ml), liquid {2:0.####} g ({3:0.####} ml), gas {4:0.####} g ({5:0.####} ml)",
                    vessel.SolidMass, vessel.SolidVolume, vessel.LiquidMass, vessel.LiquidVolume, vessel.GasMass, vessel.GasVolume);
                Console.WriteLine("  liquid level {0:0.####} of the vessel height, pressure at {1}: {2:0.###} kPa",
                    vessel.GetLiquidLevel(vessel.LiquidVolume), channel, vessel.GetChannelPressure(channel));
                // The engine component is looked up by the vessel's OwnerID. If it is not a
                // ContainerComponent, only the totals are printed, and the return releases the
                // lock.
                var engine = ChemistryEngineMgr.Instance.GetComponentById(vessel.OwnerID) as ContainerComponent;
                if (engine == null) return;
                foreach (ChemArtifactInfo info in engine.GetArtifactInfos())
                    Console.WriteLine("  {0} [{1}] {2:0.####} g, {3:0.####} ml, {4:0.#####} mol",
                        info.CnName, info.PhyType, info.Mass, info.Volume, info.Mole);
            }
        }

        // Container log: errors only.
        private class ErrorLogger : RalvoRo.ChemistryContainer.ILogger
        {
            /// <summary>
            /// Only the error methods write, to stderr with a "[container]" prefix, and every other
            /// level is dropped.
            /// </summary>
            public void Log(string color, string format, params string[] args) { }
            public void ErrorLog(string format, params string[] args) { Console.Error.WriteLine("[container] " + string.Format(format, args)); }
            public void InfoLog(string format, params string[] args) { }
            public void NotifyLog(string format, params string[] args) { }
            public void TransLog(string format, params string[] args) { }
            public void TransferLog(string format, params string[] args) { }
            public void Log(string msg) { }
            public void LogInfo(string msg) { }
            public void LogError(string msg) { Console.Error.WriteLine("[container] " + msg); }
            public void LogWarning(string msg) { }
            public void LogFormat(string msg, params object[] objs) { }
            public void LogInfoFormat(string msg, params object[] objs) { }
            public void LogWarningFormat(string msg, params object[] objs) { }
            public void LogErrorFormat(string msg, params object[] objs) { Console.Error.WriteLine("[container] " + string.Format(msg, objs)); }
            public void DebugLog() { }
        }
    }
}
