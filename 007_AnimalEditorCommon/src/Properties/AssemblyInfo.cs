// The configs' format version is this assembly's (Format.VersionStr, Format.IsCompatible): the files
// written and read are of format 0.11 (IL2CppStaticHelper's samples carry "0.11.0.0").
[assembly: System.Reflection.AssemblyVersion("0.11.0.0")]
