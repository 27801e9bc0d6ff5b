/*
 * Pools TextPopulator instances: Get pops an idle one or builds a new one from the shared font
 * manager and tag parser, and Release pushes it back. Optional callbacks run on every get and
 * release. CountAll counts every instance ever created, CountInactive those waiting in the stack,
 * and their difference those handed out.
 */
using RichText.Core.Fnt;
using RichText.Core.Generator;
using RichText.Core.Tags;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RichText.Core
{
    //减少对象创建与销毁
    internal class TextPopulatorPool
    {
        /// <summary>
        /// 32 is only the initial capacity; the stack grows past it.
        /// </summary>
        private readonly Stack<TextPopulator> _stack = new Stack<TextPopulator>(32);
        private readonly IFontManager _fontManager;
        private readonly ITagParser _tagParser;
        private readonly UnityAction<TextPopulator> _actionOnGet;
        private readonly UnityAction<TextPopulator> _actionOnRelease;

        public int CountAll { get; private set; }
        public int CountActive => CountAll - CountInactive;
        public int CountInactive => _stack.Count;

        public TextPopulatorPool(IFontManager fontManager, ITagParser tagParser, UnityAction<TextPopulator> actionOnGet, UnityAction<TextPopulator> actionOnRelease)
        {
            _fontManager = fontManager;
            _tagParser = tagParser;
            _actionOnGet = actionOnGet;
            _actionOnRelease = actionOnRelease;
        }

        public TextPopulator Get()
        {
            TextPopulator element;
            if (_stack.Count == 0)
            {
                element = new TextPopulator(_fontManager, _tagParser);
                // CountAll grows only when a new instance is built, never on reuse or release.
                CountAll++;
            }
            else
            {
                element = _stack.Pop();
            }

            _actionOnGet?.Invoke(element);

            return element;
        }

        public void Release(TextPopulator element)
        {
            // Only the top of the stack is checked, so a repeat release is detected only when
            // nothing else was released in between; after the log the element is still pushed.
            if (_stack.Count > 0 && _stack.Peek() == element)
                Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");

            // The release callback runs before the element is back in the stack, so it sees the
            // element outside the pool.
            _actionOnRelease?.Invoke(element);

            _stack.Push(element);
        }
    }
}
