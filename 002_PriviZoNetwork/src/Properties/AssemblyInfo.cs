using System.Runtime.CompilerServices;

// Examples/Example002 and the tests do the caller's part for the bearer-token sign-in, whose entry (BearerLogin) is
// internal to this part.
[assembly: InternalsVisibleTo("Examples")]
[assembly: InternalsVisibleTo("Tests")]
