// The engine's files import these namespaces (using directives) but use no type from them; they are
// declared here, empty, so that those using directives stay valid.
namespace RalvoRo.ChemistryEngine.Phenomenon { }
namespace RalvoRo.ChemistryEngine.Messages { }
namespace RalvoRo.ChemistryEngine.Solution { }
namespace RalvoRo.ChemistryEngine.Engine { }
