using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("MPE")]
[assembly: AssemblyDescription("Mobile Personal Expenses")]

[assembly: AssemblyCompany("SolvaNo")]
[assembly: AssemblyProduct("")]
[assembly: AssemblyCopyright("Copyright © SolvaNo 2005")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("1.4.0.0")]
