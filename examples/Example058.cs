/*
 * Parses one rich-text string, from the arguments joined by spaces or from standard input. It
 * prints the text with its tags removed, each run with its start index and length, and the node
 * tree indented two spaces per level.
 */
using System;
using RichTextComponent;

namespace Examples
{
    // mono out/Examples.exe 058 "<color=red>Hi</color> <a href=x>link</a>"   (no argument: reads stdin)
    // Prints the plain text, the runs with their tags, and the node tree.
    public static class Example058
    {
        public static int Run(string[] args)
        {
            string source = args.Length > 0 ? string.Join(" ", args) : Console.In.ReadToEnd();
            Console.WriteLine("plain: " + RichTextComponent.RichText.GetParsedString(source));
            Console.WriteLine("runs:");
            foreach (RichData run in RichTextComponent.RichText.ParseRichText(source))
                Console.WriteLine("  [" + run.startIndex + "+" + run.count + "] " + run);
            Console.WriteLine("tree:");
            Print(RichTextComponent.RichText.ParseRichTextToNodeTree(source), "  ");
            return 0;
        }

        /// <summary>
        /// The root node itself is not printed, only its children. A child with a non-null child
        /// list is a tag that is printed and then descended into, and any other child is a text
        /// leaf printed in quotes.
        /// </summary>
        private static void Print(RichNode node, string indent)
        {
            foreach (RichNode child in node.childNodes)
            {
                if (child.childNodes != null)
                {
                    Console.WriteLine(indent + child.tagData);
                    Print(child, indent + "  ");
                }
                else
                    Console.WriteLine(indent + "\"" + child.leafValue + "\"");
            }
        }
    }
}
