/*
 * Drives the engine directly, without a container manager: it creates one container component,
 * adds drugs with g or ml amounts, applies conditions, waits for the reactions to settle and
 * prints the contents with their matter breakdown. Event handlers print reactions, phenomena,
 * reacted amounts and artifact changes. The reaction and artifact handlers also update a running
 * counter and last-event time, which Settle polls. Settle and Print, the print lock and the
 * console logger are shared with Example023. An optional restore pass takes artifact records,
 * clears the container and recovers it from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;

namespace Examples
{
    // 024_RalvoRoChemistryEngine: mono out/Examples.exe 024 [--db DIR] DRUG:AMOUNT(g|ml)... [fire] [stir] [shock]
    //   [electric] [light] [heat=J] [seconds=N] [restore]
    // e.g. 024 2:10ml 5:1ml 1:10ml   (sodium hydroxide, phenolphthalein, hydrochloric acid; ids from che_drug.csv)
    public static class Example024
    {
        /// <summary>
        /// The one lock all console output in both examples takes, so lines written from engine
        /// events never interleave.
        /// </summary>
        internal static readonly object printLock = new object();

        public static int Run(string[] args)
        {
            string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/StreamingAssets/DataBase/");
            var drugs = new List<string>();
            var conditions = new List<string>();
            double seconds = 30;
            bool restore = false;
            // Any argument holding a colon is a drug, and anything that is not a known flag
            // becomes a condition. A mistyped condition is therefore reported later and does not
            // end the run.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--db" && i + 1 < args.Length) db = args[++i];
                else if (args[i].StartsWith("seconds=")) seconds = double.Parse(args[i].Substring(8));
                else if (args[i] == "restore") restore = true;
                else if (args[i].Contains(":")) drugs.Add(args[i]);
                else conditions.Add(args[i]);
            }
            // At least one drug is required, and without one the run exits with 2.
            if (drugs.Count == 0)
            {
                Console.Error.WriteLine("usage: 024 [--db DIR] DRUG:AMOUNT(g|ml)... [fire] [stir] [shock] [electric] [light] [heat=J] [seconds=N] [restore]");
                return 2;
            }

            // The caller's part: point the engine at its database, then start it.
            ChemistryEngineMgr.DatabaseRoot = db;
            ChemistryEngineMgr mgr = ChemistryEngineMgr.Instance;
            mgr.SetLogger(new ConsoleLogger());

            ContainerComponent container = mgr.CreateContainerComponent();
            int running = 0;
            DateTime lastEvent = DateTime.Now;
            // A notice may carry several reactions. Each one moves the counter, Start by +1 and
            // anything else by -1, while lastEvent is refreshed once per notice.
            container.OnReactionNotify += (s, e) =>
            {
                foreach (var r in e.reactionData)
                {
                    Interlocked.Add(ref running, r.state == ReactionState.Start ? 1 : -1);
                    Print("reaction {0}: {1}", r.state, r.formula);
                }
                lastEvent = DateTime.Now;
            };
            container.OnPhenomenonNotify += (s, e) =>
            {
                foreach (var p in e.phData)
                    Print("phenomenon {0} {1} at {2}", p.phenType, p.phenState, p.phDesc.position);
            };
            container.OnMatterReactAmountNotify += (s, e) =>
            {
                foreach (var n in e.notifyData)
                    Print("reacted in {0}: {1}", n.reactFormula,
                        string.Join(", ", n.reactDatas.Select(d => string.Format("{0} {1:0.#####} mol ({2:0.####} g)", d.matterFormula, d.reactMole, d.reactMass))));
            };
            container.OnArtifactChangeNotify += (s, e) =>
            {
                foreach (var a in e.artNotifyDatas)
                {
                    // A null change list gives an empty kind, which is still printed. Only changes
                    // whose distinct kinds are exactly "React" are skipped.
                    var kinds = a.changeDescs == null ? "" : string.Join("/", a.changeDescs.Select(d => d.notifyType.ToString()).Distinct());
                    if (kinds != "React")
                        Print("artifact {0} {1}: {2}", a.artCnName, kinds, a.changeDatas.Length > 10
                            ? "all properties" : string.Join(" ", a.changeDatas.Select(d => d.PropName)));
                }
                lastEvent = DateTime.Now;
            };
            container.OnExceptionNotify += (s, e) => Print("exception: {0}", e.message);

            foreach (var d in drugs)
            {
                var parts = d.Split(':');
                string amountText = parts[1];
                // The unit comes from the suffix, for example "10ml" gives 10 ml and "1g" gives 1
                // g. A bare number such as "5" is taken as 5 g, because TrimEnd removes only
                // trailing m, l and g characters.
                ArtifactUnitType unit = amountText.EndsWith("ml") ? ArtifactUnitType.ml : ArtifactUnitType.g;
                double amount = double.Parse(amountText.TrimEnd('m', 'l', 'g'));
                // AddDrug gives null when the engine refuses the drug.
                var art = container.AddDrug(int.Parse(parts[0]), amount, unit);
                Print("add drug {0}: {1}", d, art == null ? "refused" : art.CnName + " " + art.ComponentID);
            }

            // Set after the drugs are in: the engine drops heat put into an empty container.
            foreach (var c in conditions)
            {
                switch (c)
                {
                    case "fire": container.IsOnFire = true; break;
                    case "stir": container.IsStir = true; break;
                    case "shock": container.IsShock = true; break;
                    case "electric": container.IsElectric = true; break;
                    case "light": container.IsBeamLight = true; break;
                    default:
                        // Conditions are applied in command-line order, and heat= passes its joule
                        // figure to TransferHeat.
                        if (c.StartsWith("heat=")) container.TransferHeat(double.Parse(c.Substring(5)));
                        else Console.Error.WriteLine("unknown condition: " + c);
                        break;
                }
            }

            Settle(() => Volatile.Read(ref running), () => lastEvent, seconds);
            PrintContents("contents", container);

            if (restore)
            {
                // Save the contents, empty the container, then bring the saved contents back.
                List<ChemArtifactRecord> records = container.SyncGetArtifactRecords();
                container.ClearAllDrugs();
                Thread.Sleep(300);
                PrintContents("emptied", container);
                container.RecoverArtifacts(records);
                Thread.Sleep(500);
                PrintContents("restored from " + records.Count + " records", container);
            }
            mgr.StopReaction();
            Thread.Sleep(200);   // let the engine thread finish its last pass
            return 0;
        }

        private static void PrintContents(string title, ContainerComponent container)
        {
            lock (printLock)
            {
                Console.WriteLine("{0} ({1:0.##} °C):", title, container.Temperature);
                foreach (ChemArtifactInfo info in container.GetArtifactInfos())
                {
                    // Each info's component is fetched to get its English name, pH and matters. If
                    // it is not an ArtifactComponent, a blank name and pH 7 are printed and the
                    // breakdown is skipped.
                    var art = ChemistryEngineMgr.Instance.GetComponentById(info.ComponentId) as ArtifactComponent;
                    Console.WriteLine("  {0} ({1}) [{2}] mass {3:0.####} g, volume {4:0.####} ml, {5:0.#####} mol, pH {6:0.##}",
                        info.CnName, art == null ? "" : art.EnName, info.PhyType, info.Mass, info.Volume, info.Mole, art == null ? 7 : art.PH);
                    if (art == null) continue;
                    foreach (ChemMatterInfo m in art.MatterInfos)
                        Console.WriteLine("    {0,-10} {1,7:0.00}% mass{2}", m.matName, m.massPercent * 100,
                            string.IsNullOrEmpty(m.color) ? "" : ", colour #" + m.color);
                }
            }
        }

        // Runs until no reaction is running and nothing has changed for a second (shared with 023).
        internal static void Settle(Func<int> running, Func<DateTime> lastEvent, double seconds)
        {
            // The first half second lets the early events arrive. After that, the loop keeps
            // waiting while under the limit and either a reaction runs or an event came within the
            // last second. For example, with nothing running and a last event at 2.3 s, it ends at
            // about 3.3 s, and with seconds=30 it never goes past about 30 s.
            DateTime start = DateTime.Now;
            Thread.Sleep(500);
            while ((DateTime.Now - start).TotalSeconds < seconds
                && (running() > 0 || (DateTime.Now - lastEvent()).TotalSeconds < 1.0))
            {
                Thread.Sleep(100);
            }
            Print("settled after {0:0.0} s", (DateTime.Now - start).TotalSeconds);
        }

        internal static void Print(string format, params object[] args)
        {
            // Every event line goes through here so it takes the shared lock.
            lock (printLock) Console.WriteLine(format, args);
        }

        // Engine log: warnings and errors only.
        internal class ConsoleLogger : ILogger
        {
            /// <summary>
            /// Debug and info messages are dropped, while warnings and errors go to stderr with an
            /// "[engine]" prefix.
            /// </summary>
            public void LogDebug(string format, params object[] args) { }
            public void LogInfo(string format, params object[] args) { }
            public void LogWarn(string format, params object[] args) { Console.Error.WriteLine("[engine] " + string.Format(format, args)); }
            public void LogError(string format, params object[] args) { Console.Error.WriteLine("[engine] " + string.Format(format, args)); }
        }
    }
}
