/*
 * One chemical as used in a formula: its chemical data with physical state, shape, integer
 * coefficient, position and adhered matter.
 */
using System;
using LitJson;
using Environment = System.Environment;

namespace RalvoRo.ChemistryEngine.Data
{
    class FormulaChemical
    {
        internal ChemChemicalData chemical;
        public PhysicalType phType;
        public ShapeType shType;
        public int coefficient;
        public MatterPosition position;
        public AdhereMatter adhere;                 //附着物质，化合物，被吸附物质
    }
}
