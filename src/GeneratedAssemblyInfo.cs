using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion( "1.0.0.0" )]
[assembly: AssemblyTitle( "SafeQ Client" )]
[assembly: AssemblyProduct( "SafeQ Client" )]
[assembly: CLSCompliant( false )]
