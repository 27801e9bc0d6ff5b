using System.Runtime.CompilerServices;

// UniCore (window lookup, the command wrapper) is internal: the example's host and the tests call it as the part does.
[assembly: InternalsVisibleTo("Examples")]
[assembly: InternalsVisibleTo("Tests")]
