using System.Runtime.CompilerServices;

// The tests call the program's own steps of methods that need WPF to run.
[assembly: InternalsVisibleTo("Tests")]
