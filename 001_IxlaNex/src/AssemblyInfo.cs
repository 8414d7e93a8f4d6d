#region Using directives

using System;
using System.Reflection;
using System.Runtime.InteropServices;

#endregion

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

// Review the values of the assembly attributes

[assembly:AssemblyTitle("Ixlanex")] 
[assembly:AssemblyDescription("")] 
[assembly:AssemblyCompany("Example University")] 
[assembly:AssemblyProduct("Ixlanex")] 
[assembly:AssemblyCopyright("Copyright © Example University")] 
[assembly:AssemblyTrademark("")] 

//The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly:Guid("9225BD63-4A46-40D1-81EE-774D52C88B0D")] 

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
// You can specify all the values or you can default the Revision and Build Numbers 
// by using the '*' as shown below:

[assembly:AssemblyVersion("1.0.*")] 

// The tests reach the program's internal classes.
[assembly:System.Runtime.CompilerServices.InternalsVisibleTo("IxlaNex.Tests")]
