/*
 * Wraps an INode together with its parent node, its child infos and string guids for itself and
 * its parent.
 */
using System.Collections.Generic;

namespace PririNia.QUANONEXHttpClient.Bean
{
    public interface INodeInfo
    {
        INode GetNode();

        void SetNode(INode node);

        INode GetParentNode();

        void SetParentNode(INode parentNode);

        List<INodeInfo> GetChildren();

        string GetGuid();

        string GetParentGuid();
    }
}
