/*
 * Row type for the energy-loss table: two material type numbers, their names, and the loss
 * coefficient that EnergyLossConfig returns for the pair in either order.
 */
namespace RenlaVia
{
    internal class LinkMaterial : ConfigData
    {
        public int Material1Type { get { return material1Type; } set { material1Type = value; } }
        public string Material1Name { get { return material1Name; } set { material1Name = value; } }
        public int Material2Type { get { return material2Type; } set { material2Type = value; } }
        public string Material2Name { get { return material2Name; } set { material2Name = value; } }
        /// <summary>
        /// Stays 0 when the CSV has no EnergyLoss column, because the loader sets only the columns
        /// it finds.
        /// </summary>
        public float EnergyLoss { get { return energyLoss; } set { energyLoss = value; } }

        private int material1Type;
        private string material1Name;
        private int material2Type;
        private string material2Name;
        private float energyLoss;//能量损失系数
    }
}
