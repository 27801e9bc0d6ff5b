// The container's files import these namespaces (using directives) but use no type from them; they
// are declared here, empty, so that those using directives stay valid. (RalvoRo.ChemistryEngine.Math
// cannot be declared in 024 itself, whose code calls System.Math as "Math" inside RalvoRo.ChemistryEngine.)
namespace RalvoRo.ChemistryEngine.Engine { }
namespace RalvoRo.ChemistryEngine.Math { }
namespace RalvoRo.ChemistryContainer.ConfigFile { }
namespace RalvoRo.ChemistryContainer.GeometryUtilities { }
