using System.Reflection;

[assembly: AssemblyTitle("CacaduTextDecoder")]
[assembly: AssemblyDescription("Dekodowanie dowodu rejestracyjnego z pliku tekstowego")]
[assembly: AssemblyCompany("ALBEVO")]
[assembly: AssemblyProduct("Cacadu")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
