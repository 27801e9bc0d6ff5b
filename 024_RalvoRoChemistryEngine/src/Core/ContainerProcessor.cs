/*
 * Tracks the visible phenomena of one container in a chemistry simulation and passes their
 * appearance and disappearance to subscribers of OnPhenomenonEvent. Reaction phenomena are grouped
 * by the formula that produced them and can be ended per formula or all at once. Additional
 * phenomena are keyed by ID alone, and some of them are kept alive by a per-Update heartbeat.
 * Ending a flame tied to artifacts clears their IsOnFire flag. Actions queued through
 * RegisterAffair run in PreUpdate, and Update then refreshes the collector, ages heartbeats and
 * re-detects the Tyndall effect. Update, GetValueChangeData and artifact lookups use Collector and
 * Environment without null checks, so both must be assigned first.
 */
namespace RalvoRo.ChemistryEngine.Core
{
    using System;
    using System.Collections.Generic;
    using RalvoRo.ChemistryEngine.Artifact;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Data;
    using RalvoRo.ChemistryEngine.Events;
    using RalvoRo.ChemistryEngine.Interface;

    internal class ContainerProcessor : EngineProcessor
    {
        /// <summary>
        /// Capacity of affairsQueue. RegisterAffair hands each action to EnQueue and returns
        /// EnQueue's bool result to its caller.
        /// </summary>
        private const int MaxAffairCount = 1000;

        /// <summary>
        /// Actions wait here until the next PreUpdate, so work registered between frames runs
        /// before Update refreshes the collector.
        /// </summary>
        private CircleQueue<Action> affairsQueue = new CircleQueue<Action>(MaxAffairCount);
        /// <summary>
        /// Maps a formula string to the IDs of the reaction phenomena it raised, so
        /// FinishReactionPhens can end exactly that formula's group. The notify data for those IDs
        /// is stored in reactionPhensData under the same keys.
        /// </summary>
        private Dictionary<string, List<string>> reactionPhens = new Dictionary<string, List<string>>();

        /// <summary>
        /// K：现象ID，V：现象数据
        /// </summary>
        private Dictionary<string, PhenomenonNotifyData> reactionPhensData = new Dictionary<string, PhenomenonNotifyData>();

        /// <summary>
        /// 额外现象，K：现象ID, V: 现象数据
        /// </summary>
        private Dictionary<string, PhenomenonNotifyData> additionalPhens = new Dictionary<string, PhenomenonNotifyData>();
        /// <summary>
        /// 额外现象心跳，K：额外现象ID, V: 心跳标志
        /// </summary>
        private Dictionary<string, bool> phenHeartbeat = new Dictionary<string, bool>();

        /// <summary>
        /// 现象通知，客户端外观设置器可以关联响应
        /// </summary>
        internal event EventHandler<PhenomenonEventArgs> OnPhenomenonEvent;

        /// <summary>
        /// 新实物统一化学物质由反应器发起
        /// </summary>
        internal event EventHandler<NewArtifactEventArgs> OnNewArtifactEvent;

        /// <summary>
        /// Cached Tyndall expression, created once with a fresh GUID. Because of the cache, every
        /// Update reports the same ID and the heartbeat bookkeeping can recognise it.
        /// </summary>
        private PhenomenonExpression tyndallPhen;

#pragma warning disable 0612
        /// <summary>
        /// 容器环境参数
        /// </summary>
        public IContainerEnvironment Environment { get; set; }

        /// <summary>
        /// 容器物品采集器
        /// </summary>
        public IContainerCollector Collector { get; set; }

        /// <summary>
        /// 容器体积，ml
        /// </summary>
        public float Volume { get; set; }

        public override void Start()
        {
            base.Start();

            // Volume is reset to 500 after the base start, which overrides any value assigned
            // before Start.
            this.Volume = 500;
        }

        /// <summary>
        /// 获取所有实物
        /// </summary>
        /// <returns>所有实物</returns>
        public List<BaseArtifact> GetAllArtifacts()
        {
            return Collector.AllArtifacts;
        }

        /// <summary>
        /// 处理反应器发起添加新实物
        /// </summary>
        /// <param name="artifact">实物</param>
        public void NewArtifactFromReactor(BaseArtifact artifact)
        {
            // Raising is skipped when nothing subscribes, so in that case the reactor-created
            // artifact is simply not forwarded.
            if (OnNewArtifactEvent != null)
            {
                var args = new NewArtifactEventArgs
                {
                    artifact = artifact
                };
                OnNewArtifactEvent(this, args);
            }
        }

        /// <summary>
        /// 容器通知现象给到上层（添加@参数relatedArtifactIDs）
        /// </summary>
        /// <param name="formula">对应实验化学方程式</param>
        /// <param name="phen">现象数据体</param>
        public void NotifyReactionPhen(string formula, PhenomenonExpression phen, List<string> relArtIDs = null)
        {
            // A phenomenon ID that is already active under any formula is ignored, so repeated
            // notifications don't raise a second Appear event. The ID must be ended before it can
            // appear again.
            if (reactionPhensData.ContainsKey(phen.id))
            {
                return;
            }

            if (!reactionPhens.ContainsKey(formula))
            {
                reactionPhens.Add(formula, new List<string>());
            }
            // GetPhenNotifyData is called only after the duplicate check. This matters because,
            // for flames on artifacts, it sets IsOnFire as a side effect.
            var phData = GetPhenNotifyData(phen, relArtIDs);
            reactionPhens[formula].Add(phData.phenID);
            reactionPhensData.Add(phData.phenID, phData);

            if (OnPhenomenonEvent != null)
            {
                var args = new PhenomenonEventArgs
                {
                    phData = phData
                };
                OnPhenomenonEvent(this, args);
            }
        }

        /// <summary>
        /// 结束现象通知
        /// </summary>
        /// <param name="formula">对应实验化学方程式</param>
        public void FinishReactionPhens(string formula)
        {
            if (reactionPhens.ContainsKey(formula))
            {
                // Every Disappear event is raised before any ID is removed, because the lookup
                // into reactionPhensData inside this loop needs the entries to still be present.
                reactionPhens[formula].ForEach(phID =>
                {
                    FinishReactionPhen(reactionPhensData[phID]);
                });
                reactionPhens[formula].ForEach(phID =>
                {
                    reactionPhensData.Remove(phID);
                });
                reactionPhens.Remove(formula);
            }
        }

        /// <summary>
        /// 结束所有现象通知
        /// </summary>
        public void FinishAllReactionPhens()
        {
            // Ends every stored reaction phenomenon regardless of formula, then clears both maps
            // together so they stay consistent. Additional phenomena are not affected.
            foreach (var phenData in reactionPhensData.Values)
            {
                FinishReactionPhen(phenData);
            }
            reactionPhens.Clear();
            reactionPhensData.Clear();
        }

        /// <summary>
        /// 通知额外现象（添加@参数relatedArtifactIDs）
        /// </summary>
        /// <param name="ph">额外现象</param>
        public void NotifyAdditionalPhen(PhenomenonExpression ph, List<string> relArtIDs = null)
        {
            // These phenomena have no formula group. An ID that is already present is ignored
            // until FinishAdditionalPhen removes it.
            if (!additionalPhens.ContainsKey(ph.id))
            {
                var phenData = GetPhenNotifyData(ph, relArtIDs);
                additionalPhens.Add(phenData.phenID, phenData);

                if (OnPhenomenonEvent != null)
                {
                    var args = new PhenomenonEventArgs
                    {
                        phData = phenData
                    };
                    OnPhenomenonEvent(this, args);
                }
            }
        }

        /// <summary>
        /// 结束额外现象通知
        /// </summary>
        /// <param name="phID">额外现象ID</param>
        public void FinishAdditionalPhen(string phID)
        {
            // Unknown IDs are ignored. The shared FinishReactionPhen raises the Disappear event
            // and also does the flame cleanup here.
            if (additionalPhens.ContainsKey(phID))
            {
                FinishReactionPhen(additionalPhens[phID]);
                additionalPhens.Remove(phID);
            }
        }

        /// <summary>
        /// Update前调用
        /// </summary>
        public override void PreUpdate(double speedRate)
        {
            base.PreUpdate(speedRate);

            // Queued affairs run before Update, so their changes are visible when the collector
            // refreshes.
            DealWithAffairs();
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update(double speedRate)
        {
            base.Update(speedRate);

            // The collector refreshes first. Heartbeat ageing runs before Tyndall detection, so a
            // phenomenon detected in this Update is only aged in the next one. Example: detected
            // in Update 1 (added as true); seen again in Update 2 (reset to false, then set to
            // true); beam off in Update 3 (reset to false); Update 4 finds false and ends it.
            Collector.UpdateSpecHeat();
            Collector.UpdateArtifactInfos();

            CheckPhenHeartbeat();
            CheckTyndallPhenomenon();
        }

        /// <summary>
        /// 登记一项事务
        /// </summary>
        /// <param name="affair"></param>
        /// <returns></returns>
        public bool RegisterAffair(Action affair)
        {
            // Null actions are refused with false instead of being queued.
            if (affair == null)
            {
                return false;
            }
            return affairsQueue.EnQueue(affair);
        }

        /// <summary>
        /// 获取状态数据
        /// </summary>
        /// <returns></returns>
        public DataStruct[] GetValueChangeData()
        {
            return Environment.GetValueChangeData();
        }

        private void DealWithAffairs()
        {
            // Length is re-read on each pass, so affairs registered by a running affair execute in
            // the same drain instead of waiting a frame.
            while (affairsQueue.Length() > 0)
            {
                var fun = affairsQueue.DeQueue();
                if (fun != null)
                {
                    fun();
                }
            }
        }

        /// <summary>
        /// Builds the Appear-state record for a phenomenon. It picks a descriptor type from ph.type
        /// and copies only the fields that type uses. Types without a case, including Tyndall, get
        /// a bare PhenomenonDesc. A flame on an artifact also marks the matched artifacts as
        /// burning.
        /// </summary>
        private PhenomenonNotifyData GetPhenNotifyData(PhenomenonExpression ph, List<string> relArtIDs = null)
        {
            var phenData = new PhenomenonNotifyData
            {
                phenID = ph.id,
                phenType = ph.type,
                phenState = PhenomenonState.Appear
            };

            switch (ph.type)
            {
                case PhenomenonType.Gas:
                    phenData.phDesc = new GasData { amount = ph.amount };
                    break;
                case PhenomenonType.Bubble:
                    phenData.phDesc = new BubbleData { amount = ph.amount, size = ph.size };
                    break;
                case PhenomenonType.Muddy:
                    phenData.phDesc = new MuddyData { color = ph.color };
                    break;
                case PhenomenonType.Precipitate:
                    phenData.phDesc = new PrecipitateData { color = ph.color, shape = ph.shape };
                    break;
                case PhenomenonType.Discolour:
                    phenData.phDesc = new DiscolourData { color = ph.color };
                    break;
                case PhenomenonType.Flame:
                    phenData.phDesc = new FlameData { color = ph.color, size = ph.size };
                    // Burning artifacts come from relArtIDs when any are given. Otherwise the
                    // single artifact holding relative_matter is looked up. Artifacts that are not
                    // found are skipped silently.
                    if (ph.position == PhenomenonPosition.Artifact_Surface || ph.position == PhenomenonPosition.Artifact_Inner)
                    {
                        if (relArtIDs == null || relArtIDs.Count == 0)
                        {
                            var artifact = Utils.FindArtifactByMatter(GetAllArtifacts(), ph.relative_matter.name, ph.relative_matter.type, ShapeType.None);
                            if (artifact != null)
                            {
                                artifact.IsOnFire = true;
                            }
                        }
                        else
                        {
                            foreach (var artID in relArtIDs)
                            {
                                var artifact = Utils.FindArtifactById(GetAllArtifacts(), artID);
                                if (artifact != null)
                                {
                                    artifact.IsOnFire = true;
                                }
                            }
                        }
                    }
                    break;
                case PhenomenonType.Spark:
                    phenData.phDesc = new SparkData { color = ph.color, size = ph.size, amount = ph.amount };
                    break;
                case PhenomenonType.Light:
                    phenData.phDesc = new LightData { color = ph.color, strength = ph.strength };
                    break;
                case PhenomenonType.Smoke:
                    phenData.phDesc = new SmokeData { color = ph.color, amount = ph.amount };
                    break;
                case PhenomenonType.Fog:
                    phenData.phDesc = new FogData { color = ph.color, amount = ph.amount };
                    break;
                case PhenomenonType.Voice:
                    phenData.phDesc = new VoiceData { voice = ph.voice, size = ph.size };
                    break;
                case PhenomenonType.Melt:
                    phenData.phDesc = new MeltData { color = ph.color, shape = ph.shape, amount = ph.amount };
                    break;
                case PhenomenonType.Boiling:
                    phenData.phDesc = new BoilingData { strength = ph.strength };
                    break;
                case PhenomenonType.Crystallization:
                    phenData.phDesc = new CrystallizationData { shape = ph.shape, amount = ph.amount };
                    break;
                case PhenomenonType.SeparateOut:
                    phenData.phDesc = new SeparateOutData { shape = ph.shape, amount = ph.amount };
                    break;
                case PhenomenonType.Exothermic:
                    phenData.phDesc = new ExothermicData {heatQuantity = ph.exothermal};
                    break;
                case PhenomenonType.Endothermic:
                    phenData.phDesc = new EndothermicData {heatQuantity = ph.endothermal};
                    break;
                case PhenomenonType.Dissolve:
                    phenData.phDesc = new DissolveData {amount = ph.amount};
                    break;
                case PhenomenonType.Move:
                    phenData.phDesc = new MoveData {moveType = ph.moveType, size = ph.size};
                    break;
                case PhenomenonType.Layer:
                {
                    var layerRelMatters = ph.layerMatters;
                    if (layerRelMatters != null && layerRelMatters.Length > 0)
                    {
                        var layerMatters = new List<LayerMatter>();
                        foreach (var matter in layerRelMatters)
                        {
                            var artifact = Utils.FindArtifactByMatter(GetAllArtifacts(), matter.name, matter.type, ShapeType.None);
                            // The chemical form serves only as a presence check. A layer entry is
                            // added only when both the artifact and the form are found, so
                            // layerMatters can end up empty or shorter than ph.layerMatters.
                            var form = ChemDataInstance.Instance.ChemicalFormInstance.Get(matter.name, matter.type);
                            if (artifact != null && form != null)
                            {
                                layerMatters.Add(new LayerMatter
                                {
                                    artifactId = artifact.Guid,
                                    artifactName = artifact.CnName,
                                });
                            }
                        }
                        phenData.phDesc = new LayerData { layerMatters = layerMatters.ToArray()};
                    }
                    else
                    {
                        // With no layer matters, the descriptor falls back to a plain
                        // PhenomenonDesc rather than an empty LayerData.
                        phenData.phDesc = new PhenomenonDesc();
                    }
                }
                    break;
                default:
                    phenData.phDesc = new PhenomenonDesc();
                    break;
            }

            phenData.phDesc.position = ph.position;
            // Related artifacts follow the same rule as flames: explicit IDs win. Without them,
            // only the artifact-surface and artifact-inner positions look up one artifact by
            // relative_matter; other positions leave relatedArtifacts unset.
            if (relArtIDs == null || relArtIDs.Count == 0)
            {
                if (ph.position == PhenomenonPosition.Artifact_Surface || ph.position == PhenomenonPosition.Artifact_Inner)
                {
                    var artifact = Utils.FindArtifactByMatter(GetAllArtifacts(), ph.relative_matter.name, ph.relative_matter.type, ShapeType.None);
                    if (artifact != null)
                    {
                        phenData.phDesc.relatedArtifacts = new string[] {artifact.Guid};
                    }
                }
            }
            else
            {
                phenData.phDesc.relatedArtifacts = relArtIDs.ToArray();
            }

            phenData.phDesc.relatedMatters = ph.relatedMatters;

            return phenData;
        }

        /// <summary>
        /// Ends one phenomenon. For artifact flames it clears IsOnFire on the artifacts recorded in
        /// relatedArtifacts, which were filled by the same lookups GetPhenNotifyData used to set
        /// them burning. It then raises a Disappear event.
        /// </summary>
        private void FinishReactionPhen(PhenomenonNotifyData phenData)
        {
            if (phenData.phenType == PhenomenonType.Flame)
            {
                var phDesc = phenData.phDesc;
                if (phDesc.position == PhenomenonPosition.Artifact_Surface || phDesc.position == PhenomenonPosition.Artifact_Inner)
                {
                    if (phDesc.relatedArtifacts != null && phDesc.relatedArtifacts.Length > 0)
                    {
                        foreach (var artID in phDesc.relatedArtifacts)
                        {
                            var artifact = Utils.FindArtifactById(GetAllArtifacts(), artID);
                            if (artifact != null)
                            {
                                artifact.IsOnFire = false;
                            }
                        }
                    }
                }
            }

            // The Disappear state is set on the object returned by ObjectCopier.Clone rather than
            // on phenData itself, so the stored record keeps its Appear state.
            var cloneData = ObjectCopier.Clone(phenData);
            cloneData.phenState = PhenomenonState.Disappear;
            if (OnPhenomenonEvent != null)
            {
                var args = new PhenomenonEventArgs
                {
                    phData = cloneData
                };
                OnPhenomenonEvent(this, args);
            }
        }

        private PhenomenonExpression GetTyndallPhenomenon()
        {
            // relative_matter starts as an empty RelativeMatter and is filled in by
            // CheckTyndallPhenomenon.
            if (tyndallPhen == null)
            {
                tyndallPhen = new PhenomenonExpression
                {
                    id = Guid.NewGuid().ToString(),
                    type = PhenomenonType.Tyndall,
                    position = PhenomenonPosition.Artifact_Inner,
                    relative_matter = new RelativeMatter()
                };
            }
            return tyndallPhen;
        }

        private void CheckTyndallPhenomenon()
        {
            // Only the first colloid artifact counts, and the outer loop stops after one
            // heartbeat. That artifact's first matter whose form record is a colloid names the
            // relative matter. If no matter qualifies, relative_matter keeps whatever it held
            // before.
            if (Environment.IsBeamLight)
            {
                var artifacts = GetAllArtifacts();
                foreach (var artifact in artifacts)
                {
                    if (artifact.IsColloid)
                    {
                        var tyndallPhen = GetTyndallPhenomenon();
                        var matters = artifact.Matters;
                        foreach (var matter in matters)
                        {
                            var form = matter.GetForm();
                            if (form.Record.isColloid)
                            {
                                // These fields change on the shared cached expression. The appear
                                // event is sent only when the heartbeat entry is first created, so
                                // later changes are not reported while the phenomenon stays alive.
                                tyndallPhen.relative_matter.name = matter.inchi;
                                tyndallPhen.relative_matter.type = matter.phyType;
                                break;
                            }
                        }
                        NotifyPhenHeartbeat(tyndallPhen);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A known ID only refreshes its flag. A new ID is recorded and announced through
        /// NotifyAdditionalPhen, whose own duplicate check still applies.
        /// </summary>
        private void NotifyPhenHeartbeat(PhenomenonExpression phen)
        {
            if (phenHeartbeat.ContainsKey(phen.id))
            {
                phenHeartbeat[phen.id] = true;
            }
            else
            {
                phenHeartbeat.Add(phen.id, true);
                NotifyAdditionalPhen(phen, null);
            }
        }

        private void CheckPhenHeartbeat()
        {
            // Keys are copied into an array because entries are removed and reassigned during the
            // loop, which would invalidate an enumerator over Keys.
            string[] keys = new string[phenHeartbeat.Keys.Count];
            phenHeartbeat.Keys.CopyTo(keys, 0);
            for (int i = keys.Length-1; i>=0; i--)
            {
                var key = keys[i];
                // A false flag means no heartbeat arrived since the previous check, so the
                // phenomenon is ended. A true flag is reset to false and must be renewed before
                // the next check.
                if (!phenHeartbeat[key])
                {
                    FinishAdditionalPhen(key);
                    phenHeartbeat.Remove(key);
                }
                else
                {
                    phenHeartbeat[key] = false;
                }
            }
        }
    }
}
