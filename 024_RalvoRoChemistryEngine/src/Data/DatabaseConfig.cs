/*
 * DBRoot starts as the process's current working directory when the class is first used, and can
 * be reassigned.
 */
using System;

namespace RalvoRo.ChemistryEngine.Data
{
    public static class DatabaseConfig
    {
        public static string DBRoot = Environment.CurrentDirectory;
    }
}
