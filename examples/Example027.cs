/*
 * Parses a CSS file or standard input and either prints every style rule and font face, or looks
 * up one rule by selector and optionally one of its properties. Exit code 2 means there were no
 * arguments, and 1 means nothing was parsed or the lookup found nothing.
 */
using System;
using CSSParserManager;
using EpubBase.Scripts;

namespace Examples
{
    // mono out/Examples.exe 027 style.css [selector [property]]   (file "-" reads the CSS from stdin)
    // Parses the CSS and prints every style rule and font face, or looks up one rule / property.
    public static class Example027
    {
        public static int Run(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: 027 style.css|- [selector [property]]");
                return 2;
            }
            // A file name of "-" reads all of standard input as the CSS text.
            ICSSParser css = args[0] == "-"
                ? CSSParserMgr.GetInstance().ReadCSS(Console.In.ReadToEnd())
                : CSSParserMgr.GetInstance().ReadCSSByPath(args[0]);
            if (css == null)
            {
                Console.WriteLine("no CSS parsed");
                return 1;
            }
            // With a selector, the item is looked up only when a property is also given. A missing
            // rule, or a missing property when one was asked for, prints "not found" and exits
            // with 1.
            if (args.Length > 1)
            {
                ICSSStyleData rule = css.Style.GetDataByKey(args[1]);
                ICSSStyleItem item = rule == null || args.Length < 3 ? null : rule.GetItemByKey(args[2]);
                if (rule == null || (args.Length > 2 && item == null))
                {
                    Console.WriteLine("not found");
                    return 1;
                }
                if (item != null)
                    Console.WriteLine(item.Key + ": " + item.Value);
                else
                    Print(rule);
                return 0;
            }
            // With no selector, every rule is printed in CSS form, followed by one line for each
            // font face.
            foreach (ICSSStyleData rule in css.Style)
                Print(rule);
            foreach (ICSSFontData font in css.Font)
                Console.WriteLine("@font-face " + font.Family + ": src " + font.Src + ", style " + font.Style + ", weight " + font.Weight);
            return 0;
        }

        private static void Print(ICSSStyleData rule)
        {
            Console.WriteLine(rule.Name + " {");
            foreach (ICSSStyleItem item in rule)
                Console.WriteLine("  " + item.Key + ": " + item.Value + ";");
            Console.WriteLine("}");
        }
    }
}
