/*
 * Tests the lab's Lua-facing chemistry components and its event filters. The constructor puts a
 * fresh temp folder ahead of the agent system's script folders, builds the dependency container,
 * makes sure the shared container manager from the container tests exists, and initialises the
 * notification queue. Agent() writes a Lua class into that folder, binds it to a new GameObject
 * and runs two frames, so its Start has run before the test reads the instance table.
 * Notifications reach Lua and the filter callbacks only when frames run, so tests pump frames with
 * FramesUntil or RunFrame before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ActionSystemShell;
using Autofac;
using DallaVio;
using NLua;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Events;
using RalvoRo.ChemistryEngine.Events;
using UnityEngine;
using VLabChemistryConditionBridge;
using Xunit;
using ContainerTests = Tests.RalvoRo.ChemistryContainer.ChemistryContainerTests;

namespace Tests.DallaVio
{
    // 012's lab as its Lua agents use it: agents of scripts bound on scene objects call the lab's agent components
    // (self.VLabChemistryContainerMgr, self.VLabChemistryContainer, self.ChemistryStep); the container manager's
    // config folder is 023's, initialised once a process (023's tests share it). Notifications reach Lua on the main
    // thread, through the frames.
    [Collection("ChemistryEngine")]   // one engine per process: its users run one at a time
    public class DallaVioTests : IDisposable
    {
        /// <summary>
        /// The folder is unique per test instance, and Dispose deletes it with its contents.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "lab-" + Guid.NewGuid().ToString("N"));

        public DallaVioTests()
        {
            Directory.CreateDirectory(folder);
            // Inserted at index 0, ahead of the folders already configured.
            AgentSystem.AgentSystem.singleton.ScriptFolders.Insert(0, folder);
            DependencyInjection.Build(null);
            // Evaluating mgr.Value creates the shared manager if no earlier test has; ToString
            // only makes the expression a statement.
            ContainerTests.mgr.Value.ToString();
            // The lab's notification queue runs in an object of the scene; other tests clear the scene.
            ContainerMgr.Instance.Init();
        }

        public void Dispose()
        {
            // Removes only this test's folder from the list and clears the scene's objects before
            // the scripts are deleted.
            AgentSystem.AgentSystem.singleton.ScriptFolders.Remove(folder);
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        AgentSystem.Agent Agent(string className, string lua)
        {
            // The file takes the class name, and the binder is given that same file name.
            File.WriteAllText(Path.Combine(folder, className + ".lua"), lua);
            var go = new GameObject(className);
            AgentScriptBinder.AddBinder(go, className + ".lua");
            go.GetComponent<AgentScriptBinder>().ActiveScript();
            // Two frames let the binder create the agent and run its Start, whose results the
            // tests read right away.
            PlayerLoopRunner.RunFrames(2);
            return AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go);
        }

        /// <summary>
        /// Runs a frame every 20 ms until done holds, and returns false once the deadline passes;
        /// with the default of 20 s that is at most about a thousand frames. The deadline is
        /// measured in wall-clock time, so slow frames shorten the count instead of stretching the
        /// wait.
        /// </summary>
        static bool FramesUntil(Func<bool> done, double seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Lua values come back as objects; null stays null instead of throwing.
        /// </summary>
        static string Text(object value) { return value == null ? null : value.ToString(); }

        [Fact]
        public void AVesselFilledFromLuaReactsAndItsFiltersTellLuaTheReactionAndTheSolidsOnly()
        {
            // Each callback gets the agent's instance table as a, while the table passed after the
            // callback (self.reaction, self.drug) is filled with each notification's data; that is
            // why the callbacks read a.reaction.State and a.drug.CnName. The artifact notify keeps
            // only CnName and passes only solids, and the plain string.find adds each name once.
            // The heat source and the reaction start before the drugs are added.
            var agent = Agent("beaker", @"
                local Beaker = {}
                function Beaker:Start()
                    local vessel = self.VLabChemistryContainer
                    self.bound = vessel:Bind(self.id)
                    self.vessel = vessel:CreateContainer(1)
                    self.reaction, self.reactions = {}, ''
                    vessel:RegisterReactionNotify(function(a) a.reactions = a.reactions .. a.reaction.State .. ' ' .. a.reaction.Formula .. ';' end, self.reaction)
                    self.drug, self.solids = {}, ''
                    vessel:RegisterArtifactNotify(function(a)
                        if not string.find(a.solids, a.drug.CnName, 1, true) then a.solids = a.solids .. a.drug.CnName .. ';' end
                    end, self.drug, {'CnName'}, {PhyType = 'Solid'})
                    self.heated = self.VLabChemistryContainerMgr:UpdateHeatSource(self.vessel, 25, 300)
                    self.VLabChemistryContainerMgr:StartReaction()
                    vessel:AddDrug('Top', 4, 5, 1)
                    vessel:AddDrug('Top', 1, 20, 4)
                end
                return Beaker");
            // Bind and UpdateHeatSource return true from Lua when they succeed, and Start stored
            // those results.
            Assert.Equal(true, agent.insTable["bound"]);
            Assert.Equal(true, agent.insTable["heated"]);
            // CreateContainer's result is the owner key the shared manager now holds.
            Assert.True(ContainerTests.mgr.Value.ContainsOwner(Text(agent.insTable["vessel"])));
            // Reactions arrive over several frames, and the wait ends once an End entry is
            // appended. If one never arrives, the message shows what did.
            Assert.True(FramesUntil(() => Text(agent.insTable["reactions"]).Contains("End")), "reactions: " + agent.insTable["reactions"]);
            // Exactly one Start and one End, in order, show a single notification per state
            // change.
            Assert.Equal("Start CaCO3+2HCl=CaCl2+H2O+CO2↑;End CaCO3+2HCl=CaCl2+H2O+CO2↑;", agent.insTable["reactions"]);
            // The drug filter passed the marble (a solid), not the acid or the gas.
            Assert.Equal("大理石;", agent.insTable["solids"]);
        }

        [Fact]
        public void AVesselsRecordRestoresWhatItHeldAfterItWasEmptied()
        {
            // Save takes a record and then empties the vessel; Restore applies that saved record
            // to the same vessel.
            var agent = Agent("flask", @"
                local Flask = {}
                function Flask:Start()
                    self.VLabChemistryContainer:Bind(self.id)
                    self.VLabChemistryContainer:CreateContainer(2)
                    self.VLabChemistryContainer:AddDrug('Mouth', 1, 10, 4)
                end
                function Flask:Liquid() return self.VLabChemistryContainer:GetArtifactVolume(4) end
                function Flask:Save() self.record = self.VLabChemistryContainer:GetContainerRecord(); self.VLabChemistryContainer:ClearDrugs() end
                function Flask:Restore() self.VLabChemistryContainer:RecoverContainerRecord(self.record) end
                return Flask");
            // CallLuaFunc passes the instance table as self and returns Lua's results as an array;
            // the first result is a Lua number, converted to double.
            Func<double> liquid = () => Convert.ToDouble(agent.CallLuaFunc("Liquid", new List<object> { agent.insTable })[0]);
            // The test compares against 9.9 rather than checking for exactly 10, so a volume
            // slightly under the amount added still passes.
            Assert.True(FramesUntil(() => liquid() > 9.9), "liquid " + liquid());
            agent.CallLuaFunc("Save", new List<object> { agent.insTable });
            // Clearing shows up over frames, so the test waits for zero before restoring.
            Assert.True(FramesUntil(() => liquid() == 0), "liquid " + liquid());
            agent.CallLuaFunc("Restore", new List<object> { agent.insTable });
            Assert.True(FramesUntil(() => liquid() > 9.9), "liquid " + liquid());
        }

        [Fact]
        public void StepsReportedFromLuaReachTheAcceptHandlersAsAllReportsOfTheirKind()
        {
            // Start registers all three handlers, reports one key operation, then three condition
            // results with gas reported twice, then one fault. After the key handler is
            // unregistered, one more key operation follows that must not arrive.
            var agent = Agent("steps", @"
                local Steps = {}
                function Steps:Start()
                    self.conditions, self.keys, self.faults = {}, {}, {}
                    self.ChemistryStep:RegisterAcceptConditions(function(a, json) table.insert(a.conditions, json) end)
                    self.ChemistryStep:RegisterAcceptKeyOperations(function(a, json) table.insert(a.keys, json) end)
                    self.ChemistryStep:RegisterAcceptFaultyOperations(function(a, json) table.insert(a.faults, json) end)
                    self.ChemistryStep:OnKeyOperation('pour', 1, 2, 3)
                    self.ChemistryStep:OnConditionResult('gas', false)
                    self.ChemistryStep:OnConditionResult('heat', true)
                    self.ChemistryStep:OnConditionResult('gas', true, 0.5)
                    self.ChemistryStep:OnFaultyOperation(7)
                    self.ChemistryStep:UnregisterAcceptKeyOperations()
                    self.ChemistryStep:OnKeyOperation('stir')
                end
                function Steps:Again()
                    self.ChemistryStep:RegisterAcceptKeyOperations(function(a, json) table.insert(a.keys, json) end)
                    self.ChemistryStep:OnKeyOperation('shake')
                end
                return Steps");
            var conditions = (LuaTable)agent.insTable["conditions"];
            // Lua tables index from 1, and NLua gives integer keys back as long, hence the 3L and
            // 1L lookups. There is one handler call per condition report, and each call carries
            // every condition so far, so the third call holds both gas and heat.
            Assert.Equal(3, conditions.Values.Count);
            // A condition keeps its place and its latest result.
            Assert.Equal("[{\"id\":\"gas\",\"result\":true,\"x\":0.5,\"y\":0,\"z\":0},{\"id\":\"heat\",\"result\":true,\"x\":0,\"y\":0,\"z\":0}]", conditions[3L]);
            var keys = (LuaTable)agent.insTable["keys"];
            Assert.Equal(1, keys.Values.Count);   // none after unregistering
            // Coordinates a report omits default to 0, as the fault entry below shows too.
            Assert.Equal("[{\"id\":\"pour\",\"x\":1,\"y\":2,\"z\":3}]", keys[1L]);
            // The fault's number arrives as the string id "7".
            Assert.Equal("[{\"id\":\"7\",\"x\":0,\"y\":0,\"z\":0}]", ((LuaTable)agent.insTable["faults"])[1L]);
            // registering again after unregistering
            agent.CallLuaFunc("Again", new List<object> { agent.insTable });
            // keys is the same Lua table read earlier, so the call from Again shows up without
            // reading it again.
            Assert.Equal(2, keys.Values.Count);
            // The bridge is a process-wide singleton; unregistering every handler keeps later
            // tests from calling into this agent's Lua functions.
            ChemistryConditionBridge.Instance.UnregisterAcceptKeyOperations();
            ChemistryConditionBridge.Instance.UnregisterAccpectConditions();
            ChemistryConditionBridge.Instance.UnregisterAcceptFaultyOperations();
        }

        // The filters' rules, with what a vessel's notifications carry (artifact data by property name).
        static Dictionary<string, object> Art(string name, string phyType, params string[] operateTypes)
        {
            // Volume is the fourth property, so an artifact passed whole has four entries.
            return new Dictionary<string, object>
            {
                { ArtifactProperty.CnName, name }, { ArtifactProperty.PhyType, phyType },
                { ArtifactProperty.OperateTypes, new List<string>(operateTypes) }, { ArtifactProperty.Volume, 1.5 },
            };
        }

        [Fact]
        public void ADataFilterPassesArtifactsMatchingEveryCriterionWithOnlyTheNamedProperties()
        {
            var got = new List<Dictionary<string, object>>();
            // Liquid and Add act as the phase and operation criteria, and the list names the only
            // property kept, so the acid arrives as CnName alone.
            var filter = new DataEventsFilter((s, e) => got.Add(e.Datas), "Liquid", "Add", new List<string> { ArtifactProperty.CnName });
            // A container that is not destroyed; the phenomenon test shows that setting isDestroy
            // on it drops queued calls.
            filter.SetContainerPara(new ContainerPara(false));
            filter.Filter(Art("acid", "Liquid", "Add", "New"));
            filter.Filter(Art("marble", "Solid", "Add"));        // other phase
            filter.Filter(Art("water", "Liquid", "TakeOut"));    // other operation
            // Filter only queues the callback, and running a frame delivers it.
            PlayerLoopRunner.RunFrame();
            Assert.Single(got);
            Assert.Equal(new Dictionary<string, object> { { ArtifactProperty.CnName, "acid" } }, got[0]);

            // Operation lists match when they share one operation.
            got.Clear();
            // Acid's operations include New, so it passes; marble's only operation is Add, which
            // shares nothing with TakeOut and New.
            var ops = new DataEventsFilter((s, e) => got.Add(e.Datas), null, new ParaData(ArtifactProperty.OperateTypes, new List<string> { "TakeOut", "New" }));
            ops.SetContainerPara(new ContainerPara(false));
            ops.Filter(Art("acid", "Liquid", "Add", "New"));
            ops.Filter(Art("marble", "Solid", "Add"));
            PlayerLoopRunner.RunFrame();
            Assert.Equal("acid", Assert.Single(got)[ArtifactProperty.CnName]);

            // Without criteria and names: every artifact, whole; criteria whose key the data lacks do not hold it back.
            got.Clear();
            // Colour is a key that no artifact carries, and the null names list keeps every
            // property.
            var all = new DataEventsFilter((s, e) => got.Add(e.Datas), null, new ParaData("Colour", "red"));
            all.SetContainerPara(new ContainerPara(false));
            all.Filter(Art("marble", "Solid"));
            PlayerLoopRunner.RunFrame();
            Assert.Equal(4, Assert.Single(got).Count);
        }

        [Fact]
        public void AListFilterMatchesAnyOfItsValuesAndSendsNothingWhenNoArtifactMatches()
        {
            var got = new List<List<Dictionary<string, object>>>();
            // Solid and Gas are alternatives: an artifact of either phase passes.
            var filter = new ArtifactListEventsFilter((s, e) => got.Add(e.Datas), new List<string> { "Solid", "Gas" }, null, new List<string> { ArtifactProperty.CnName });
            filter.SetContainerPara(new ContainerPara(false));
            // Artifacts come in a dictionary keyed by id, and the matches from one batch arrive
            // together as a single list.
            filter.Filter(new Dictionary<string, object> { { "a", Art("acid", "Liquid") }, { "b", Art("marble", "Solid") }, { "c", Art("CO2", "Gas") } });
            // This batch matches nothing and so produces no call, which is why only one list
            // arrives.
            filter.Filter(new Dictionary<string, object> { { "a", Art("acid", "Liquid") } });
            PlayerLoopRunner.RunFrame();
            var list = Assert.Single(got);
            Assert.Equal(new[] { "marble", "CO2" }, list.ConvertAll(d => (string)d[ArtifactProperty.CnName]));
        }

        static DrugPhenomenonEventArgs Phenomenon(string id, params string[] artifacts)
        {
            // Wraps the given related artifacts in phenomenon event args with no related matters.
            return new DrugPhenomenonEventArgs(new DrugPhenomenon(new PhenomenonNotifyData
            {
                phenID = id, phDesc = new PhenomenonDesc { relatedArtifacts = artifacts, relatedMatters = new RelatedMatter[0] },
            }));
        }

        [Fact]
        public void APhenomenonFilterChecksTheRelatedArtifactAndTheQueueDropsADestroyedContainersCalls()
        {
            var got = new List<string>();
            var para = new ContainerPara(false);
            // Passes phenomena whose related artifacts include art-1, whatever else they list.
            var filter = new PhenomenonEventFilter((s, e) => got.Add(e.DrugPhen.phenID), "art-1");
            filter.SetContainerPara(para);
            filter.Filter(Phenomenon("bubbles", "art-2", "art-1"));
            filter.Filter(Phenomenon("smoke", "art-3"));
            // A null event is dropped without a callback.
            filter.Filter(null);
            Assert.Empty(got);   // delivered on the main thread, in a frame
            PlayerLoopRunner.RunFrame();
            Assert.Equal(new[] { "bubbles" }, got);

            filter.Filter(Phenomenon("heat", "art-1"));
            // Marking the container destroyed before the frame runs makes the queue drop the heat
            // call it already holds.
            para.isDestroy = true;
            PlayerLoopRunner.RunFrame();
            Assert.Equal(new[] { "bubbles" }, got);
        }
    }
}
