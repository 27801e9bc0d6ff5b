using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The word-search grid of the game scene (scene 3): the level's words (Level_Info.findList) are laid in a square grid
/// of letters, each on a straight line across, down or diagonally down (forwards), and the cells left empty take the
/// level's filler letters (Level_Info.GR, in turn; random capitals when there are none). A word is found by naming it
/// (typed in Answer): it goes into the chosen theme's word dictionary (GetMsg.AllDics[Level_Info.oDname]), and the
/// dictionaries are saved for the player (Post.SaveMsg: "Name:word,word;Name:word;" under the game and user ids).
/// cur is the index of the last level reached: finishing the level at ConstInfo.index moves it on.
/// </summary>
public class GM : MonoBehaviour
{
    /// <summary>The last level reached (index into the theme's word rows).</summary>
    public static int cur;

    public Text GridText;
    public Text WordsText;
    public InputField Answer;
    public Button Back;
    public int Size = 10;

    /// <summary>The grid, row by row; '\0' never stays after Build.</summary>
    public char[,] Grid { get; private set; }
    public List<string> Words { get; private set; }
    public readonly List<string> Found = new List<string>();
    /// <summary>Where each word lies: its first cell (row, column) and its step.</summary>
    public readonly Dictionary<string, int[]> Placed = new Dictionary<string, int[]>();

    private static readonly int[][] Directions = { new[] { 0, 1 }, new[] { 1, 0 }, new[] { 1, 1 } };

    public GM()
    {
        Words = new List<string>();
    }

    /// <summary>The words of a chosen dictionary become the words to lay (Dictionary screen).</summary>
    public void ChangeWords(List<string> words)
    {
        Words = new List<string>(words);
    }

    private void Start()
    {
        if (Level_Info.findList.Count > 0) ChangeWords(Level_Info.findList);
        Build(Level_Info.GR, new System.Random());
        Show();
        if (Answer != null) Answer.onEndEdit.AddListener(text => { Find(text); Answer.text = ""; });
        if (Back != null) Back.onClick.AddListener(() => UnityEngine.SceneManagement.SceneManager.LoadScene(2));
    }

    /// <summary>Lays the words (upper-cased) and fills the rest; a word too long for the grid widens it.</summary>
    public void Build(string filler, System.Random random)
    {
        int size = Size;
        foreach (var w in Words) size = Math.Max(size, w.Length);
        for (int attempt = 0; ; attempt++)
        {
            if (TryLay(size, random)) break;
            if (attempt % 20 == 19) size++;
        }
        var letters = new List<char>();
        foreach (char c in filler ?? "") if (!char.IsWhiteSpace(c) && c != ',') letters.Add(char.ToUpperInvariant(c));
        int next = 0;
        for (int r = 0; r < size; r++)
            for (int c = 0; c < size; c++)
                if (Grid[r, c] == '\0')
                    Grid[r, c] = letters.Count > 0 ? letters[next++ % letters.Count] : (char)('A' + random.Next(26));
    }

    private bool TryLay(int size, System.Random random)
    {
        Grid = new char[size, size];
        Placed.Clear();
        var order = new List<string>(Words);
        order.Sort((a, b) => b.Length.CompareTo(a.Length));
        foreach (var raw in order)
        {
            string word = raw.Trim().ToUpperInvariant();
            if (word.Length == 0 || Placed.ContainsKey(raw)) continue;
            bool laid = false;
            for (int tries = 0; tries < 200 && !laid; tries++)
            {
                var d = Directions[random.Next(Directions.Length)];
                int rowMax = size - (d[0] == 1 ? word.Length : 1), colMax = size - (d[1] == 1 ? word.Length : 1);
                int r0 = random.Next(rowMax + 1), c0 = random.Next(colMax + 1);
                if (!Fits(word, r0, c0, d)) continue;
                for (int i = 0; i < word.Length; i++) Grid[r0 + d[0] * i, c0 + d[1] * i] = word[i];
                Placed[raw] = new[] { r0, c0, d[0], d[1] };
                laid = true;
            }
            if (!laid) return false;
        }
        return true;
    }

    private bool Fits(string word, int r0, int c0, int[] d)
    {
        for (int i = 0; i < word.Length; i++)
        {
            char at = Grid[r0 + d[0] * i, c0 + d[1] * i];
            if (at != '\0' && at != word[i]) return false;
        }
        return true;
    }

    /// <summary>Marks a word found if it is one of the level's; when all are found the next level opens.</summary>
    public bool Find(string word)
    {
        foreach (var w in Words)
        {
            if (!string.Equals(w.Trim(), (word ?? "").Trim(), StringComparison.OrdinalIgnoreCase) || Found.Contains(w)) continue;
            Found.Add(w);
            if (Found.Count == Words.Count && ConstInfo.index >= cur) cur = ConstInfo.index + 1;
            Show();
            Keep(w);
            return true;
        }
        return false;
    }

    /// <summary>The found word joins the theme's dictionary, and all dictionaries are saved.</summary>
    private void Keep(string word)
    {
        List<string> dictionary;
        if (Level_Info.oDname == null || !GetMsg.AllDics.TryGetValue(Level_Info.oDname, out dictionary)) return;
        if (!dictionary.Contains(word)) dictionary.Add(word);
        var args = quadalia.Main.EbGameSdk.Instance.GetEbArgs();
        Post.SaveMsg(args.GameId, args.EbUserId, StoreValue(GetMsg.AllDics), (ok, text, status) =>
            Debug.Log("word dictionaries saved: " + status + " " + text));
    }

    /// <summary>"Name:word,word;Name:word;": the form GetMsg reads back.</summary>
    public static string StoreValue(Dictionary<string, List<string>> dictionaries)
    {
        var sb = new StringBuilder();
        foreach (var pair in dictionaries) sb.Append(pair.Key).Append(':').Append(string.Join(",", pair.Value.ToArray())).Append(';');
        return sb.ToString();
    }

    private void Show()
    {
        if (Grid == null) return;
        var sb = new StringBuilder();
        for (int r = 0; r < Grid.GetLength(0); r++)
        {
            if (r > 0) sb.Append('\n');
            for (int c = 0; c < Grid.GetLength(1); c++) sb.Append(Grid[r, c]);
        }
        if (GridText != null) GridText.text = sb.ToString();
        if (WordsText != null)
        {
            var words = new List<string>();
            foreach (var w in Words) words.Add(Found.Contains(w) ? "[" + w + "]" : w);
            WordsText.text = string.Join(" ", words.ToArray());
        }
        Debug.Log("GM level " + ConstInfo.index + ": " + string.Join(",", Words.ToArray()) + "\n" + sb);
    }
}
