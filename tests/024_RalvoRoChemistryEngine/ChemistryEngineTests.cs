/*
 * Drives the chemistry engine singleton against the drug table in the database folder under the
 * test binary's base directory. Engine points DatabaseRoot there before each use, and NewContainer
 * makes containers with SpeedRate raised to 10. Changes to a container show up only after the
 * engine has worked on them, and events may arrive on other threads, so tests poll with WaitFor
 * and lock the lists their handlers fill. Results are read back through artifact infos and the
 * components their ids name: volumes, masses, mass percentages, pH, colours and events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;
using Xunit;

namespace Tests.RalvoRo.ChemistryEngine
{
    // Drug ids are those of 024's che_drug.csv: 1 hydrochloric acid 1 mol/L, 2 sodium hydroxide 1 mol/L,
    // 3 sodium chloride powder, 4 marble, 5 phenolphthalein solution, 6 water, 7 carbon tetrachloride.
    [Collection("ChemistryEngine")]   // one engine per process: its users run one at a time
    public class ChemistryEngineTests
    {
        internal static ChemistryEngineMgr Engine()
        {
            // The root is assigned only when it differs, so repeated calls leave the engine's
            // setting alone.
            if (ChemistryEngineMgr.DatabaseRoot != Db)
                ChemistryEngineMgr.DatabaseRoot = Db;
            return ChemistryEngineMgr.Instance;
        }

        /// <summary>
        /// Combines the base directory with a relative path that ends in a slash.
        /// </summary>
        internal static readonly string Db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/StreamingAssets/DataBase/");

        private static ContainerComponent NewContainer()
        {
            var c = Engine().CreateContainerComponent();
            c.SpeedRate = 10;
            return c;
        }

        /// <summary>
        /// Polls every 50 ms and returns false after the deadline, 15 seconds by default, so a
        /// stalled engine fails the enclosing Assert.True instead of hanging.
        /// </summary>
        internal static bool WaitFor(Func<bool> done, double seconds = 15)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        private static List<ChemArtifactInfo> Infos(ContainerComponent c)
        {
            return c.GetArtifactInfos().ToList();
        }

        private static ArtifactComponent Art(ChemArtifactInfo info)
        {
            return (ArtifactComponent)Engine().GetComponentById(info.ComponentId);
        }

        /// <summary>
        /// Returns 0 when the formula is absent; the neutralisation test relies on this for the
        /// used-up HCl.
        /// </summary>
        private static double Percent(ArtifactComponent art, string formula)
        {
            var m = art.MatterInfos.FirstOrDefault(i => i.matName == formula);
            return m == null ? 0 : m.massPercent;
        }

        [Fact]
        public void EngineStartsFromTheDatabaseFolder()
        {
            var mgr = Engine();
            Assert.True(mgr.IsRunning);
            var acid = mgr.CreateArtifactComponent(1, 10, ArtifactUnitType.ml);
            // 10 ml of 1 mol/L HCl: 0.01 mol HCl, the rest water.
            Assert.Equal(10, acid.Volume, 6);
            // 10 ml × 1 mol/L is 0.01 mol, and 0.01 × 36.46 g/mol gives 0.3646 g of HCl.
            Assert.Equal(0.01 * 36.46, acid.Mass * Percent(acid, "HCl"), 6);
            Assert.Null(mgr.CreateArtifactComponent(99, 10, ArtifactUnitType.ml));
            Assert.Null(mgr.CreateArtifactComponent(1, 10, ArtifactUnitType.g)); // molarity drugs come in ml
        }

        [Fact]
        public void DrugsAreAddedTakenMovedAndRemoved()
        {
            var a = NewContainer();
            var b = NewContainer();
            // Traced: water starts at 20 ml, taking 5 ml leaves 15 ml, and moving 5 ml to b leaves
            // 10 ml in a and 5 ml in b.
            var water = a.AddDrug(6, 20, ArtifactUnitType.ml);
            Assert.True(WaitFor(() => Infos(a).Count == 1));
            string portion;
            Assert.True(a.TakeDrug(water.ComponentID, 5, ArtifactUnitType.ml, out portion));
            Assert.True(WaitFor(() => Math.Abs(water.Volume - 15) < 1e-6));
            Assert.True(a.TransDrug(b.ComponentID, water.ComponentID, 5, ArtifactUnitType.ml));
            Assert.True(WaitFor(() => Infos(b).Count == 1 && Math.Abs(Infos(b)[0].Volume - 5) < 1e-6));
            Assert.Equal(10, water.Volume, 6);
            // Removal also empties the container, and ContainsComponent then reports false.
            Assert.True(a.RemoveDrug(water.ComponentID));
            Assert.True(WaitFor(() => Infos(a).Count == 0));
            Assert.False(a.ContainsComponent(water.ComponentID));
        }

        [Fact]
        public void NeutralisationRunsWithItsEvents()
        {
            var c = NewContainer();
            var reactions = new List<ReactionNotifyData>();
            var phenomena = new List<PhenomenonNotifyData>();
            var amounts = new List<MatterReactAmountNotifyData>();
            var changes = new List<ArtifactChangeNotifyData>();
            c.OnReactionNotify += (s, e) => { lock (reactions) reactions.AddRange(e.reactionData); };
            c.OnPhenomenonNotify += (s, e) => { lock (phenomena) phenomena.AddRange(e.phData); };
            c.OnMatterReactAmountNotify += (s, e) => { lock (amounts) amounts.AddRange(e.notifyData); };
            c.OnArtifactChangeNotify += (s, e) => { lock (changes) changes.AddRange(e.artNotifyDatas); };
            // 0.01 mol NaOH and 0.01 mol HCl react fully, and the wait lasts until a notice in the
            // End state arrives.
            c.AddDrug(2, 10, ArtifactUnitType.ml);
            c.AddDrug(1, 10, ArtifactUnitType.ml);
            Assert.True(WaitFor(() => { lock (reactions) return reactions.Any(r => r.state == ReactionState.End); }));

            Assert.Equal("HCl+NaOH=NaCl+H2O", reactions.First().formula);
            // The first reaction notice is the Start state.
            Assert.Equal(ReactionState.Start, reactions.First().state);
            Assert.Contains(phenomena, p => p.phenType == PhenomenonType.Exothermic && p.phenState == PhenomenonState.Appear);
            Assert.Contains(changes, ch => ch.changeDescs.Any(d => d.notifyType == ArtifactNotifyType.Mixed));
            // Each notice gives the latest step's amounts: one HCl for one NaOH, in moles and grams.
            lock (amounts)
            {
                Assert.NotEmpty(amounts);
                Assert.All(amounts, n => Assert.Equal(n.reactDatas[0].reactMole, n.reactDatas[1].reactMole, 12));
                Assert.All(amounts, n => Assert.Equal(n.reactDatas[0].reactMole * 36.46, n.reactDatas[0].reactMass, 12));
                Assert.Equal("NaOH", amounts[0].reactDatas[1].matterFormula);
            }
            // Only one solution is left: 0.01 mol NaCl × 58.44 g/mol gives 0.5844 g, checked to
            // four places.
            var solution = Art(Infos(c).Single());
            Assert.Equal(0.01 * 58.44, solution.Mass * Percent(solution, "NaCl"), 4);
            Assert.Equal(0, Percent(solution, "HCl"));
            Assert.True(c.Temperature > 30); // 0.01 mol × 57.3 kJ/mol warms 21 g of solution by about 6.6 °C
        }

        [Fact]
        public void ItemPropertiesAreRead()
        {
            var c = NewContainer();
            c.AddDrug(2, 10, ArtifactUnitType.ml);
            // The wait includes PH > 13 because a new item's pH is read only once it has settled.
            Assert.True(WaitFor(() => Infos(c).Count == 1 && Art(Infos(c)[0]).PH > 13));
            var info = Infos(c)[0];
            var lye = Art(info);
            Assert.Equal(PhysicalType.Solution, info.PhyType);
            Assert.Equal(10, lye.Volume, 6);
            Assert.Equal(0.4, lye.Mass * Percent(lye, "NaOH"), 6); // 0.01 mol NaOH
            Assert.Equal(14, lye.PH, 1);                           // 1 mol/L OH-
            // An info's Mass matches the component it names.
            Assert.Equal(info.Mass, lye.Mass);
            var copy = new ChemArtifactInfo();
            // Copy carries at least Density across, and that value must be positive.
            copy.Copy(info);
            Assert.Equal(info.Density, copy.Density);
            Assert.True(info.Density > 0);
        }

        [Fact]
        public void ContentsAreSavedAndRestoredAndContainersConnect()
        {
            var c = NewContainer();
            // 5 g of marble and 20 ml of water make two items; each info is summarised as its name
            // plus its mass to six places, sorted, so the order of items does not matter.
            c.AddDrug(4, 5, ArtifactUnitType.g);
            c.AddDrug(6, 20, ArtifactUnitType.ml);
            Assert.True(WaitFor(() => Infos(c).Count == 2));
            var saved = c.SyncGetArtifactRecords();
            var before = Infos(c).Select(i => i.CnName + i.Mass.ToString("0.000000")).OrderBy(s => s).ToList();
            c.ClearAllDrugs();
            Assert.True(WaitFor(() => Infos(c).Count == 0));
            // Restoring the saved records brings back the same names and masses, and the records'
            // guids become the items' component ids again.
            c.RecoverArtifacts(saved);
            Assert.True(WaitFor(() => Infos(c).Count == 2));
            Assert.Equal(before, Infos(c).Select(i => i.CnName + i.Mass.ToString("0.000000")).OrderBy(s => s).ToList());
            Assert.Equal(saved.Select(r => r.guid).OrderBy(g => g), Infos(c).Select(i => i.ComponentId).OrderBy(g => g));

            var other = NewContainer();
            Assert.True(Engine().ConnectContainer(c.ComponentID, other.ComponentID));
            // Connecting works only between containers; an item's guid is refused.
            Assert.False(Engine().ConnectContainer(c.ComponentID, saved[0].guid)); // an item is no container
            Assert.True(Engine().DisconnectContainer(c.ComponentID, other.ComponentID));
        }

        [Fact]
        public void ReactionsNeedTheirConditions()
        {
            // CaCO3 = CaO + CO2 needs fire; marble left alone stays as it was.
            var cold = NewContainer();
            var hot = NewContainer();
            hot.IsOnFire = true;
            cold.AddDrug(4, 1, ArtifactUnitType.g);
            hot.AddDrug(4, 1, ArtifactUnitType.g);
            // The wait lasts until both products are present, the oxide and the gas.
            Assert.True(WaitFor(() => Infos(hot).Any(i => i.CnName == "氧化钙") && Infos(hot).Count == 2));
            // 1 g of CaCO3 at 100.09 g/mol is about 0.00999 mol, hence a bound of 0.0099 rather
            // than 0.01.
            Assert.True(WaitFor(() => Infos(hot).Single(i => i.CnName == "氧化钙").Mole > 0.0099));
            // The gas is CO2: 0.01 mol × 44.01 g/mol gives 0.4401 g, checked to three places.
            Assert.Equal(0.01 * 44.01, Infos(hot).Single(i => i.PhyType == PhysicalType.Gas).Mass, 3);
            var marble = Infos(cold).Single();
            Assert.Equal(1, marble.Mass, 9);
            Assert.Equal(PhysicalType.Solid, marble.PhyType);
        }

        [Fact]
        public void FilteringTakesOutEveryWholeLumpAndLeavesTheLiquid()
        {
            // Marble lumps are 1 cm across: a 0.5 cm filter holds both lumps back whole, and they leave the container.
            var c = NewContainer();
            c.AddDrug(4, 1, ArtifactUnitType.g);
            c.AddDrug(4, 2, ArtifactUnitType.g);
            c.AddDrug(6, 10, ArtifactUnitType.ml);
            // Two marble lumps and the water stay three separate items before filtering.
            Assert.True(WaitFor(() => Infos(c).Count == 3));
            Assert.True(c.FilterDrug(0.5));
            Assert.True(WaitFor(() => Infos(c).Count == 1));
            Assert.Equal(PhysicalType.Liquid, Infos(c).Single().PhyType);
        }

        [Fact]
        public void SolidsDissolveUpToTheirSolubility()
        {
            var some = NewContainer();
            some.AddDrug(3, 5, ArtifactUnitType.g);
            some.AddDrug(6, 50, ArtifactUnitType.ml);
            // All 5 g of salt dissolves in 50 ml of water, leaving one solution of 55 g.
            Assert.True(WaitFor(() => Infos(some).Count == 1 && Infos(some)[0].PhyType == PhysicalType.Solution));
            Assert.Equal(55, Infos(some)[0].Mass, 6);

            // 35.7 g per 100 g water at 0 °C, 39.2 g at 100 °C: 20 g of water takes about 7.2 g.
            var much = NewContainer();
            much.AddDrug(3, 20, ArtifactUnitType.g);
            much.AddDrug(6, 20, ArtifactUnitType.ml);
            Assert.True(WaitFor(() => Infos(much).Count == 2 && Infos(much).Any(i => i.PhyType == PhysicalType.Solution)));
            // The solution's mass minus the 20 g of water is the salt dissolved.
            Func<double> solute = () => Infos(much).Single(i => i.PhyType == PhysicalType.Solution).Mass - 20;
            Assert.True(WaitFor(() => solute() >= 7.1));
            Thread.Sleep(500); // past the limit, nothing more dissolves
            var dissolved = solute();
            Assert.InRange(dissolved, 7.1, 7.3);
            // Mass is conserved: the solid left over is 20 g minus what dissolved, to six places.
            Assert.Equal(20 - dissolved, Infos(much).Single(i => i.PhyType == PhysicalType.Solid).Mass, 6);
        }

        [Fact]
        public void IndicatorColourFollowsThePh()
        {
            var alkaline = NewContainer();
            alkaline.AddDrug(2, 10, ArtifactUnitType.ml);
            alkaline.AddDrug(5, 1, ArtifactUnitType.ml);
            var acid = NewContainer();
            acid.AddDrug(1, 10, ArtifactUnitType.ml);
            acid.AddDrug(5, 1, ArtifactUnitType.ml);
            // Returns null until the container holds exactly one item and that item contains
            // phenolphthalein, so WaitFor keeps retrying until then.
            Func<ContainerComponent, string> colour = c =>
            {
                var infos = Infos(c);
                if (infos.Count != 1) return null;
                var m = Art(infos[0]).MatterInfos.FirstOrDefault(i => i.matName == "C20H14O4");
                return m == null ? null : m.color;
            };
            // The colour is compared as a hex string: FF1493 in the alkaline mix, FFFFFF in the
            // acid.
            Assert.True(WaitFor(() => colour(alkaline) == "FF1493"));
            Assert.True(WaitFor(() => colour(acid) == "FFFFFF"));
        }

        [Fact]
        public void MiscibleLiquidsMixAndImmiscibleOnesLayer()
        {
            var miscible = NewContainer();
            miscible.AddDrug(6, 10, ArtifactUnitType.ml);
            miscible.AddDrug(2, 10, ArtifactUnitType.ml);
            // Water and NaOH solution mix into one item of 10 + 10 = 20 ml.
            Assert.True(WaitFor(() => Infos(miscible).Count == 1 && Math.Abs(Infos(miscible)[0].Volume - 20) < 1e-6));
            // 0.01 mol in 0.02 L is 0.5 mol/L OH-, so pOH is −log10 0.5 ≈ 0.30 and pH is 14 − 0.30
            // ≈ 13.7.
            Assert.Equal(7 + Math.Log10(0.5) + 7, Art(Infos(miscible)[0]).PH, 1); // 0.01 mol OH- in 20 ml

            var layered = NewContainer();
            var phenomena = new List<PhenomenonNotifyData>();
            layered.OnPhenomenonNotify += (s, e) => { lock (phenomena) phenomena.AddRange(e.phData); };
            layered.AddDrug(6, 10, ArtifactUnitType.ml);
            layered.AddDrug(7, 10, ArtifactUnitType.ml);
            // Water and carbon tetrachloride raise a Layer phenomenon and stay two items.
            Assert.True(WaitFor(() => { lock (phenomena) return phenomena.Any(p => p.phenType == PhenomenonType.Layer); }));
            Assert.Equal(2, Infos(layered).Count);
        }
    }
}
