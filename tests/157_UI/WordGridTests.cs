/*
 * Checks the word-search grid built by the GM component. A 6-wide grid is built from five words
 * with a seeded random, so the layout is the same on every run. Every placed word is then traced
 * through the grid using its start and step, and every cell no word covers must hold a filler
 * letter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.WordSearch
{
    /// <summary>157's word-search grid (GM): every level word lies on a straight line in it, the rest is filler.</summary>
    public class WordGridTests
    {
        [Fact]
        public void EveryWordLiesInTheGridAndTheRestIsFiller()
        {
            var go = new GameObject("GM");
            try
            {
                var gm = go.AddComponent<GM>();
                gm.Size = 6;
                gm.ChangeWords(new List<string> { "apple", "pear", "banana", "kiwi", "fig" });
                // The seed 7 makes the placement deterministic; "x,y z" is expected to supply only
                // X, Y and Z as filler, without its separators.
                gm.Build("x,y z", new System.Random(7));
                int size = gm.Grid.GetLength(0);
                // The grid may grow beyond Size when the words need it, but never shrinks below
                // it.
                Assert.True(size >= 6);
                var used = new bool[size, size];
                foreach (var word in gm.Placed.Keys)
                {
                    var p = gm.Placed[word];
                    // Placed holds start row, start column, row step and column step; both steps
                    // are non-negative and not both zero, so words run right, down or diagonally
                    // down-right.
                    Assert.True(p[2] >= 0 && p[3] >= 0 && p[2] + p[3] > 0);
                    for (int i = 0; i < word.Length; i++)
                    {
                        // Letters are stored upper-case.
                        Assert.Equal(char.ToUpperInvariant(word[i]), gm.Grid[p[0] + p[2] * i, p[1] + p[3] * i]);
                        used[p[0] + p[2] * i, p[1] + p[3] * i] = true;
                    }
                }
                // All five words must be placed, none dropped for lack of room.
                Assert.Equal(5, gm.Placed.Count);
                for (int r = 0; r < size; r++)
                    for (int c = 0; c < size; c++)
                        if (!used[r, c]) Assert.Contains(gm.Grid[r, c], "XYZ");
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
        }
    }
}
