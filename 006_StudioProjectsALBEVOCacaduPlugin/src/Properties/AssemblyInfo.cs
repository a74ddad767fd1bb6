using System.Reflection;

[assembly: AssemblyTitle("CacaduScannerDecoder")]
[assembly: AssemblyDescription("Dekodowanie dowodu rejestracyjnego ze skanera")]
[assembly: AssemblyCompany("ALBEVO")]
[assembly: AssemblyProduct("Cacadu")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
