/*
 * Describes how a drug item is composed. It records the composition type and, for each substance,
 * its chemical and form data, its share, layer and cover value.
 */
using RalvoRo.ChemistryEngine.Core;


namespace RalvoRo.ChemistryEngine.Data
{
    class DrugSubstances
    {
        //药品的构成的类型（混合物|反应物）
        public SubstancesType subsType;

        //药品的药品物质
        public DrugSubstance[] substances;
    }

    class DrugSubstance
    {
        //药品药品物质的化学物质实例
        public ChemChemicalData chemical;

        //药品药品物质的化学物质形态实例
        public ChemChemicalFormData chemicalForm;

        //药品药品物质的占比
        public double percent;

        //药品药品物质的层级关系
        public int layer;

        //药品药品物质的覆盖关系
        public double cover;
    }
}
