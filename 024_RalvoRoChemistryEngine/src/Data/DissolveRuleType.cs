/*
 * Kinds of dissolve rule; HydrateDissolve, with value 0, is the default.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    enum DissolveRuleType
    {
        HydrateDissolve = 0,
        HydrateSeparate = 1,
        GasReactDissolve = 2,
    }
}
