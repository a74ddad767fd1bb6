using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Cacadu")]
[assembly: AssemblyDescription("Dekoder dowodów rejestracyjnych")]
[assembly: AssemblyCompany("ALBEVO")]
[assembly: AssemblyProduct("Cacadu")]
[assembly: AssemblyCopyright("Copyright © ALBEVO")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
