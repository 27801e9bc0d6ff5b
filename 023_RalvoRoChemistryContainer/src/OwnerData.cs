/*
 * Base record whose DataType field tells which concrete kind it holds.
 */
namespace RalvoRo.ChemistryContainer
{
    abstract class OwnerData
    {
        public OwnerDataType DataType;
    }
}
