/*
 * Dispatches by reflection over this assembly: with no arguments or an unknown example number it
 * prints usage to stderr and exits with 2; otherwise Run's int result is the exit code, and any
 * other result, void included, gives 0.
 */
using System;
using System.Linq;

namespace Examples
{
    // mono out/Examples.exe NNN args: runs the static Run(string[] args) of class Examples.ExampleNNN.
    public static class Program
    {
        public static int Main(string[] args)
        {
            var type = args.Length > 0 ? typeof(Program).Assembly.GetType("Examples.Example" + args[0]) : null;
            if (type == null)
            {
                Console.Error.WriteLine("usage: mono out/Examples.exe NNN [args...]");
                return 2;
            }
            var result = type.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return result is int ? (int)result : 0;
        }
    }
}
