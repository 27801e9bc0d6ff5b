using System.Runtime.CompilerServices;

// The container part (023) derives its ContainerCheckProcessor from the engine's internal EngineProcessor.
[assembly: InternalsVisibleTo("023_RalvoRoChemistryContainer")]
