/*
 * Single-method contract: Collect returns a list of strings.
 */
using System.Collections.Generic;

namespace NAssetsDatabase.Common
{
    public interface INAssetCollector
    {
        List<string> Collect();
    }
}
