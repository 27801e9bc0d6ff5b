/*
 * Adds no members and inherits the named property registry of BindableBase.
 */
using UnityEngine;

namespace WorldSearch.UI
{
    public class ModelBase : BindableBase
    {
    }
}
