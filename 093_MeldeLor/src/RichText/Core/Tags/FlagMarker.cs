using RichText.Core.Generator;

namespace RichText.Core.Tags
{
    /// <summary>
    /// A marker for an on/off style written as &lt;tag&gt;...&lt;/tag&gt;.
    /// </summary>
    public abstract class FlagMarker : Marker
    {
        protected abstract string Tag { get; }
        protected abstract bool Get(ref Character c);
        protected abstract void Set(ref Character c, bool value);

        public override string GetTag(ref Character preC, ref Character c, ref Character defC)
        {
            return HasTag(Get(ref preC), Get(ref c), Get(ref defC)) ? "<" + Tag + ">" : string.Empty;
        }

        public override string GetUnTag(ref Character preC, ref Character c, ref Character defC)
        {
            return HasUnTag(Get(ref preC), Get(ref c), Get(ref defC)) ? "</" + Tag + ">" : string.Empty;
        }

        /// <summary>True when every character of the range (both ends included) has the style.</summary>
        protected bool GetFlag(int startCharIdx, int endCharIdx)
        {
            var characters = TagMarker.Characters;
            VerifyIndex(startCharIdx, endCharIdx, characters.Count);
            for (var i = startCharIdx; i <= endCharIdx; i++)
            {
                var c = characters[i];
                if (!Get(ref c)) return false;
            }
            return true;
        }

        protected void SetFlag(int startCharIdx, int endCharIdx, bool value)
        {
            SetData(startCharIdx, endCharIdx, (ref Character c) => Set(ref c, value));
        }
    }

    /// <summary>
    /// A marker for a style with a value written as &lt;tag attribute=value&gt;...&lt;/tag&gt;; the default value needs no tag.
    /// </summary>
    public abstract class ValueMarker<T> : Marker
    {
        protected abstract string Tag { get; }
        protected abstract T Get(ref Character c);
        protected abstract void Set(ref Character c, T value);
        /// <summary>The attributes of the opening tag for a value, e.g. "value=FF0000".</summary>
        protected abstract string Attributes(T value);

        public override string GetTag(ref Character preC, ref Character c, ref Character defC)
        {
            var value = Get(ref c);
            return HasTag(Get(ref preC), value, Get(ref defC)) ? "<" + Tag + " " + Attributes(value) + ">" : string.Empty;
        }

        public override string GetUnTag(ref Character preC, ref Character c, ref Character defC)
        {
            return HasUnTag(Get(ref preC), Get(ref c), Get(ref defC)) ? "</" + Tag + ">" : string.Empty;
        }

        /// <summary>The value of the range's first character.</summary>
        protected T GetValue(int startCharIdx, int endCharIdx)
        {
            var characters = TagMarker.Characters;
            VerifyIndex(startCharIdx, endCharIdx, characters.Count);
            var c = characters[startCharIdx];
            return Get(ref c);
        }

        protected void SetValue(int startCharIdx, int endCharIdx, T value)
        {
            SetData(startCharIdx, endCharIdx, (ref Character c) => Set(ref c, value));
        }

        /// <summary>Gives the range the default value back, which removes the tag.</summary>
        protected void UnValue(int startCharIdx, int endCharIdx)
        {
            var def = TagMarker.DefaultCharacter;
            SetValue(startCharIdx, endCharIdx, Get(ref def));
        }
    }
}
