/*
 * Each update moves matter between undissolved form, dissolved solute and precipitate inside one
 * container, and raises the phenomena and heat that go with it. Update first sorts every matter in
 * the container's artifacts into three lists: soluble exposed matters, dissolved solutes, and
 * liquid solvents. It then pairs each soluble matter with each solvent to dissolve an amount
 * capped by saturation, speed and what is on hand. Next it checks each dissolved solute for
 * oversaturation and separates out the excess. Phenomenon ids gathered during the frame are
 * compared with the previous frame's ids at the end, so continuous effects stop once they are no
 * longer raised.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvoRo.ChemistryEngine.Core
{
    // 物质溶解的处理器
    internal class DissolveProcessor : EngineProcessor
    {
        /// <summary>
        /// Liquid solvents whose GetVolume is below this are left out of the solvent list, so a
        /// nearly empty liquid takes part in no dissolving.
        /// </summary>
        private const double SOLVENT_MIN_VOLUME = 0.00000001d;

        // 暂存溶解的物质
        class DissolveObject
        {
            // 溶质物质
            public ChemicalMatter obj;
            // 溶质所在的物件
            public BaseArtifact artifact;
        }

        // 容器对象
        private ContainerProcessor container;

        // 持续产生的反应现象的ID列表（同一帧内）
        List<string> phenIdList = new List<string>();
        // 持续产生的反应现象的ID列表（上一帧）
        List<string> lastPhenIdList = new List<string>();

        public override void Start()
        {
            // Every later step reads artifacts and the environment through this container, so
            // Update relies on Start having found one.
            container = EgnObject.GetComponent<ContainerProcessor>();
            // 无容器状态
            if (container == null)
            {
                // With Enabled false the processor does nothing further, since container stays
                // null.
                Enabled = false;
                Logger.LogError("DissolveProcessor is disabled : Container is not found.");
            }
        }

        // 逐帧更新溶解器
        public override void Update(double speedRate)
        {
            // 接收当前容器中所有的物件
            List<BaseArtifact> allArtList = container.GetAllArtifacts();

            // 定义所有需要溶解的物件列表
            List<DissolveObject> dissolveObjList = new List<DissolveObject>();

            // 定义所有溶质物件列表
            List<DissolveObject> soluteObjList = new List<DissolveObject>();
            // 定义所有溶剂物件列表
            List<DissolveObject> solventObjList = new List<DissolveObject>();

            // 将物件中符合条件的化学物质保存到需要溶解的物件列表中
            for (int i = allArtList.Count - 1; i >= 0; i--)
            {
                var art = allArtList[i];
                foreach (var chem in art.Matters)
                {
                    // Matters that are already SoluteMatter are only checked for separating out
                    // later; they are never dissolved again here.
                    if (chem is SoluteMatter)
                    {
                        soluteObjList.Add(new DissolveObject { obj = chem, artifact = art });
                    }
                    else if (chem is SolventMatter)
                    {
                        // Only liquid solvents at or above the minimum volume can receive solute;
                        // solid or gaseous solvent matter is ignored.
                        if (chem.phyType == PhysicalType.Liquid && chem.GetVolume() >= SOLVENT_MIN_VOLUME)
                        {
                            solventObjList.Add(new DissolveObject { obj = chem, artifact = art });
                        }
                    }
                    else if (chem.phyType != PhysicalType.Solution)
                    {
                        // A matter with no chemical data is treated as not soluble and is skipped.
                        var chemicalData = chem.GetChemical();
                        // Matters whose phase is Solution fall through all three branches and take
                        // part in nothing here. A matter counts as a dissolve candidate only if
                        // the dissolve data marks its chemical soluble.
                        var isSoluble = null != chemicalData && ChemDataInstance.Instance.DissolveInstance.CheckSoluble(chemicalData.Record.inChi);
                        // The artifact must also report the matter as exposed for its phase, so
                        // matter the artifact does not expose is not dissolved.
                        if (isSoluble && art.CheckMatterIsExposed(chem.inchi, chem.phyType))
                        {
                            dissolveObjList.Add(new DissolveObject { obj = chem, artifact = art });
                        }
                    }
                }
            }

            // 逐个计算需要溶解的物质的情况
            for (int i = dissolveObjList.Count - 1; i >= 0; i--)
            {
                var soluteChem = dissolveObjList[i].obj;
                var soluteArtifact = dissolveObjList[i].artifact;

                // 获取溶质对应的化学物质数据
                var soluteInChI = soluteChem.inchi;
                var soluteChemical = soluteChem.GetChemical();

                // Every candidate is tried against every solvent, so one solid can dissolve into
                // several liquids in the same update, each step reading the solute's current mol
                // again.
                for (int j = solventObjList.Count - 1; j >= 0; j--)
                {
                    var solventChem = solventObjList[j].obj;
                    var solventArtifact = solventObjList[j].artifact;

                    // 查找可反应的溶质规则(水合物反应后的可溶性物质)
                    var dissolveFormulaData = GetDissolveFormula(soluteChem.inchi, DissolveRuleType.HydrateDissolve);
                    if (dissolveFormulaData != null)
                    {
                        if (dissolveFormulaData.Solvent != null && dissolveFormulaData.Solvent.chemical != null && dissolveFormulaData.Solvent.chemical.Record.inChi == solventChem.inchi && dissolveFormulaData.Product != null)
                        {
                            var prodChemical = dissolveFormulaData.Product.chemical;
                            if (prodChemical != null)
                            {
                                // Saturation is measured for the rule's product in the solvent,
                                // not for the hydrate itself, because the product is what ends up
                                // dissolved.
                                var preDissolveSolubility = solventArtifact.GetSolubility(prodChemical.Record.inChi, solventChem.inchi, 0d);
                                var satSolubility = CalcSatSolubility(prodChemical, solventArtifact, solventChem.inchi);

                                if (preDissolveSolubility < satSolubility)
                                {
                                    // mixMoleMass is the solvent mass carried by one mole of
                                    // hydrate, and mixSoluteMole is the product mass that this
                                    // carried solvent could hold at saturation. For example,
                                    // solvent relMass 18, coefficient 5, hydrate relMass 250 and
                                    // saturation 20 give 90, then 18, and intervalSat = (250 − 90
                                    // − 18) / 250 = 0.568. The remaining capacity in moles of
                                    // product is then divided by intervalSat.
                                    var mixMoleMass = dissolveFormulaData.Solvent.chemical.Record.relMass * dissolveFormulaData.Solvent.coefficient;
                                    var mixSoluteMole = satSolubility * mixMoleMass / 100d;
                                    var intervalSat = (soluteChemical.Record.relMass - mixMoleMass - mixSoluteMole) / soluteChemical.Record.relMass;
                                    // 计算溶质量并立即溶解
                                    var dissolveMole = (satSolubility - preDissolveSolubility) / 100d * solventArtifact.GetSolventMass(solventChem.inchi) / prodChemical.Record.relMass / intervalSat;

                                    // The speed uses the original solute for its data lookup and
                                    // the product for the saturation factor.
                                    var dissolveSpeed = CalcDissolveSpeed(solventChem.inchi, solventArtifact, soluteArtifact, soluteChem, prodChemical);

                                    // Speed is a mass per time step, so dividing by the product's
                                    // relMass turns it into moles. The result is then capped by
                                    // the saturation limit and by the moles of solute present.
                                    var dissolveMove = EngineConfig.TimeStep * dissolveSpeed * speedRate / prodChemical.Record.relMass;
                                    dissolveMove = Math.Min(dissolveMole, Math.Min(soluteChem.mol, dissolveMove));
                                    // 减少溶质
                                    var realDissoveMole = soluteArtifact.DecreaseMatter(soluteChem.inchi, soluteChem.phyType, dissolveMove);

                                    // 增加溶剂（水合物中的溶剂）
                                    solventArtifact.IncreaseMatter(dissolveFormulaData.Solvent.chemical.Record.inChi, dissolveFormulaData.Solvent.phType, dissolveMove * dissolveFormulaData.Solvent.coefficient);
                                    // 溶解物质
                                    solventArtifact.DissolveMatter(solventChem.inchi, prodChemical.Record.inChi, dissolveMove);
                                    // 处理可能伴随的溶解现象（放热、吸热等）
                                    HandleDissolvePhenomenon(soluteChem.inchi, solventChem.inchi);

                                    // 转移物质溶解所产生的热量
                                    var preSoluteForm = soluteChem.GetForm();
                                    // Heat is scaled by the amount DecreaseMatter actually
                                    // removed, while the solvent added and the matter dissolved
                                    // above use dissolveMove.
                                    var chemSoluteDissolveData = ChemDataInstance.Instance.DissolveInstance.Get(preSoluteForm.Record.inChi);
                                    if (chemSoluteDissolveData != null)
                                    {
                                        var afterSoluteForm = solventChem.GetForm();
                                        // The heat per mole is looked up for the solute's form
                                        // against the solvent's form at the current environment
                                        // temperature.
                                        container.Environment.TransferHeat(realDissoveMole * chemSoluteDissolveData.GetDissolveHeat(afterSoluteForm.Record.inChi, container.Environment.Temperature));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Stays zero unless a matching gas rule supplies an estimate to add to the
                        // solubility reading.
                        var prePreSoluteMole = 0d;
                        // 判断溶质是否参与某些反应（气反继溶）来预估溶质量微调预估溶解度
                        var gasDisData = GetDissolveFormula(soluteInChI, DissolveRuleType.GasReactDissolve);
                        if (gasDisData != null)
                        {
                            if (gasDisData.Solvent != null && gasDisData.Solvent.chemical != null && gasDisData.Solvent.chemical.Record.inChi == solventChem.inchi && gasDisData.Product != null && gasDisData.Product.chemical != null)
                            {
                                // Existing product in this solvent is divided by the product
                                // coefficient and multiplied by the solute's relMass. The
                                // solubility reading then treats that product as if it were
                                // already this solute.
                                var solventMole = solventArtifact.GetSoluteMole(solventChem.inchi, gasDisData.Product.chemical.Record.inChi) / gasDisData.Product.coefficient;
                                prePreSoluteMole = soluteChem.GetChemical().Record.relMass * solventMole;
                            }
                        }

                        // Solubility values here are per 100 units of solvent mass, which is why
                        // the differences below are divided by 100.
                        var preDissolveSolubility = solventArtifact.GetSolubility(soluteInChI, solventChem.inchi, prePreSoluteMole);
                        var satSolubility = CalcSatSolubility(soluteChem, solventArtifact, solventChem.inchi);

                        // Dissolving only happens while the solvent is below saturation; an equal
                        // or higher reading leaves this pair alone.
                        if (preDissolveSolubility < satSolubility)
                        {
                            // For example, saturation 36, current 20, solvent mass 50 and relMass
                            // 58.5 give 16 / 100 × 50 / 58.5 ≈ 0.137 mol of room left.
                            var dissolveMole = (satSolubility - preDissolveSolubility) / 100d * solventArtifact.GetSolventMass(solventChem.inchi) / soluteChemical.Record.relMass;
                            var dissolveSpeed = CalcDissolveSpeed(solventChem.inchi, solventArtifact, soluteArtifact, soluteChem, soluteChemical);

                            var dissolveMove = EngineConfig.TimeStep * dissolveSpeed * speedRate / soluteChemical.Record.relMass;
                            // The final amount is the smallest of saturation room, solute on hand
                            // and what the speed allows in this time step scaled by speedRate.
                            dissolveMove = Math.Min(dissolveMole, Math.Min(soluteChem.mol, dissolveMove));
                            // The returned amount is the one used for heat, while DissolveMatter
                            // receives dissolveMove.
                            var realDissoveMole = soluteArtifact.DecreaseMatter(soluteChem.inchi, soluteChem.phyType, dissolveMove);

                            // 溶解物质
                            solventArtifact.DissolveMatter(solventChem.inchi, soluteChem.inchi, dissolveMove);
                            // 处理可能伴随的溶解现象（放热、吸热等）
                            HandleDissolvePhenomenon(soluteChem.inchi, solventChem.inchi);

                            // 转移物质溶解所产生的热量
                            var preSoluteForm = soluteChem.GetForm();
                            var chemSoluteDissolveData = ChemDataInstance.Instance.DissolveInstance.Get(preSoluteForm.Record.inChi);
                            if (chemSoluteDissolveData != null)
                            {
                                var afterSoluteForm = solventChem.GetForm();
                                container.Environment.TransferHeat(realDissoveMole * chemSoluteDissolveData.GetDissolveHeat(afterSoluteForm.Record.inChi, container.Environment.Temperature));
                            }
                        }
                    }
                }
            }

            // 逐个计算溶液中已经溶解的物质的析出情况
            for (int i = soluteObjList.Count - 1; i >= 0; i--)
            {
                var soluteChem = soluteObjList[i].obj;
                // Solutes whose chemical is not marked soluble are skipped and never separated
                // out.
                var soluteChemical = soluteChem.GetChemical();
                // 检查物质是否可溶，不可溶物质不参与析出计算
                if (!ChemDataInstance.Instance.DissolveInstance.CheckSoluble(soluteChemical.Record.inChi))
                {
                    continue;
                }
                var soluteArtifact = soluteObjList[i].artifact;
                // Each dissolved solute carries the identifier of its own solvent, so saturation
                // is checked against that solvent only.
                string solventInchi = (soluteChem as SoluteMatter).solventInChI;

                // 判断溶质是否参与反应来预估溶质量微调预估溶解度
                var prePreSoluteMole = 0d;
                var gasDisData = GetDissolveFormula(soluteChem.inchi, DissolveRuleType.GasReactDissolve);
                // This uses the same gas-rule estimate as the dissolving path, so both paths read
                // solubility the same way.
                if (gasDisData != null && gasDisData.Solvent != null && gasDisData.Solvent.chemical != null && gasDisData.Solvent.chemical.Record.inChi == solventInchi && gasDisData.Product != null && gasDisData.Product.chemical != null)
                {
                    var solventMole = soluteArtifact.GetSoluteMole(solventInchi, gasDisData.Product.chemical.Record.inChi) / gasDisData.Product.coefficient;
                    prePreSoluteMole = soluteChem.GetChemical().Record.relMass * solventMole;
                }

                var preDissolveSolubility = soluteArtifact.GetSolubility(soluteChem.inchi, solventInchi, prePreSoluteMole);
                var satSolubility = CalcSatSolubility(soluteChem, soluteArtifact, solventInchi);

                // Only oversaturated solutions separate out through this branch. A reading of
                // exactly zero is handled by the branch below.
                if (preDissolveSolubility > satSolubility)
                {
                    var solventMass = soluteArtifact.GetSolventMass(solventInchi);
                    // 查找可反应的溶质规则(水合物反应后析出的水合物)
                    var dissolveFormulaData = GetDissolveFormula(soluteChem.inchi, DissolveRuleType.HydrateSeparate);
                    if (dissolveFormulaData != null)
                    {
                        if (dissolveFormulaData.Solvent != null && dissolveFormulaData.Solvent.chemical != null && dissolveFormulaData.Solvent.chemical.Record.inChi == solventInchi && dissolveFormulaData.Product != null)
                        {
                            var prodChemical = dissolveFormulaData.Product.chemical;
                            if (prodChemical != null)
                            {
                                // precMole solves for the moles x of hydrate that, when removed
                                // with x × coefficient of solvent, leave solute mass and solvent
                                // mass exactly at the saturated ratio. In symbols: x = (sat ×
                                // solventMass − 100 × soluteMass) / (sat × coefficient ×
                                // solventRelMass − 100 × soluteRelMass).
                                var preMole = satSolubility * solventMass - 100 * soluteChem.GetMass();
                                var currentMole = satSolubility * dissolveFormulaData.Solvent.chemical.Record.relMass * dissolveFormulaData.Solvent.coefficient - 100 * soluteChem.GetChemical().Record.relMass;
                                // A zero denominator would make the division undefined, so nothing
                                // separates in that case.
                                if (currentMole != 0)
                                {
                                    var precMole = preMole / currentMole;

                                    // A negative or zero result means no hydrate can separate at
                                    // this saturation, so the solution is left as it is.
                                    if (precMole > 0)
                                    {
                                        // Solute and the solvent bound into the hydrate are both
                                        // taken out of the solution before the hydrate appears,
                                        // with the phase the rule gives.
                                        soluteArtifact.DecreaseMatter(soluteChem.inchi, soluteChem.phyType, precMole);
                                        soluteArtifact.DecreaseMatter(dissolveFormulaData.Solvent.chemical.Record.inChi, dissolveFormulaData.Solvent.phType, precMole * dissolveFormulaData.Solvent.coefficient);
                                        SeparateOutSolute(prodChemical, precMole, soluteArtifact.Temperature, dissolveFormulaData.Product.phType);

                                        HandlePrecipitinePhenomenon(soluteChem.inchi, solventInchi);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // 析出物质，减少溶质，增加固体析出物
                        var preMole = (preDissolveSolubility - satSolubility) / 100 * solventMass / soluteChemical.Record.relMass;
                        // The excess above saturation in moles is removed. For example, a reading
                        // of 40 against 36 with 50 of solvent and relMass 58.5 removes 4 / 100 ×
                        // 50 / 58.5 ≈ 0.034 mol, and the phase is then chosen from temperature.
                        soluteArtifact.DecreaseMatter(soluteChem.inchi, soluteChem.phyType, preMole);
                        SeparateOutSolute(soluteChemical, preMole, soluteArtifact.Temperature);

                        HandlePrecipitinePhenomenon(soluteChem.inchi, solventInchi);
                    }
                }
                else if (preDissolveSolubility == 0)
                {
                    // When the solubility reading is exactly zero, the whole mol of this solute is
                    // taken out of solution.
                    var preMole = soluteChem.mol;
                    // 析出物质，减少溶质，增加固体析出物
                    soluteArtifact.DecreaseMatter(soluteChem.inchi, soluteChem.phyType, preMole);
                    SeparateOutSolute(soluteChemical, preMole, soluteArtifact.Temperature);

                    HandlePrecipitinePhenomenon(soluteChem.inchi, solventInchi);
                }
            }

            // 处理物质间时效性反应现象是否要朔源
            OnPhenomenonKick();
        }

        // 析出固液相的溶质
        private void SeparateOutSolute(ChemChemicalData solutedChe, double precMole, double temperature, PhysicalType phType = PhysicalType.Invalid)
        {
            // Zero or negative amounts create nothing, which also covers the rounding-to-zero
            // cases from the caller.
            if (precMole <= 0)
            {
                return;
            }

            // 根据已经设置的物质相或温度判断物质的相
            if (phType == PhysicalType.Invalid)
            {
                // Without a given phase, temperature decides it. Below the melting point the
                // result is solid, below the boiling point liquid, and otherwise gas.
                if (temperature < solutedChe.Record.meltPoint)
                {
                    phType = PhysicalType.Solid;
                }
                else if (temperature < solutedChe.Record.boilPoint)
                {
                    phType = PhysicalType.Liquid;
                }
                else
                {
                    phType = PhysicalType.Gas;
                }
            }

            // 设置形状
            ShapeType shapeType = ShapeType.None;
            // Only solids get a shape, and it is always powder; other phases keep ShapeType.None.
            if (phType == PhysicalType.Solid)
            {
                shapeType = ShapeType.Powder;
            }

            // 在容器的物件中查找现有的可以用来容纳化学物质的物件
            var allArt = container.GetAllArtifacts();
            // The first artifact already holding the same chemical in the same phase receives the
            // moles, so repeated separation accumulates in one place instead of spawning new
            // artifacts.
            for (int i = 0; i < allArt.Count; i++)
            {
                // 判断物件是否包含析出物
                var sameMatter = allArt[i].FindMatter(solutedChe.Record.inChi, phType);
                if (null != sameMatter)
                {
                    // 只要增加物质即可
                    allArt[i].IncreaseMatter(sameMatter.inchi, phType, precMole);
                    return;
                }
            }

            // 物件中完全不包含该析出物，创建物质和包含物质的物件
            var createdMatter = ChemicalMatter.Create(solutedChe.Record.inChi, phType, precMole);
            // A new artifact is built only when no existing one holds this matter. Its type
            // follows the phase, and it takes the chemical's names and the solution's temperature.
            if (createdMatter != null)
            {
                // 创建固体颗粒物
                var solidArt = new BaseArtifact(string.Empty, ArtifactTypeHelper.ToArtType(phType))
                {
                    CnName = solutedChe.Record.cnName,
                    EnName = solutedChe.Record.enName,
                    ShType = shapeType,
                    Temperature = temperature
                };
                solidArt.InitMatters(createdMatter);

                // The new artifact is handed to the container, which then includes it in later
                // GetAllArtifacts calls.
                container.NewArtifactFromReactor(solidArt);
            }
            else
            {
                // If creation fails, nothing is added and the failure is only logged.
                Logger.LogError("析出溶质时错误：未能成功创建物质成分{0}-{1}", solutedChe.Record.inChi, phType);
            }
        }

        // 计算溶解的速度
        private double CalcDissolveSpeed(string solventInchi, BaseArtifact solventArtifact, BaseArtifact soluteArtifact, ChemicalMatter soluteMatter, ChemChemicalData soluteProduct)
        {
            // 判断是否可以溶解
            var dissolveSpeed = ChemDataInstance.Instance.DissolveInstance.GetDissolveSpeed(soluteMatter.chemical.Record.inChi, solventInchi);
            // A zero or negative base speed from the data means this solute does not dissolve in
            // this solvent, so all multipliers are skipped.
            if (dissolveSpeed <= 0)
            {
                return 0;
            }

            // 是否震荡
            double rate = 1d;
            // Shaking doubles the rate for solids and liquids and multiplies it by 1.1 for gases.
            if (container.Environment.IsShock)
            {
                if (soluteMatter.phyType == PhysicalType.Solid || soluteMatter.phyType == PhysicalType.Liquid)
                {
                    rate *= 2d;
                }
                else if (soluteMatter.phyType == PhysicalType.Gas)
                {
                    rate *= 1.1;
                }
            }
            // 是否搅拌
            if (container.Environment.IsStir)
            {
                // Stirring triples the rate for solids except smog-shaped ones and doubles it for
                // liquids; gases get nothing.
                if (soluteMatter.phyType == PhysicalType.Solid)
                {
                    // 除去不参与搅拌的物质
                    if (soluteArtifact.ShType != ShapeType.Smog)
                    {
                        rate *= 3;
                    }
                }
                else if (soluteMatter.phyType == PhysicalType.Liquid)
                {
                    rate *= 2;
                }
            }
            // 固体影响因素
            if (soluteMatter.phyType == PhysicalType.Solid)
            {
                // The solid's shape adds a final multiplier, and only solids are affected. For
                // example, a powder that is shaken and stirred gets 2 × 3 × 2 = 12 times the base
                // speed.
                switch (soluteArtifact.ShType)
                {
                    case ShapeType.Block:
                        rate *= 1;
                        break;
                    case ShapeType.Powder:
                        rate *= 2;
                        break;
                    case ShapeType.Flocculent:
                        rate *= 1.6;
                        break;
                    case ShapeType.Flake:
                        rate *= 1.4;
                        break;
                    case ShapeType.Filiform:
                        rate *= 1.6;
                        break;
                    case ShapeType.Strip:
                        rate *= 1.2;
                        break;
                    case ShapeType.Graininess:
                        rate *= 1.6;
                        break;
                    case ShapeType.Smog:
                        rate *= 0.25;
                        break;
                    default:
                        rate *= 1;
                        break;
                }
            }

            dissolveSpeed *= rate;

            // 溶解度影响
            var minDissolveRate = 1d;
            // This reading passes no gas-rule estimate, unlike the callers in Update.
            var preDissolveSolubility = solventArtifact.GetSolubility(soluteProduct.Record.inChi, solventInchi, 0d);
            var satSolubility = CalcSatSolubility(soluteProduct, solventArtifact, solventInchi);
            // A saturation of zero or below stops dissolving entirely.
            if (satSolubility <= 0)
            {
                dissolveSpeed = 0;
            }
            else
            {
                // The speed shrinks as the solution nears saturation but never below a tenth. For
                // example, with saturation 36, a reading of 27 gives 0.25, while 35 gives 0.028,
                // which is raised to 0.1. Readings above saturation also end at 0.1.
                minDissolveRate *= Math.Max(0.1, (satSolubility - preDissolveSolubility) / satSolubility);
                dissolveSpeed *= minDissolveRate;
            }

            return dissolveSpeed;
        }

        // 计算饱和溶解度
        private double CalcSatSolubility(ChemChemicalData soluteChemical, BaseArtifact solventArtifact, string solventInchi)
        {
            // A missing chemical yields zero saturation, which makes CalcDissolveSpeed return zero
            // and blocks dissolving.
            if (soluteChemical == null)
            {
                return 0d;
            }

            // Saturation depends on the temperature of the artifact holding the solvent, not the
            // environment temperature.
            var temperature = solventArtifact.Temperature;

            // 获取溶解度
            return Math.Round(ChemDataInstance.Instance.DissolveInstance.GetSolubility(soluteChemical.Record.inChi, solventInchi, temperature), 12);
        }

        // 计算饱和溶解度
        private double CalcSatSolubility(ChemicalMatter soluteMatter, BaseArtifact solventArtifact, string solventInchi)
        {
            // Delegates with the matter's chemical data; the rounding to 12 decimals makes values
            // that differ only past that point compare equal in Update.
            return CalcSatSolubility(soluteMatter.GetChemical(), solventArtifact, solventInchi);
        }

        // 处理溶解（或溶液内分子变化）现象
        private void HandleDissolvePhenomenon(string soluteInchi, string solventInchi)
        {
            // Only solute/solvent pairs with phenomenon data produce anything.
            var dpExpression = ChemDataInstance.Instance.DissolveInstance.GetDissolvePhen(soluteInchi, solventInchi);
            if (dpExpression == null)
            {
                return;
            }
            HandlePhenomenons(dpExpression);
        }

        // 处理析出现象
        private void HandlePrecipitinePhenomenon(string soluteInchi, string solventInchi)
        {
            var dpExpression = ChemDataInstance.Instance.DissolveInstance.GetPrecipitinePhen(soluteInchi, solventInchi);
            if (dpExpression == null)
            {
                return;
            }
            HandlePhenomenons(dpExpression);
        }

        // 处理现象
        private void HandlePhenomenons(DissolvePhenExpression dpExpression)
        {
            // Each expression is judged on its own, so one dissolve can raise several phenomena.
            foreach (var phenExpr in dpExpression.exprssions)
            {
                if (phenExpr.conditions?.Length > 0)
                {
                    for (int i = 0; i < phenExpr.conditions.Length; i++)
                    {
                        var cond = phenExpr.conditions[i];
                        // 溶解现象需要附带条件才会产生
                        if (ConditionAnalyzer.MatchConditions(cond, container.GetAllArtifacts(), container))
                        {
                            // Conditions are alternatives: the first matching one raises the
                            // phenomenon and the rest are not checked.
                            container.NotifyAdditionalPhen(phenExpr, null);
                            // Recording the id keeps the phenomenon alive through
                            // OnPhenomenonKick. An id can be added more than once per frame, which
                            // does not change the comparison.
                            phenIdList.Add(phenExpr.id);
                            break;
                        }
                    }
                }
                else
                {
                    // Expressions without conditions are raised every time the dissolve or
                    // precipitation happens.
                    container.NotifyAdditionalPhen(phenExpr, null);
                    phenIdList.Add(phenExpr.id);
                }
            }
        }

        // 获取附带该溶质的溶解规则
        private ChemDissolveFormulaData GetDissolveFormula(string soluteInchi, DissolveRuleType ruleType)
        {
            // The formula data is keyed by solute identifier alone, so each solute has at most one
            // rule of one type.
            var formulaData = ChemDataInstance.Instance.DissolveFormulaInstance.Get(soluteInchi);
            // A rule of a different type returns null, so callers can test for one rule type at a
            // time.
            if (null != formulaData && formulaData.RuleType == ruleType)
            {
                return formulaData;
            }
            return null;
        }

        // 检查上一帧产生过的现象
        private void OnPhenomenonKick()
        {
            // 对比检查
            // lastPhenIdList 中不在 phenIdList 则产生了还原现象
            foreach (var lastPhenId in lastPhenIdList)
            {
                // A phenomenon raised last update but not in this one has stopped, so its end is
                // sent to the container. One still raised in both updates is left running.
                var ret = phenIdList.FindIndex((string pId) =>
                {
                    return pId == lastPhenId;
                });
                if (-1 == ret)
                {
                    container.FinishAdditionalPhen(lastPhenId);
                }
            }

            // 将结果保存并清空缓存
            lastPhenIdList.Clear();
            // The current ids become the baseline for the next update, and the list is emptied.
            // This comparison is correct only if it runs once per Update, after all dissolving and
            // separating.
            lastPhenIdList.AddRange(phenIdList);
            phenIdList.Clear();
        }
    }
}
