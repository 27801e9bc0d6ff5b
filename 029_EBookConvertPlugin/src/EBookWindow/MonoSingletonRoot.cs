/*
 * Empty singleton whose object parents the other singletons and persists across scene loads when
 * it has no parent.
 */
using UnityEngine;

namespace EBookWindow
{
    public class MonoSingletonRoot : MonoBehaviourSingleton<MonoSingletonRoot>
    {
    }
}
