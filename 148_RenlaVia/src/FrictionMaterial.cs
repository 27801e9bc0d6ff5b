/*
 * Row type for the friction table: two material ids with their type names, plus the static and
 * kinetic friction coefficients for that pair. FrictionMaterialConfig keys each row by the two
 * ids.
 */
namespace RenlaVia
{
    public class FrictionMaterial : ConfigData
    {
        public int Material1ID { get { return material1ID; } set { material1ID = value; } }
        public string Material1Type { get { return material1Type; } set { material1Type = value; } }
        /// <summary>
        /// Backed by the field material12ID, which holds the second material's id.
        /// </summary>
        public int Material2ID { get { return material12ID; } set { material12ID = value; } }
        public string Material2Type { get { return material2Type; } set { material2Type = value; } }
        /// <summary>
        /// 静摩擦系数u1，物体挑起来的第一个时刻  最重要
        /// </summary>
        public float JingMoCaXiShu { get { return jingMoCaXiShu; } set { jingMoCaXiShu = value; } }

        /// <summary>
        /// 动摩擦系数u2，肯定比静摩擦小， 在这个时刻具体物体摩擦系数
        /// </summary>
        public float DongMoCaXiShu { get { return dongMoCaXiShu; } set { dongMoCaXiShu = value; } }

        private int material1ID;//材料1ID
        private string material1Type;
        private int material12ID;//材料2ID
        private string material2Type;
        private float jingMoCaXiShu;//静摩擦系数
        private float dongMoCaXiShu;//动摩擦系数
    }
}
