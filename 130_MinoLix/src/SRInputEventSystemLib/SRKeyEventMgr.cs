/*
 * Keeps a set of key codes and hands out an array snapshot of it. The array is built on the first
 * request after any change and reused until the set changes again.
 */
using Autofac;
using SRInputDeviceLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace SRInputEventSystemLib
{
    [Register( Singleton = true)]
    public class SRKeyEventMgr : ISRKeyEventMgr
    {
        HashSet<VLKeyCode> _listKeyCodes = new HashSet<VLKeyCode>();
        VLKeyCode[] _arrayCode;
        public  bool AddKey(VLKeyCode keyCode)
        {
            // Always returns true, whether or not the key was new. The cache is dropped only when
            // the set actually changed.
            if (!_listKeyCodes.Contains(keyCode))
            {
                _listKeyCodes.Add(keyCode);
                _arrayCode = null;
            }
            return true;
        }
        public  bool AddKeys(params VLKeyCode[] keyCodes)
        {
            foreach(var keyCode in keyCodes)
            {
                if (!_listKeyCodes.Contains(keyCode))
                {
                    _listKeyCodes.Add(keyCode);
                }
            }
            // Here the cache is dropped even when no key was added, so the next GetKeyCodes call
            // rebuilds it.
            _arrayCode = null;
            return true;
        }
        /// <summary>
        /// The returned array is cached and shared between callers. It is rebuilt after the
        /// set of keys changes.
        /// </summary>
        public VLKeyCode[] GetKeyCodes()
        {
            if(_arrayCode==null)
            {
                // ToArray makes a new array, so arrays handed out earlier stay as they were after
                // later edits. The element order follows the set's enumeration.
                _arrayCode = _listKeyCodes.ToArray<VLKeyCode>();
            }
            return _arrayCode;
        }
        public void RemoveKey(VLKeyCode keyCode)
        {
            if (_listKeyCodes.Contains(keyCode))
            {
                _listKeyCodes.Remove(keyCode);
                _arrayCode = null;
            }
        }
        public void RemoveKeys(params VLKeyCode[] keyCodes)
        {
            foreach(var keyCode in keyCodes)
            {
                if(_listKeyCodes.Contains(keyCode))
                _listKeyCodes.Remove(keyCode);
            }
            _arrayCode = null;
        }
    }


}
