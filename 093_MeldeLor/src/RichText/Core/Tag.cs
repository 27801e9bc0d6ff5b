/*
 * A generic ITag holding one value of type T.
 */
using UnityEngine;

namespace RichText.Core
{
    public class Tag<T> : ITag
    {
        private T _value;

        public T Value
        {
            get => _value;
            set => _value = value;
        }
    }
}
