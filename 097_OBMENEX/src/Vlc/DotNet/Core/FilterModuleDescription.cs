/*
 * Turns one native module description structure into a managed object holding four ANSI-decoded
 * strings.
 */
using System;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core
{
    public sealed class FilterModuleDescription
    {
        public string Name { get; private set; }
        public string ShortName { get; private set; }
        public string LongName { get; private set; }
        public string Help { get; private set; }

        /// <summary>
        /// The constructor is private, so instances come only from GetFilterModuleDescription.
        /// </summary>
        private FilterModuleDescription()
        {
        }

        internal static FilterModuleDescription GetFilterModuleDescription(ModuleDescriptionStructure module)
        {
            // A zero Name pointer yields null instead of an object, so callers must skip null
            // entries. The other three pointers are converted without this check.
            if (module.Name == IntPtr.Zero)
            {
                return null;
            }
            return new FilterModuleDescription()
                       {
                           Name = module.Name.ToStringAnsi(),
                           ShortName = module.ShortName.ToStringAnsi(),
                           LongName = module.LongName.ToStringAnsi(),
                           Help = module.Help.ToStringAnsi()
                       };
        }
    }
}
