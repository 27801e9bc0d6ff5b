/*
 * Row type for the restitution table: two material type numbers with their names, and the bounce
 * factor for that pair.
 */
namespace RenlaVia
{
    internal class BounceMaterial : ConfigData
    {
        /// <summary>
        /// Each column is set by reflection on the public property named in the CSV header, so
        /// these property names must match the column names.
        /// </summary>
        public int Material1Type { get { return material1Type; } set { material1Type = value; } }
        public string Material1Name { get { return material1Name; } set { material1Name = value; } }
        public int Material2Type { get { return material2Type; } set { material2Type = value; } }
        public string Material2Name { get { return material2Name; } set { material2Name = value; } }
        //弹性影响0-1
        public float Bounce { get { return bounce; } set { bounce = value; } }

        private int material1Type;
        private string material1Name;
        private int material2Type;
        private string material2Name;
        private float bounce;//弹性影响0-1
    }
}
