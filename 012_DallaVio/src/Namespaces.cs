// 012's files import these namespaces (using directives) but use no type from them (nor does any other file in the
// tree: RalvoRo.ChemistryContainer.Model is empty in 023, the others are names of the lab's other versions); they
// are declared here, empty, so that those using directives stay valid.
namespace VLabChemistryContainer { }
namespace ChemistryReactionEngine { }
namespace ChemistryReactionEngine.Artifacts { }
namespace RalvoRo.ChemistryContainer.Model { }
