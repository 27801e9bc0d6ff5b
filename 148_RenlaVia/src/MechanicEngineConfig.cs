using System;

namespace RenlaVia
{
    /// <summary>
    /// Static engine constants: gravitational acceleration, zero air drag, the config folder path
    /// and the maximum mass.
    /// </summary>
    public class MechanicEngineConfig
    {
        public static readonly float g = 9.81f;
        public static readonly float airDrag = 0;

        public static readonly String COFIGFILEPATH = "/Config/";

        // 这个是个命令定义的最大质量
        public static readonly float MAXMASS = 999999f;
    }
}
