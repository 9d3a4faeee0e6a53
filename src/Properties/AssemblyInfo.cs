using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("FetalDevelopment")]
[assembly: AssemblyProduct("Fetal Development")]
[assembly: ComVisible(false)]
[assembly: Guid("8e3f1a52-6c4d-4b7e-a1d9-0f2c5e7b9a41")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: NeutralResourcesLanguage("en-US")]
