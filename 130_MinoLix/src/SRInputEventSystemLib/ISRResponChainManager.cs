/*
 * Response-chain registry keyed by GameObject. SetResponChainObject yields an int chain id and
 * GetResponChainByGameObejct looks one up. Ignore objects can be added and removed with bool
 * results, and chains are activated by object or by id.
 */
namespace SRInputEventSystemLib
{
    using UnityEngine;

    public interface ISRResponChainManager
    {
        void ActiveResponChain(UnityEngine.GameObject go);
        /// <summary>
        /// Only the id overload reports a bool result; the GameObject overload returns void.
        /// </summary>
        bool ActiveResponChain(int responChainId);
        bool AddIgnoreObjectIntoChain(UnityEngine.GameObject go);
        int GetResponChainByGameObejct(UnityEngine.GameObject go);
        bool RemoveIgnoreObjectFromChain(UnityEngine.GameObject go);
        bool RemoveResponChainObject(UnityEngine.GameObject go);
        int SetResponChainObject(UnityEngine.GameObject go);
    }
}
