/*
 * Base for markers that turn changes in a per-character property into opening and closing tags,
 * and that rewrite a range of characters held by the attached TagMarker. Subclasses build tag text
 * from the previous, current and default character; the generic helpers decide from those three
 * values whether a tag opens or closes.
 */
using RichText.Core.Generator;
using RichText.Core.Marker;
using System;
using System.Collections.Generic;

namespace RichText.Core.Tags
{
    public abstract class Marker: IMarker
    {
		
        public abstract string GetTag(ref Character preC, ref Character c, ref Character defC);

        public abstract string GetUnTag(ref Character preC, ref Character c, ref Character defC);

        public ITagMarker TagMarker { get; set; }

        #region Common Method

        /// <summary>
        /// True only when the value changes and the new value is not the default; e.g. pre=default,
        /// cur=red gives true, pre=red, cur=red gives false, pre=red, cur=default gives false.
        /// </summary>
        protected bool HasTag<T>(T pre, T cur, T def)
        {
            if (EqualityComparer<T>.Default.Equals(pre, cur))  return false;
            return !EqualityComparer<T>.Default.Equals(cur, def);
        }

        /// <summary>
        /// Mirror of HasTag: true when the value changes and the previous value was not the
        /// default, so a run of non-default values gets closed exactly where it ends.
        /// </summary>
        protected bool HasUnTag<T>(T pre, T cur, T def)
        {
            if (EqualityComparer<T>.Default.Equals(pre, cur)) return false;
            return !EqualityComparer<T>.Default.Equals(pre, def);
        }

        /// <summary>
        /// Both ends are inclusive and must lie in [0, charCount) with start &lt;= end, so an empty
        /// character list always throws.
        /// </summary>
        protected void VerifyIndex(int startCharIdx,int endCharIdx,int charCount)
        {
            if (startCharIdx > endCharIdx || startCharIdx < 0 || startCharIdx >= charCount || endCharIdx < 0 ||
                endCharIdx >= charCount)
            {
                throw new ArgumentOutOfRangeException($"startCharIdx:{startCharIdx}, endCharIdx:{endCharIdx}, charCount:{charCount}");
            }
        }

        protected delegate void OnModifyCharacter(ref Character character);

        /// <summary>
        /// Each element is read, changed through the delegate by ref and stored back by index, so
        /// the change reaches the list even if Character is a value type.
        /// </summary>
        protected void SetData(int startCharIdx, int endCharIdx, OnModifyCharacter onModifyCharacter)
        {
            var characters = TagMarker.Characters;
            VerifyIndex(startCharIdx,endCharIdx, characters.Count);

            for (var i = startCharIdx; i <= endCharIdx; i++)
            {
                var c = characters[i];
                onModifyCharacter?.Invoke(ref c);
                characters[i] = c;
            }

            TagMarker.Characters = characters;
        }
        #endregion
    }
}
