using System.Reflection;
using System.Resources;

[assembly: AssemblyTitle("CyneTo.WPApp")]
[assembly: AssemblyVersion("1.0.0.0")]
// The strings of Resources/AppResources.resx are the en-US ones.
[assembly: NeutralResourcesLanguage("en-US", UltimateResourceFallbackLocation.MainAssembly)]
