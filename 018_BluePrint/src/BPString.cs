/*
 * String nodes for concatenation and length.
 */
using BluePrint;
using UnityEngine;

public class BPString : IBluePrintCom
{
    public string bpMngGuid { get; set; }

    [BluePrintAttribute("Strcat", "strcat",CodeComments = "拼接字符串")]
    public string Strcat(string str1, string str2)
    {
        // C# concatenation treats a null operand as empty, so Strcat(null, "ab") gives "ab".
        return str1 + str2;
    }
    [BluePrintAttribute("Strlen", "strlen",CodeComments = "返回字符串的长度")]
    public int Strlen(string str)
    {
        // Length counts UTF-16 code units, and a null input throws.
        return str.Length;
    }
}
