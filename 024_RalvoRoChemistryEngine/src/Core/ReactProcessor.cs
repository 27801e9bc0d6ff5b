/*
 * Runs the chemical reactions inside one container on each engine update. Update pools every
 * artifact's exposed matters and keeps the table formulas whose reactants are all present and
 * whose conditions hold. It then drops reversible pairs whose forward and reverse speeds nearly
 * match. For each remaining formula it finds the reacting artifacts and any electrodes, and
 * derives a speed from catalysts, concentration, temperature and the amounts on hand. It then adds
 * products, removes reactants, reports phenomena, heat and electric potential, and raises start,
 * end and amount events. Start must run before Update so that the container and the formula table
 * are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Core;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using Logger = RalvoRo.ChemistryEngine.Common.Logger;
using Utils = RalvoRo.ChemistryEngine.Common.Utils;

namespace RalvoRo.ChemistryEngine.Core {
    /// <summary>
    /// Engine processor that owns its container's reaction state: which equations are running and
    /// which electrode artifacts it charged last time. It also keeps scratch collections that are
    /// cleared and refilled on every update instead of being reallocated.
    /// </summary>
    internal class ReactProcessor : EngineProcessor {
        /// <summary>
        /// Numerator constant of the exponent in AdjustSpeedByTemperature; raising it makes speed
        /// react more strongly to temperature.
        /// </summary>
        private const double SPEED_PARAM_EA = 13d;
        /// <summary>
        /// Divisor constant paired with SPEED_PARAM_EA in the same temperature exponent.
        /// </summary>
        private const double SPEED_PARAM_R = 0.008314472;
        /// <summary>
        /// Lowest value a computed speed is raised to before the caps. It is also the cutoff below
        /// which an equilibrium shift in AnalysereversibleReactions counts as nothing.
        /// </summary>
        private const double balanceThreshold = 1e-10;

        /// <summary>
        /// Static, so every ReactProcessor shares it. At the start of each update allMatters is
        /// handed back with RecycleObjects, and MixMatters, which receives this pool, refills the
        /// list.
        /// </summary>
        private static readonly ObjectPool<ChemicalMatter> matterPool =
            new ObjectPool<ChemicalMatter>(ChemicalMatter.Create);

        /// <summary>
        /// Equations that have sent a Start event and have not yet been ended, keyed by equation
        /// text. The value is the Start notice that was sent.
        /// </summary>
        protected Dictionary<string, ReactionNotifyData> running_reactions = new Dictionary<string, ReactionNotifyData>();
        /// <summary>
        /// Pooled sum of the exposed matters of all artifacts. It is rebuilt every update and read
        /// by formula filtering and by the catalyst and concentration speed steps.
        /// </summary>
        private readonly List<ChemicalMatter> allMatters = new List<ChemicalMatter>();

        /// <summary>
        /// Formulas that pass the reactant, condition and balance checks in this update.
        /// AnalyseReactions refills it and AnalyseReversibleReaction prunes it.
        /// </summary>
        private List<ChemReactionData> _validFormulas = new List<ChemReactionData>();
        /// <summary>
        /// For the formula being processed, one artifact per reactant in reactant order. The
        /// reactant-decrease loop pairs entries with Reactants by index, so that order must hold.
        /// </summary>
        private readonly List<BaseArtifact> reactArtifactList = new List<BaseArtifact>();
        /// <summary>
        /// Solid, non-powder reactants mapped by inChi to every artifact that holds them.
        /// Consumption is split across those pieces, and phenomena can target all of them.
        /// </summary>
        private readonly Dictionary<string, BaseArtifact[]> jointlyReactArts = new Dictionary<string, BaseArtifact[]>();
        /// <summary>
        /// Matters of the chosen reactant artifacts, used only to cap a speed by what is actually
        /// available.
        /// </summary>
        private readonly List<ChemicalMatter> matterTempList = new List<ChemicalMatter>();
        /// <summary>
        /// Electrode artifacts given a potential on the previous update. On the next update, any
        /// that are not charged again are reset to zero.
        /// </summary>
        private readonly List<BaseArtifact> elecArtsRecord = new List<BaseArtifact>();
        /// <summary>
        /// Electrode artifacts charged during this update, keyed by Guid so each appears once even
        /// when several formulas use it.
        /// </summary>
        private readonly Dictionary<string, BaseArtifact> elecArtTemps = new Dictionary<string, BaseArtifact>();
        /// <summary>
        /// Sibling ContainerProcessor found in Start. If it is missing, the processor disables
        /// itself.
        /// </summary>
        private ContainerProcessor container;

        /// <summary>
        /// listName and listType are parallel lists: index i holds the inchi and the physical type
        /// of allMatters[i], and FilterFormula matches both together.
        /// </summary>
        private readonly List<string> listName = new List<string>();
        private readonly List<PhysicalType> listType = new List<PhysicalType>();
        /// <summary>
        /// Result list returned by FilterFormula. It is reused, so its contents change on the next
        /// call.
        /// </summary>
        private readonly List<ChemReactionData> listFormula = new List<ChemReactionData>();
        /// <summary>
        /// Full reaction table loaded in Start and scanned in full by FilterFormula on each update.
        /// </summary>
        private List<ChemReactionData> _allFormulaInDb;

        /// <summary>
        /// Maps a balance group id to the speeds measured for the valid formulas in that group.
        /// PreAnalyseSpeed builds it and AnalyseReversibleReaction reads and clears it within the
        /// same update.
        /// </summary>
        private readonly Dictionary<int, List<double>> reversibleReaction = new Dictionary<int, List<double>>();

        /// <summary>
        /// Reactant artifacts that PreAnalyseSpeed finds for the formula it is measuring.
        /// </summary>
        private readonly List<BaseArtifact> artifactTempList = new List<BaseArtifact>();
        private int _totalCycle;

        /// <summary>
        /// Scratch list for FinishReactionIfDone, needed because running_reactions cannot be
        /// changed while it is being enumerated.
        /// </summary>
        private readonly List<string> finished_formulas = new List<string>();
        /// <summary>
        /// Raised with state Start when an equation first reacts, and with a separate End notice
        /// when it stops.
        /// </summary>
        public event Action<ReactionNotifyData> OnReactionEvent;
        /// <summary>
        /// Raised once per reacting formula per update, carrying the moles, mass and volume each
        /// reactant lost in that step.
        /// </summary>
        public event Action<MatterReactAmountNotifyData> OnMatterReactEvent;

        /// <summary>
        /// Must run before Update, which dereferences container and reads the table loaded here.
        /// With no ContainerProcessor on the object, Enabled is set false, but the table is still
        /// loaded.
        /// </summary>
        public override void Start() {
            container = EgnObject.GetComponent<ContainerProcessor>();
            if (container == null) {
                Logger.LogError("Reactor disabled because Container is null");
                Enabled = false;
            }

            _allFormulaInDb = ChemDataInstance.Instance.ReactionInstance.Reactions;
        }

        /// <summary>
        /// Sends a new ReactionNotifyData with the same formula and state End instead of changing
        /// the stored Start notice. Nothing is sent when there are no listeners or when the data is
        /// null.
        /// </summary>
        private void FinishReaction(ReactionNotifyData reactionData) {
            if (OnReactionEvent == null) return;
            if (reactionData == null) return;
            var cuttingReactionData = new ReactionNotifyData {
                formula = reactionData.formula,
                state = ReactionState.End
            };
            OnReactionEvent(cuttingReactionData);
        }

        /// <summary>
        /// Null notices and missing listeners are both ignored, so callers need not check either.
        /// </summary>
        private void NotifyMatterReactEvent(MatterReactAmountNotifyData notifyData) {
            if (notifyData == null)
                return;
            if (OnMatterReactEvent != null) {
                OnMatterReactEvent(notifyData);
            }
        }

        #region Update Core

        /// <summary>
        /// One reaction step; speedRate scales every formula's speed before the availability and
        /// current caps. The order matters: matters are mixed first, then AnalyseReactions fills
        /// _validFormulas, then PreAnalyseSpeed fills reversibleReaction from it.
        /// AnalyseReversibleReaction then removes balanced groups. Only after that are running
        /// equations compared with the valid list and the surviving formulas applied.
        /// </summary>
        public override void Update(double speedRate) {
            var allArtifacts = container.GetAllArtifacts();
            // An empty container cannot react, so every running equation gets its End event, the
            // record is emptied and the container clears all phenomena before returning. Electrode
            // potentials are left as they are on this path.
            if (allArtifacts.Count == 0) {
                foreach (var one in running_reactions) {
                    FinishReaction(one.Value);
                }

                running_reactions.Clear();
                container.FinishAllReactionPhens();
                return;
            }

            // Hands last update's pooled matters back before rebuilding, so allMatters starts
            // empty and the pool supplies the new entries.
            matterPool.RecycleObjects(allMatters);
            // MixMatters merges each artifact's exposed matters into allMatters, walking the
            // artifacts from last to first. Matters that are not exposed, such as covered layers,
            // take no part in filtering or speed scaling.
            for (var i = allArtifacts.Count - 1; i >= 0; i--) {
                Utils.MixMatters(matterPool, allMatters, allArtifacts[i].ExposedMatters);
            }

            AnalyseReactions(allMatters, allArtifacts);
            PreAnalyseSpeed(allMatters, speedRate, allArtifacts);
            AnalyseReversibleReaction();
            // With no formula left, every electrode charged on the last update drops to zero
            // potential, every running reaction ends, and all phenomena are cleared.
            if (_validFormulas.Count == 0) {
                while (elecArtsRecord.Count > 0) {
                    elecArtsRecord[0].ElectricPotential = 0;
                    elecArtsRecord.RemoveAt(0);
                }

                foreach (var one in running_reactions) {
                    FinishReaction(one.Value);
                }

                running_reactions.Clear();
                container.FinishAllReactionPhens();
                return;
            }

            // Deferred LINQ query over the equations of the valid formulas. Each Contains call
            // below walks it again.
            var currentFormulaList = _validFormulas.Select(f => {
                return f.Record.equation;
            });
            // Equations to drop are collected first and removed afterwards, because
            // running_reactions cannot be modified while its keys are being enumerated.
            var finishReaction = new List<string>();
            // A running equation that is no longer among the valid formulas gets its End event,
            // and its phenomena are finished before it is removed.
            foreach (var one in running_reactions.Keys)
                if (!currentFormulaList.Contains(one)) {
                    FinishReaction(running_reactions[one]);
                    container.FinishReactionPhens(one);
                    finishReaction.Add(one);
                }

            finishReaction.ForEach(f => {
                running_reactions.Remove(f);
            });

            // Starts empty on each step; only formulas that actually react below add their
            // electrodes to it.
            elecArtTemps.Clear();
            foreach (var formula in _validFormulas) {
                // Cleared for every formula, because both collections describe only the formula
                // being processed.
                reactArtifactList.Clear();
                jointlyReactArts.Clear();
                var matchReaction = true;
                foreach (ReactionMatter reactant in formula.Reactants) {
                    // Solid reactants other than powder may sit in several artifacts. All of them
                    // are collected for shared consumption, and the first one stands for the
                    // reactant in reactArtifactList. If no artifact holds the reactant, the
                    // formula cannot react this step.
                    if (reactant.phType == PhysicalType.Solid && reactant.shType != ShapeType.Powder) {
                        var arts = Utils.FindArtifactsByMatter(allArtifacts, reactant.chemical.Record.inChi,
                            reactant.phType, reactant.shType);
                        if (arts.Count > 0) {
                            reactArtifactList.Add(arts[0]);
                            jointlyReactArts.Add(reactant.chemical.Record.inChi, arts.ToArray());
                        } else {
                            matchReaction = false;
                            break;
                        }
                    } else {
                        // Every other reactant uses a single artifact found by inChi, physical
                        // type and shape. If none is found, matching stops.
                        var artifact =
                            Utils.FindArtifactByMatter(allArtifacts, reactant.chemical.Record.inChi,
                                reactant.phType, reactant.shType);
                        if (artifact != null) {
                            reactArtifactList.Add(artifact);
                        } else {
                            matchReaction = false;
                            break;
                        }
                    }
                }

                // Stays null for formulas that are neither Electrogenic nor Electrolytic. Later
                // code reads it only under those two flags.
                ElectrodeData elecData = null;
                if (formula.FormulaFlag == FormulaFlag.Electrogenic
                    || formula.FormulaFlag == FormulaFlag.Electrolytic) {
                    // An electric formula without conditions cannot react. Otherwise the first
                    // condition that lists both anode and cathode matters decides the electrodes,
                    // and the search stops there even if one side finds no artifact.
                    if (formula.Conditions != null && formula.Conditions.Length != 0) {
                        foreach (var condition in formula.Conditions) {
                            if (condition.elec_Condition != null
                                && condition.elec_Condition.anodeMatters != null && condition.elec_Condition.anodeMatters.Length > 0
                                && condition.elec_Condition.cathodeMatters != null && condition.elec_Condition.cathodeMatters.Length > 0) {
                                elecData = new ElectrodeData();
                                // Electrogenic formulas look for electrode artifacts with the
                                // Electrify demand. Electrolytic formulas need a positive anode
                                // and a negative cathode.
                                var electrifyAnode = ElectrifyDemand.Electrify;
                                var electrifyCathode = ElectrifyDemand.Electrify;
                                if (formula.FormulaFlag == FormulaFlag.Electrolytic) {
                                    electrifyAnode = ElectrifyDemand.PositiveElectricity;
                                    electrifyCathode = ElectrifyDemand.NegativeElectricity;
                                }

                                // The first anode matter that matches an artifact wins. Matters at
                                // ConnectContainer are searched among the connected container's
                                // artifacts and find nothing when no container is connected. Every
                                // other position searches this container.
                                foreach (var condiMatter in condition.elec_Condition.anodeMatters) {
                                    BaseArtifact elecArtifact = null;
                                    if (condiMatter.position == MatterPosition.ConnectContainer) {
                                        if (container.Environment.ConnectContainer != null)
                                            elecArtifact = Utils.FindElecArtifactByMatter(
                                                container.Environment.ConnectContainer.Collector.AllArtifacts,
                                                electrifyAnode,
                                                condiMatter.chemical, condiMatter.type, ShapeType.None);
                                    } else {
                                        elecArtifact = Utils.FindElecArtifactByMatter(allArtifacts,
                                            electrifyAnode,
                                            condiMatter.chemical, condiMatter.type, ShapeType.None);
                                    }

                                    if (elecArtifact != null) {
                                        elecData.anodeArt = elecArtifact;
                                        break;
                                    }
                                }

                                // The cathode search mirrors the anode search, using the cathode
                                // demand and the cathode matter list.
                                foreach (var condiMatter in condition.elec_Condition.cathodeMatters) {
                                    BaseArtifact elecArtifact = null;
                                    if (condiMatter.position == MatterPosition.ConnectContainer) {
                                        if (container.Environment.ConnectContainer != null)
                                            elecArtifact = Utils.FindElecArtifactByMatter(
                                                container.Environment.ConnectContainer.Collector.AllArtifacts,
                                                electrifyCathode,
                                                condiMatter.chemical, condiMatter.type, ShapeType.None);
                                    } else {
                                        elecArtifact = Utils.FindElecArtifactByMatter(allArtifacts,
                                            electrifyCathode,
                                            condiMatter.chemical, condiMatter.type, ShapeType.None);
                                    }

                                    if (elecArtifact != null) {
                                        elecData.cathodeArt = elecArtifact;
                                        break;
                                    }
                                }

                                // transElectron is copied from the chosen condition and feeds both
                                // the electrolysis current cap and the galvanic potential below.
                                elecData.transElectron = condition.elec_Condition.transElectron;
                                break;
                            }
                        }

                        // Both electrodes must have been found, otherwise the formula does not
                        // react this step.
                        if (elecData == null || elecData.anodeArt == null || elecData.cathodeArt == null)
                            matchReaction = false;
                    } else {
                        matchReaction = false;
                    }
                }

                // A formula that fails matching ends its running record, if it has one, and clears
                // its phenomena. Processing then moves to the next formula, so no speed, products
                // or heat are computed for it.
                if (!matchReaction) {
                    if (running_reactions.ContainsKey(formula.Record.equation)) {
                        var reactionData = running_reactions[formula.Record.equation];
                        if (reactionData != null) {
                            FinishReaction(reactionData);
                            running_reactions.Remove(formula.Record.equation);
                        }
                    }

                    container.FinishReactionPhens(formula.Record.equation);
                    continue;
                }

                // The Start event is sent only on the first update an equation reacts; later
                // updates find the stored record and send nothing.
                if (!running_reactions.ContainsKey(formula.Record.equation)) {
                    var reactionData = new ReactionNotifyData {
                        formula = formula.Record.equation,
                        state = ReactionState.Start
                    };
                    running_reactions.Add(formula.Record.equation, reactionData);
                    if (OnReactionEvent != null) {
                        OnReactionEvent(reactionData);
                    }
                }

                // A phenomenon fires only when all of its own conditions match, or when it has
                // none. For electric formulas, phenomena at the anode or cathode target that
                // electrode's Guid. All others go through NotifyReactionPhen, which can attach the
                // solid reactant artifacts.
                if (formula.Phenomenons != null && formula.Phenomenons.Length > 0) {
                    foreach (var phenData in formula.Phenomenons) {
                        var fgMatch = true;
                        if (phenData.conditions != null && phenData.conditions.Length > 0) {
                            foreach (var condition in phenData.conditions) {
                                if (!ConditionAnalyzer.MatchConditions(condition, allArtifacts, container)) {
                                    fgMatch = false;
                                    break;
                                }
                            }
                        }

                        if (fgMatch) {
                            if (formula.FormulaFlag == FormulaFlag.Electrogenic
                                || formula.FormulaFlag == FormulaFlag.Electrolytic) {
                                if (phenData.relative_matter.position == MatterPosition.ContainerAnode) {
                                    container.NotifyReactionPhen(formula.Record.equation,
                                        phenData, new List<string>() { elecData.anodeArt.Guid });
                                } else if (phenData.relative_matter.position == MatterPosition.ContainerCathode) {
                                    container.NotifyReactionPhen(formula.Record.equation,
                                        phenData, new List<string>() { elecData.cathodeArt.Guid });
                                } else {
                                    NotifyReactionPhen(formula.Record.equation, phenData, jointlyReactArts);
                                }
                            } else {
                                NotifyReactionPhen(formula.Record.equation, phenData, jointlyReactArts);
                            }
                        }
                    }
                }

                // Speed starts from the base speed and may be replaced by the best catalyst. It is
                // then scaled by concentration, temperature and speedRate, and raised to at least
                // balanceThreshold before the caps below.
                var speed = formula.Record.speed;
                if (formula.Catalysts != null && formula.Catalysts.Length > 0)
                    speed = AdjustSpeedByCatalyst(speed, formula.Catalysts, allMatters);
                // Concentration scaling applies only when the catalyst step did not raise speed by
                // 0.00001 or more above the base. A faster catalysed speed is used without
                // concentration scaling.
                if (speed - formula.Record.speed < 0.00001) {
                    speed = AdjustSpeedByConcentration(speed, allMatters, formula.Reactants);
                }

                speed = AdjustSpeedByTemperature(speed);
                speed *= speedRate;
                speed = Math.Max(speed, balanceThreshold);
                //计算本次反应的速率不会超过反应物被100%消耗
                var maxSpeed = double.MaxValue;
                // Caps speed so one step never uses more than the available amount of any
                // reactant. Example: 0.4 mol with coefficient 2 and a TimeStep of 0.1 gives 0.4 /
                // 0.2 = 2, so speed cannot exceed 2. The smallest such limit over all reactants
                // wins.
                matterTempList.Clear();
                foreach (var artifact in reactArtifactList)
                    matterTempList.AddRange(artifact.Matters.ToList());
                foreach (ReactionMatter reactant in formula.Reactants) {
                    var matter =
                        Utils.FindMatter(matterTempList, reactant.chemical.Record.inChi, reactant.phType);
                    var maxMole = matter.mol / (reactant.coefficient * EngineConfig.TimeStep);
                    if (maxMole < maxSpeed)
                        maxSpeed = maxMole;
                }

                speed = Math.Min(speed, maxSpeed);
                // Electrolysis is also capped by the charge the anode passes in one step. Current
                // times TimeStep divided by the elementary charge gives electrons, and dividing by
                // Avogadro's constant gives moles of electrons. That is then divided by
                // transElectron times the first reactant's coefficient.
                if (formula.FormulaFlag == FormulaFlag.Electrolytic) {
                    var currentLimit = elecData.anodeArt.ElectricCurrent * EngineConfig.TimeStep / Constants.ELEMENTARY_CHARGE /
                                       Constants.AVOGADRO_CONSTANT / (elecData.transElectron * formula.Reactants[0].coefficient);
                    speed = Math.Min(speed, currentLimit);
                }

                // Final cap of 100. A zero or NaN result is logged and the formula is skipped for
                // this step with no products, consumption or heat; its running record and
                // phenomena stay.
                speed = Math.Min(speed, 100);
                if (speed == 0 || double.IsNaN(speed)) {
                    Logger.LogError("反应式{0}反应速率计算错误：速度计算结果为{1}", formula.Record.equation, speed);
                    continue;
                }

                //生成产物
                foreach (ReactionMatter product in formula.Products) {
                    // Amount produced this step is speed times coefficient times TimeStep. For
                    // example, speed 2, coefficient 3 and TimeStep 0.1 give 0.6.
                    var matterAmount = speed * product.coefficient * EngineConfig.TimeStep;
                    var fgHandle = false;
                    //如果有附着关系，将产物存入附着物中的吸附层
                    if (product.adhere != null) {
                        BaseArtifact artifact = null;
                        switch (product.position) {
                            case MatterPosition.Container:
                                artifact = Utils.FindArtifactByMatter(allArtifacts, product.adhere.chemical,
                                    product.adhere.phType, ShapeType.None);
                                break;
                            case MatterPosition.ContainerAnode:
                                artifact = elecData.anodeArt;
                                break;
                            case MatterPosition.ContainerCathode:
                                artifact = elecData.cathodeArt;
                                break;
                        }

                        if (artifact != null) {
                            // An existing layer of the product simply grows. Otherwise a new
                            // matter is created one layer above the host's adhere matter, using
                            // the adhere cover setting.
                            if (artifact.FindMatter(product.chemical.Record.inChi, product.phType) != null) {
                                artifact.IncreaseMatter(product.chemical.Record.inChi, product.phType,
                                    matterAmount);
                            } else {
                                var adhereMatter = artifact.FindMatter(product.adhere.chemical, product.adhere.phType);
                                var layerMatter = ChemicalMatter.Create(product.chemical.Record.inChi, product.phType,
                                    matterAmount, adhereMatter.layer + 1, product.adhere.cover);
                                artifact.InitMatters(layerMatter);
                            }

                            fgHandle = true;
                        }
                    }

                    // A loose product first goes to an artifact that already holds it exposed.
                    // Failing that, a Solution product is dissolved into an artifact holding its
                    // solvent as a liquid. Anything still unplaced becomes a new artifact that is
                    // handed to the container.
                    if (!fgHandle) {
                        var artifact = Utils.FindArtifactByMatter(allArtifacts, product.chemical.Record.inChi,
                            product.phType, product.shType);
                        if (artifact != null && artifact.CheckMatterIsExposed(product.chemical.Record.inChi,
                                product.phType)) {
                            artifact.IncreaseMatter(product.chemical.Record.inChi, product.phType, matterAmount);
                        } else {
                            // Becomes true only when the solution product has been dissolved into
                            // an existing solvent artifact; otherwise a new artifact is created
                            // for it.
                            var saveLiquid = false;
                            if (product.phType == PhysicalType.Solution) {
                                var liquidData =
                                    ChemDataInstance.Instance.ChemicalFormInstance.Get(product.chemical.Record.inChi,
                                        product.phType);
                                if (liquidData != null) {
                                    var solventData =
                                        ChemDataInstance.Instance.SolventInstane.Get(liquidData.Record.solventInChI);
                                    var parentArt = Utils.FindArtifactByMatter(allArtifacts, solventData.Record.inChI,
                                        PhysicalType.Liquid, ShapeType.None);
                                    if (parentArt != null) {
                                        parentArt.DissolveMatter(solventData.Record.inChI,
                                            product.chemical.Record.inChi, matterAmount);
                                        saveLiquid = true;
                                    }
                                }
                            }

                            if (!saveLiquid) {
                                var newArtifact = CreateNewArtifact(
                                    product.chemical, product.phType, product.shType, matterAmount);
                                container.NewArtifactFromReactor(newArtifact);
                            }
                        }
                    }
                }

                //反应物减少
                var index = 0;
                // reactArtifactList was filled in reactant order, so index pairs each artifact
                // with its reactant. A reactant spread over several solid artifacts loses an equal
                // share from each: 0.3 mol over three artifacts takes 0.1 from each.
                foreach (BaseArtifact artifact in reactArtifactList) {
                    var reactant = formula.Reactants[index++];
                    var mattAmount = speed * reactant.coefficient * EngineConfig.TimeStep;

                    if (jointlyReactArts.ContainsKey(reactant.chemical.Record.inChi)) {
                        var jointlyArts = jointlyReactArts[reactant.chemical.Record.inChi];
                        var singleMatterAmount = mattAmount / jointlyArts.Length;
                        for (var i = 0; i < jointlyArts.Length; i++) {
                            jointlyArts[i]
                                .DecreaseMatter(reactant.chemical.Record.inChi, reactant.phType,
                                    singleMatterAmount);
                        }
                    } else {
                        artifact.DecreaseMatter(reactant.chemical.Record.inChi, reactant.phType, mattAmount);
                    }
                }

                // The amount of each reactant this step consumed goes out as the matter-react-amount
                // notice of this formula.
                var reactDatas = new MatterReactAmountData[formula.Reactants.Length];
                // Moles consumed match the decrease above. Mass is moles times relMass, and volume
                // is mass over the density of that chemical form: 0.5 mol with relMass 40 gives
                // 20, and at density 2 that gives 10.
                for (var r = 0; r < formula.Reactants.Length; r++) {
                    var reactant = formula.Reactants[r];
                    var reactMole = speed * reactant.coefficient * EngineConfig.TimeStep;
                    var reactMass = reactMole * reactant.chemical.Record.relMass;
                    reactDatas[r] = new MatterReactAmountData {
                        matterFormula = reactant.chemical.Record.formula,
                        reactMole = reactMole,
                        reactMass = reactMass,
                        reactVolume = reactMass / ChemDataInstance.Instance.ChemicalFormInstance
                            .Get(reactant.chemical.Record.inChi, reactant.phType).Record.density
                    };
                }
                NotifyMatterReactEvent(new MatterReactAmountNotifyData {
                    reactFormula = formula.Record.equation,
                    reactDatas = reactDatas
                });

                // Heat passed to the environment is enthalpy times the moles of formula reacted in
                // this step; TransferHeat decides how its sign changes the temperature.
                var deltaTemp = formula.Record.enthalpy * speed * EngineConfig.TimeStep;
                container.Environment.TransferHeat(deltaTemp);
                // A galvanic formula sets equal and opposite potentials on its electrodes:
                // transElectron times the moles of the first reactant reacted, times 100. With 2
                // electrons and 0.01 mol this gives 2, so the anode gets 2 and the cathode -2.
                // Both electrodes are recorded for this step.
                if (formula.FormulaFlag == FormulaFlag.Electrogenic) {
                    var chemicalReact = speed * formula.Reactants[0].coefficient * EngineConfig.TimeStep;
                    var elecVoltage = elecData.transElectron * chemicalReact * 100;
                    elecData.anodeArt.ElectricPotential = elecVoltage;
                    elecData.cathodeArt.ElectricPotential = -elecVoltage;
                    if (!elecArtTemps.ContainsKey(elecData.anodeArt.Guid))
                        elecArtTemps.Add(elecData.anodeArt.Guid, elecData.anodeArt);
                    if (!elecArtTemps.ContainsKey(elecData.cathodeArt.Guid))
                        elecArtTemps.Add(elecData.cathodeArt.Guid, elecData.cathodeArt);
                }
            }

            // Electrodes charged last update but not this one drop to zero; those charged again
            // keep the value just set.
            while (elecArtsRecord.Count > 0) {
                if (!elecArtTemps.ContainsKey(elecArtsRecord[0].Guid)) {
                    elecArtsRecord[0].ElectricPotential = 0;
                }

                elecArtsRecord.RemoveAt(0);
            }

            // The electrodes charged now become the record that the next update checks.
            if (elecArtTemps.Count > 0) {
                elecArtsRecord.AddRange(elecArtTemps.Values);
            }
        }

        #endregion

        /// <summary>
        /// A phenomenon tied to a matter held by several solid artifacts is sent with all of their
        /// Guids. jointlyArts is keyed by inChi, so relative_matter.name has to equal that key to
        /// match. In every other case the target list is null.
        /// </summary>
        private void NotifyReactionPhen(string formula, PhenomenonExpression phen,
            Dictionary<string, BaseArtifact[]> jointlyArts = null) {
            if (string.IsNullOrEmpty(formula) || phen == null)
                return;
            if (jointlyArts == null || jointlyArts.Count == 0 || !jointlyArts.ContainsKey(phen.relative_matter.name)) {
                container.NotifyReactionPhen(formula, phen, null);
                return;
            }

            var reactArts = jointlyArts[phen.relative_matter.name];
            var guids = new List<string>();
            foreach (var artifact in reactArts) {
                guids.Add(artifact.Guid);
            }

            container.NotifyReactionPhen(formula, phen, guids);
        }

        /// <summary>
        /// Builds an artifact holding only the new product, starting at the environment's
        /// temperature. That temperature is pulled to the phase boundary for the requested state
        /// when the chemical has a non-zero latent heat there. For example, with the environment at
        /// 120, a solid that melts at 100 starts at 100. A null chemical yields null.
        /// </summary>
        private BaseArtifact CreateNewArtifact(ChemChemicalData chemical, PhysicalType phType, ShapeType shType,
            double mol) {
            if (chemical == null)
                return null;
            var matter = ChemicalMatter.Create(chemical.Record.inChi, phType, mol);
            var artifact = new BaseArtifact(string.Empty, ArtifactTypeHelper.ToArtType(phType)) {
                CnName = chemical.Record.cnName,
                EnName = chemical.Record.enName,
                ShType = shType
            };

            // A liquid checks the melt point first, so a temperature below it is never also tested
            // against the boil point.
            var temp = container.Environment.Temperature;
            switch (phType) {
                case PhysicalType.Solid:
                    if (temp > chemical.Record.meltPoint && chemical.Record.heatOfMelting != 0)
                        temp = chemical.Record.meltPoint;
                    break;
                case PhysicalType.Liquid:
                    if (temp < chemical.Record.meltPoint && chemical.Record.heatOfMelting != 0)
                        temp = chemical.Record.meltPoint;
                    else if (temp > chemical.Record.boilPoint && chemical.Record.heatOfBoiling != 0)
                        temp = chemical.Record.boilPoint;
                    break;
                case PhysicalType.Gas:
                    if (temp < chemical.Record.boilPoint && chemical.Record.heatOfBoiling != 0)
                        temp = chemical.Record.boilPoint;
                    break;
            }

            artifact.Temperature = temp;
            artifact.InitMatters(matter);
            return artifact;
        }

        /// <summary>
        /// Fills _validFormulas for this update. A formula passes FilterFormula when all of its
        /// reactants are present. If it lists conditions, at least one of them must match; a
        /// formula without conditions always passes.
        /// </summary>
        private void AnalyseReactions(List<ChemicalMatter> matters, List<BaseArtifact> artifacts) {
            _validFormulas.Clear();
            listName.Clear();
            listType.Clear();
            for (int i = 0; i < matters.Count; i++) {
                listName.Add(matters[i].inchi);
                listType.Add(matters[i].phyType);
            }

            var list = FilterFormula(listName, listType);
            for (var i = 0; i < list.Count; i++) {
                var formula = list[i];
                if (formula.Conditions != null && formula.Conditions.Length > 0) {
                    foreach (var condition in formula.Conditions)
                        if (ConditionAnalyzer.MatchConditions(condition, artifacts, container)) {
                            _validFormulas.Add(formula);
                            break;
                        }
                } else {
                    _validFormulas.Add(formula);
                }
            }
        }

        /// <summary>
        /// Returns the speed of the fastest catalyst that is present in at least its leastAmount
        /// and has a positive speed. That speed replaces the base outright rather than multiplying
        /// it. With no qualifying catalyst the input comes back unchanged; on a tie the first one
        /// found is kept.
        /// </summary>
        private double AdjustSpeedByCatalyst(double originSpeed, Catalyst[] catalysts, List<ChemicalMatter> matters) {
            Catalyst bestCatalyst = null;
            foreach (Catalyst catalyst in catalysts) {
                var matter = Utils.FindMatter(matters, catalyst.inChi, catalyst.phType);
                if (matter != null && matter.mol >= catalyst.leastAmount && catalyst.speed > 0) {
                    if (bestCatalyst == null)
                        bestCatalyst = catalyst;
                    else if (bestCatalyst.speed < catalyst.speed)
                        bestCatalyst = catalyst;
                }
            }

            if (bestCatalyst != null && bestCatalyst.speed > 0)
                originSpeed = bestCatalyst.speed;
            return originSpeed;
        }

        /// <summary>
        /// Keeps each table formula whose every reactant matches some pooled matter on both inChi
        /// and physical type. The table is walked from the end, so results come in reverse table
        /// order. A formula with no reactants passes.
        /// </summary>
        private List<ChemReactionData> FilterFormula(List<string> listName, List<PhysicalType> listType) {
            listFormula.Clear();
            for (var x = _allFormulaInDb.Count - 1; x >= 0; x--) {
                var bMatch = true;
                for (var i = 0; i < _allFormulaInDb[x].Reactants.Count(); i++) {
                    ReactionMatter matter = _allFormulaInDb[x].Reactants[i];
                    var isSub = false;
                    for (var j = 0; j < listName.Count; j++) {
                        if (listName[j] == matter.chemical.Record.inChi && listType[j] == matter.phType) {
                            isSub = true;
                            break;
                        }
                    }

                    if (!isSub) {
                        bMatch = false;
                        break;
                    }
                }


                if (bMatch) {
                    listFormula.Add(_allFormulaInDb[x]);
                }
            }

            return listFormula;
        }

        /// <summary>
        /// Multiplies speed by exp(EA·ΔT / (R·TEMPERATURE_NORMAL_REL·T)), where ΔT is the
        /// environment temperature minus TEMPERATURE_NORMAL and T is that temperature minus
        /// TEMPERATURE_ABSOLUTE_ZERO. At TEMPERATURE_NORMAL the exponent is 0 and speed is
        /// unchanged; warmer raises it and colder lowers it.
        /// </summary>
        private double AdjustSpeedByTemperature(double originSpeed) {
            var currentTemp = container.Environment.Temperature - Constants.TEMPERATURE_ABSOLUTE_ZERO;
            //选取 25℃(298.15K) 作为基准温度
            var deltaTemp = container.Environment.Temperature - Constants.TEMPERATURE_NORMAL;

            // 使用近似公式计算Boltzmann因子
            var exponent = (SPEED_PARAM_EA * deltaTemp) / (SPEED_PARAM_R * Constants.TEMPERATURE_NORMAL_REL * currentTemp);
            return originSpeed * Math.Exp(exponent);
        }

        /// <summary>
        /// Returns speed scaled by a weighted sum over reactants, each weighted by its share of the
        /// total coefficient. Non-solution reactants add their full share. Solution reactants add
        /// their mass fraction over 0.1, never less than 0.1. With no reactants, or without the
        /// liquid matter that waterMatter looks for, speed is returned unchanged.
        /// </summary>
        private double AdjustSpeedByConcentration(double originSpeed, List<ChemicalMatter> matters,
            ReactionMatter[] reactantList) {
            if (reactantList == null || reactantList.Length < 1) return originSpeed;
            ChemicalMatter waterMatter = matters.Find(matter =>
                matter.inchi == "1S/H2O/h1H2" && matter.phyType == PhysicalType.Liquid);
            if (waterMatter == null) return originSpeed;
            var waterAmount = waterMatter.mol * waterMatter.GetChemical().Record.relMass;
            var totalCoefficient = 0d;
            for (var i = 0; i < reactantList.Length; i++) {
                totalCoefficient += reactantList[i].coefficient;
            }

            var totalPartialpower = 0d;
            for (int i = 0, imax = reactantList.Length; i < imax; i++) {
                ReactionMatter reactant = reactantList[i];
                var matter = matters.Find(m =>
                    m.inchi == reactant.chemical.Record.inChi && m.phyType == reactant.phType);
                if (matter != null) {
                    var coefficient = reactantList[i].coefficient / totalCoefficient;
                    if (matter.phyType == PhysicalType.Solution) {
                        var reactantMass = matter.mol * matter.GetChemical().Record.relMass;
                        // Example: a reactant mass of 5 in 45 of water gives 5 / 50 / 0.1 = 1,
                        // while 1 in 99 gives 0.1. With coefficients 1 and 2 the weights are 1/3
                        // and 2/3. A reactant that is not found adds nothing, which lowers the
                        // sum.
                        var particalPower = reactantMass / (reactantMass + waterAmount) / 0.1;
                        particalPower = Math.Max(0.1, particalPower);
                        totalPartialpower += particalPower * coefficient;
                    } else {
                        totalPartialpower += coefficient;
                    }
                }
            }

            return originSpeed * totalPartialpower;
        }

        /// <summary>
        /// Drops a formula when its balance group holds exactly two measured speeds within
        /// EngineConfig.BalanceRatio, so both directions of such a pair leave the list. Walking
        /// backwards keeps indices valid after RemoveAt. The group table is then cleared for the
        /// next update.
        /// </summary>
        private void AnalyseReversibleReaction() {
            for (var index = _validFormulas.Count - 1; index >= 0; index--)
            foreach (var kvp in reversibleReaction)
                if (_validFormulas[index].Record.balanceGroup == kvp.Key)
                    if (CalBalance(kvp.Value)) {
                        _validFormulas.RemoveAt(index);
                        break;
                    }

            reversibleReaction.Clear();
        }

        /// <summary>
        /// True only for exactly two speeds whose difference is below BalanceRatio; groups with
        /// one, or three or more, never count as balanced. For example, 0.50 and 0.49 with
        /// BalanceRatio 0.05 give true.
        /// </summary>
        private bool CalBalance(List<double> valus) {
            if (valus.Count == 2 && Math.Abs(valus[0] - valus[1]) < EngineConfig.BalanceRatio) {
                return true;
            }

            return false;
        }

        //预先分析平衡反应的正反向反应速率
        private void PreAnalyseSpeed(List<ChemicalMatter> all_matters, double speedRate,
            List<BaseArtifact> all_artifacts) {
            // For each valid formula with a non-zero balance group, computes a speed as Update
            // does: catalyst, concentration, temperature, speedRate, the floor, the reactant cap
            // and the cap of 100, but without the current cap. The speed is appended under its
            // group for AnalyseReversibleReaction.
            var speed = 0.0;
            foreach (var formula in _validFormulas) {
                if (formula.Record.balanceGroup == 0) continue;
                artifactTempList.Clear();
                // Collects reactant artifacts in order, stopping at the first reactant that no
                // artifact holds.
                foreach (ReactionMatter reactant in formula.Reactants) {
                    var artifact = Utils.FindArtifactByMatter(all_artifacts, reactant.chemical.Record.inChi,
                        reactant.phType);
                    if (artifact == null) break;
                    artifactTempList.Add(artifact);
                }

                speed = formula.Record.speed;
                if (formula.Catalysts != null && formula.Catalysts.Length > 0)
                    speed = AdjustSpeedByCatalyst(speed, formula.Catalysts, all_matters);
                if (speed - formula.Record.speed < 0.00001)
                    speed = AdjustSpeedByConcentration(speed, all_matters, formula.Reactants);
                speed = AdjustSpeedByTemperature(speed);
                speed *= speedRate;
                speed = Math.Max(speed, balanceThreshold);
                var maxSpeed = double.MaxValue;
                matterTempList.Clear();
                foreach (var artifact in artifactTempList)
                    matterTempList.AddRange(artifact.Matters.ToList());
                foreach (ReactionMatter matter in formula.Reactants) {
                    var chemicalMatter =
                        Utils.FindMatter(matterTempList, matter.chemical.Record.inChi, matter.phType);
                    var maxMole = chemicalMatter.mol / (matter.coefficient * EngineConfig.TimeStep);
                    if (maxMole < maxSpeed)
                        maxSpeed = maxMole;
                }

                speed = Math.Min(speed, maxSpeed);
                speed = Math.Min(speed, 100);
                // A group's list grows by one per valid formula in it, so a forward and a reverse
                // formula give the two speeds that CalBalance compares.
                if (reversibleReaction.ContainsKey(formula.Record.balanceGroup))
                    reversibleReaction[formula.Record.balanceGroup].Add(speed);
                else
                    reversibleReaction.Add(formula.Record.balanceGroup, new List<double>() { speed });
            }
        }

        /// <summary>
        /// Ends each running equation that is missing from _validFormulas: it sends End, finishes
        /// the phenomena, and removes the equation only after the enumeration. This is the same
        /// check Update performs inline.
        /// </summary>
        private void FinishReactionIfDone() {
            finished_formulas.Clear();
            foreach (var one in running_reactions) {
                var reactionEq = one.Key;
                var foundFormula = false;
                foreach (var validReaction in _validFormulas) {
                    if (validReaction.Record.equation == reactionEq) {
                        foundFormula = true;
                        break;
                    }
                }

                if (!foundFormula) {
                    FinishReaction(running_reactions[reactionEq]);
                    container.FinishReactionPhens(reactionEq);
                    finished_formulas.Add(reactionEq);
                }
            }

            for (var i = finished_formulas.Count - 1; i >= 0; i--) {
                var finished = finished_formulas[i];
                if (running_reactions.ContainsKey(finished)) {
                    running_reactions.Remove(finished);
                }
            }
        }

        /// <summary>
        /// For each non-Ordinary formula, derives an equilibrium-limited MaxReactMole from
        /// concentrations and Kc. The formula is removed from reactions when Kc is 0, the
        /// polynomial gives no usable root, or the shift stays within balanceThreshold.
        /// Concentration is mol over Volume/1000: 0.2 mol with Volume 500 gives 0.4. Each removal
        /// is followed by i-- so the element that shifts into slot i is not skipped.
        /// </summary>
        private void AnalysereversibleReactions(List<ChemReactionData> reactions, List<ChemicalMatter> matters,
            List<BaseArtifact> artifacts) {
            if (reactions == null || reactions.Count <= 0)
                return;
            for (var i = 0; i < reactions.Count; i++) {
                var reaction = reactions[i];
                if (reaction.FormulaFlag == FormulaFlag.Ordinary)
                    continue;
                // PositiveReversible cases pass Kc and accept a positive shift. The other cases
                // pass 1/Kc with product concentrations first, accept only a negative root, and
                // store its absolute value.
                var poType = reaction.PolynomialType;
                switch (poType) {
                    case PolynomialType.Poly_1: {
                        ReactionMatter reactantMatter = reaction.Reactants[0];
                        ChemicalMatter matter = Utils.FindMatter(matters, reactantMatter.chemical.Record.inChi,
                            reactantMatter.phType);
                        BaseArtifact artifact =
                            Utils.FindArtifactByMatter(artifacts, matter.inchi, matter.phyType);
                        var KtC = matter.mol / (artifact.Volume / 1000.0);
                        // Kc is read at the temperature of the artifact holding the first
                        // reactant; a zero Kc removes the formula before any root is computed.
                        var Kc = reaction.GetBalanceKc(artifact.Temperature);
                        if (Kc == 0) {
                            reactions.Remove(reaction);
                            i--;
                            continue;
                        }

                        ReactionMatter productMatter = reaction.Products[0];
                        ChemicalMatter product_matter = Utils.FindMatter(matters,
                            productMatter.chemical.Record.inChi,
                            productMatter.phType);
                        // A product that is not present yet counts as concentration 0.
                        var KtC_H = 0.0;
                        if (product_matter != null) {
                            BaseArtifact product_artifact = Utils.FindArtifactByMatter(artifacts,
                                product_matter.inchi, product_matter.phyType);
                            KtC_H = product_matter.mol / (product_artifact.Volume / 1000.0);
                        }

                        // The result is a change in concentration, so multiplying by Volume/1000
                        // turns it back into moles for MaxReactMole.
                        var result = Polynomial.CalDeltaBaseKc_1(KtC, KtC_H, Kc);
                        if (result <= balanceThreshold) {
                            reactions.Remove(reaction);
                            i--;
                        } else
                            reaction.MaxReactMole = result * (artifact.Volume / 1000.0f);
                    }
                        break;
                    case PolynomialType.Poly_2: {
                        if (reaction.FormulaFlag == FormulaFlag.PositiveReversible) {
                            ReactionMatter reactantMatter = reaction.Reactants[0];
                            ChemicalMatter matter = Utils.FindMatter(matters, reactantMatter.chemical.Record.inChi,
                                reactantMatter.phType);
                            BaseArtifact artifact =
                                Utils.FindArtifactByMatter(artifacts, matter.inchi, matter.phyType);
                            var Kc = reaction.GetBalanceKc(artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = matter.mol / (artifact.Volume / 1000.0);
                            ReactionMatter matter_2 = reaction.Products[0];
                            ChemicalMatter product_2 =
                                Utils.FindMatter(matters, matter_2.chemical.Record.inChi, matter_2.phType);
                            var KtC_H = 0.0;
                            if (product_2 != null) {
                                BaseArtifact product_artifact = Utils.FindArtifactByMatter(artifacts,
                                    product_2.inchi,
                                    product_2.phyType);
                                KtC_H = product_2.mol / (product_artifact.Volume / 1000.0);
                            }
                            var result = Polynomial.CalDeltaBaseKc_2(KtC, KtC_H, Kc);
                            if (result == null || result.Length == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            // Two roots may come back: the first above balanceThreshold is used,
                            // and if neither is, the formula is removed.
                            if (result[0] > balanceThreshold) {
                                reaction.MaxReactMole = result[0] * (artifact.Volume / 1000.0f);
                            } else if (result[1] > balanceThreshold) {
                                reaction.MaxReactMole = result[1] * (artifact.Volume / 1000.0f);
                            } else {
                                reactions.Remove(reaction);
                                i--;
                            }
                        } else {
                            ReactionMatter reactantMatter = reaction.Reactants[0];
                            ChemicalMatter matter = Utils.FindMatter(matters, reactantMatter.chemical.Record.inChi,
                                reactantMatter.phType);
                            BaseArtifact artifact =
                                Utils.FindArtifactByMatter(artifacts, matter.inchi, matter.phyType);
                            var Kc = reaction.GetBalanceKc(artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = matter.mol / (artifact.Volume / 1000.0f);
                            ReactionMatter matter_2 = reaction.Products[0];
                            ChemicalMatter product_2 =
                                Utils.FindMatter(matters, matter_2.chemical.Record.inChi, matter_2.phType);
                            var KtC_H = 0.0;
                            if (product_2 != null) {
                                BaseArtifact product_artifact = Utils.FindArtifactByMatter(artifacts,
                                    product_2.inchi,
                                    product_2.phyType);
                                KtC_H = product_2.mol / (product_artifact.Volume / 1000.0f);
                            }

                            // Reverse Poly_2 passes 1/Kc and expects a root below
                            // -balanceThreshold.
                            var result = Polynomial.CalDeltaBaseKc_2(KtC_H, KtC_H, 1 / Kc);
                            if (result == null || result.Length == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            if (result[0] < -balanceThreshold) {
                                reaction.MaxReactMole = Math.Abs(result[0]) * (artifact.Volume / 1000.0f);
                            } else if (result[1] < -balanceThreshold) {
                                reaction.MaxReactMole = Math.Abs(result[1]) * (artifact.Volume / 1000.0f);
                            } else {
                                reactions.Remove(reaction);
                                i--;
                            }
                        }
                    }
                        break;
                    case PolynomialType.Poly_3: {
                        if (reaction.FormulaFlag == FormulaFlag.PositiveReversible) {
                            ReactionMatter reactant = reaction.Reactants[0];
                            ChemicalMatter matter_A = Utils.FindMatter(matters,
                                reactant.chemical.Record.inChi, reactant.phType);
                            BaseArtifact artifact =
                                Utils.FindArtifactByMatter(artifacts, matter_A.inchi, matter_A.phyType);
                            var Kc = reaction.GetBalanceKc(artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = matter_A.mol / (artifact.Volume / 1000.0);
                            ReactionMatter matter_2 = reaction.Products[0];
                            ChemicalMatter matter_B = Utils.FindMatter(matters,
                                matter_2.chemical.Record.inChi, matter_2.phType);
                            var KtC_H_1 = 0.0;
                            if (matter_B != null) {
                                BaseArtifact artifact_B = Utils.FindArtifactByMatter(artifacts,
                                    matter_B.inchi, matter_B.phyType);
                                KtC_H_1 = matter_B.mol / (artifact_B.Volume / 1000.0);
                            }

                            ReactionMatter matter_3 = reaction.Products[1];
                            ChemicalMatter matter_C = Utils.FindMatter(matters,
                                matter_3.chemical.Record.inChi, matter_3.phType);
                            var KtC_H_2 = 0.0;
                            if (matter_C != null) {
                                BaseArtifact artifact_C = Utils.FindArtifactByMatter(artifacts,
                                    matter_C.inchi, matter_C.phyType);
                                KtC_H_2 = matter_C.mol / (artifact_C.Volume / 1000.0);
                            }

                            // Poly_3 forward uses one reactant and two product concentrations;
                            // missing products count as 0.
                            var result = Polynomial.CalDeltaBaseKc_3(KtC, KtC_H_1, KtC_H_2, Kc);
                            if (result == null || result.Length == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            if (result[0] > balanceThreshold) {
                                reaction.MaxReactMole = result[0] * (artifact.Volume / 1000.0f);
                            } else if (result[1] > balanceThreshold) {
                                reaction.MaxReactMole = result[1] * (artifact.Volume / 1000.0f);
                            } else {
                                reactions.Remove(reaction);
                                i--;
                            }
                        } else {
                            ReactionMatter matterA = reaction.Reactants[0];
                            ChemicalMatter A_matter =
                                Utils.FindMatter(matters, matterA.chemical.Record.inChi, matterA.phType);
                            BaseArtifact A_artifact =
                                Utils.FindArtifactByMatter(artifacts, A_matter.inchi, A_matter.phyType);
                            var Kc = reaction.GetBalanceKc(A_artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            // Reverse Poly_3 uses both reactants and the first product.
                            // MaxReactMole is scaled by the second reactant's artifact volume.
                            var KtC = A_matter.mol / (A_artifact.Volume / 1000.0);
                            ReactionMatter matterB = reaction.Reactants[1];
                            ChemicalMatter B_matter =
                                Utils.FindMatter(matters, matterB.chemical.Record.inChi, matterB.phType);
                            BaseArtifact B_artifact =
                                Utils.FindArtifactByMatter(artifacts, B_matter.inchi, B_matter.phyType);
                            var KtBH = B_matter.mol / (B_artifact.Volume / 1000.0);
                            ReactionMatter productA = reaction.Products[0];
                            ChemicalMatter H_matter =
                                Utils.FindMatter(matters, productA.chemical.Record.inChi, productA.phType);
                            var KtlH = 0.0;
                            if (H_matter != null) {
                                BaseArtifact H_artifact =
                                    Utils.FindArtifactByMatter(artifacts, H_matter.inchi, H_matter.phyType);
                                KtlH = H_matter.mol / (H_artifact.Volume / 1000.0);
                            }

                            var result = Polynomial.CalDeltaBaseKc_3(KtlH, KtC, KtBH, 1 / Kc);
                            if (result == null || result.Length == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            if (result[0] < -balanceThreshold) {
                                reaction.MaxReactMole =
                                    Math.Abs(result[0]) * (B_artifact.Volume / 1000.0f); //单位换成升转为微摩
                            } else if (result[1] < -balanceThreshold) {
                                reaction.MaxReactMole = Math.Abs(result[1]) * (B_artifact.Volume / 1000.0f);
                            } else {
                                reactions.Remove(reaction);
                                i--;
                            }
                        }
                    }
                        break;
                    case PolynomialType.Poly_4: {
                        if (reaction.FormulaFlag == FormulaFlag.PositiveReversible) {
                            ReactionMatter matterA = reaction.Reactants[0];
                            ChemicalMatter A_matter =
                                Utils.FindMatter(matters, matterA.chemical.Record.inChi, matterA.phType);
                            BaseArtifact A_artifact =
                                Utils.FindArtifactByMatter(artifacts, A_matter.inchi, A_matter.phyType);
                            var Kc = reaction.GetBalanceKc(A_artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = A_matter.mol / (A_artifact.Volume / 1000.0);
                            ReactionMatter matterB = reaction.Products[0];
                            ChemicalMatter H_matter =
                                Utils.FindMatter(matters, matterB.chemical.Record.inChi, matterB.phType);
                            var KtlH = 0.0;
                            if (H_matter != null) {
                                BaseArtifact H_artifact =
                                    Utils.FindArtifactByMatter(artifacts, H_matter.inchi, H_matter.phyType);
                                KtlH = H_matter.mol / (H_artifact.Volume / 1000.0);
                            }

                            // Poly_4 returns a single value: forward keeps it only above
                            // balanceThreshold.
                            var result = Polynomial.CalDeltaBaseKc_4(KtC, KtlH, Kc);
                            if (result <= balanceThreshold) {
                                reactions.Remove(reaction);
                                i--;
                            } else {
                                reaction.MaxReactMole =
                                    result * (A_artifact.Volume / 1000.0f); //单位换成升转为微摩
                            }
                        } else {
                            ReactionMatter matterA = reaction.Reactants[0];
                            ChemicalMatter A_matter =
                                Utils.FindMatter(matters, matterA.chemical.Record.inChi, matterA.phType);
                            BaseArtifact A_artifact =
                                Utils.FindArtifactByMatter(artifacts, A_matter.inchi, A_matter.phyType);
                            var Kc = reaction.GetBalanceKc(A_artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = A_matter.mol / (A_artifact.Volume / 1000.0);
                            ReactionMatter matterB = reaction.Products[0];
                            ChemicalMatter H_matter =
                                Utils.FindMatter(matters, matterB.chemical.Record.inChi, matterB.phType);
                            var KtlH = 0.0;
                            if (H_matter != null) {
                                BaseArtifact H_artifact =
                                    Utils.FindArtifactByMatter(artifacts, H_matter.inchi, H_matter.phyType);
                                KtlH = H_matter.mol / (H_artifact.Volume / 1000.0);
                            }

                            var result = Polynomial.CalDeltaBaseKc_4(KtlH, KtC, 1 / Kc);
                            // Reverse Poly_4 keeps only results below -balanceThreshold and stores
                            // the magnitude, scaled by the first reactant's artifact volume.
                            if (result >= -balanceThreshold) {
                                reactions.Remove(reaction);
                                i--;
                            } else {
                                reaction.MaxReactMole =
                                    Math.Abs(result) * (A_artifact.Volume / 1000.0f); //单位换成升转为微摩
                            }
                        }
                    }
                        break;
                    case PolynomialType.Poly_5: {
                        if (reaction.FormulaFlag == FormulaFlag.PositiveReversible) {
                            ReactionMatter matterA = reaction.Reactants[0];
                            ChemicalMatter A_matter =
                                Utils.FindMatter(matters, matterA.chemical.Record.inChi, matterA.phType);
                            BaseArtifact A_artifact =
                                Utils.FindArtifactByMatter(artifacts, A_matter.inchi, A_matter.phyType);
                            var Kc = reaction.GetBalanceKc(A_artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = A_matter.mol / (A_artifact.Volume / 1000.0);
                            ReactionMatter matterB = reaction.Reactants[1];
                            ChemicalMatter B_matter =
                                Utils.FindMatter(matters, matterB.chemical.Record.inChi, matterB.phType);
                            BaseArtifact B_artifact =
                                Utils.FindArtifactByMatter(artifacts, B_matter.inchi, B_matter.phyType);
                            var KtD = B_matter.mol / (B_artifact.Volume / 1000.0);
                            ReactionMatter matter = reaction.Products[0];
                            ChemicalMatter H_matter =
                                Utils.FindMatter(matters, matter.chemical.Record.inChi, matter.phType);
                            var KtlH = 0.0;
                            if (H_matter != null) {
                                BaseArtifact H_artifact =
                                    Utils.FindArtifactByMatter(artifacts, H_matter.inchi, H_matter.phyType);
                                KtlH = H_matter.mol / (H_artifact.Volume / 1000.0);
                            }

                            // Poly_5 forward uses two reactant concentrations and one product; the
                            // scale is the first reactant's artifact volume.
                            var result = Polynomial.CalDeltaBaseKc_5(KtC, KtD, KtlH, Kc);
                            if (result <= balanceThreshold) {
                                reactions.Remove(reaction);
                                i--;
                            } else {
                                reaction.MaxReactMole =
                                    result * (A_artifact.Volume / 1000.0f); //单位换成升转为微摩
                            }
                        } else {
                            ReactionMatter matterA = reaction.Reactants[0];
                            ChemicalMatter A_matter =
                                Utils.FindMatter(matters, matterA.chemical.Record.inChi, matterA.phType);
                            BaseArtifact A_artifact =
                                Utils.FindArtifactByMatter(artifacts, A_matter.inchi, A_matter.phyType);
                            var Kc = reaction.GetBalanceKc(A_artifact.Temperature);
                            if (Kc == 0) {
                                reactions.Remove(reaction);
                                i--;
                                continue;
                            }

                            var KtC = A_matter.mol / (A_artifact.Volume / 1000.0);
                            ReactionMatter matterB = reaction.Products[0];
                            ChemicalMatter H_matter =
                                Utils.FindMatter(matters, matterB.chemical.Record.inChi, matterB.phType);
                            var KtlH = 0.0;
                            if (H_matter != null) {
                                BaseArtifact H_artifact =
                                    Utils.FindArtifactByMatter(artifacts, H_matter.inchi, H_matter.phyType);
                                KtlH = H_matter.mol / (H_artifact.Volume / 1000.0);
                            }

                            ReactionMatter matterD = reaction.Products[1];
                            ChemicalMatter D_matter =
                                Utils.FindMatter(matters, matterD.chemical.Record.inChi, matterD.phType);
                            var KtD = 0.0;
                            if (D_matter != null) {
                                BaseArtifact D_artifact =
                                    Utils.FindArtifactByMatter(artifacts, D_matter.inchi, D_matter.phyType);
                                KtD = D_matter.mol / (D_artifact.Volume / 1000.0);
                            }

                            // Reverse Poly_5 passes both product concentrations, then the first
                            // reactant's, with 1/Kc, and keeps only results below
                            // -balanceThreshold.
                            var result = Polynomial.CalDeltaBaseKc_5(KtlH, KtD, KtC, 1 / Kc);
                            if (result >= -balanceThreshold) {
                                reactions.Remove(reaction);
                                i--;
                            } else {
                                reaction.MaxReactMole =
                                    Math.Abs(result) * (A_artifact.Volume / 1000.0f); //单位换成升转为微摩
                            }
                        }
                    }
                        break;
                }
            }
        }
    }
}
