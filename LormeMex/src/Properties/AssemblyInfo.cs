using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LormeMex.Tests")]
