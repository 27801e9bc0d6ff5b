using Autofac;
using RallaTor.Scripts.Data;

namespace RallaTor.Scripts.Location
{
    /// <summary>The place the app serves now (null until the app sets it).</summary>
    [Register(Singleton = true)]
    public class LocationManager
    {
        public Data.Location CurrLocation { get; set; }
    }
}
