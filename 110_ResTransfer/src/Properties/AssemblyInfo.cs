using System.Runtime.CompilerServices;

// Examples/Example110 does the host's part for the resource service's queries, whose entry (QUANONEXRequestInterface)
// is internal to this part.
[assembly: InternalsVisibleTo("Examples")]
