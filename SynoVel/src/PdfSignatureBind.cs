using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace SynoVel
{
    /// <summary>
    /// Finds the types of a seal record by name, whatever assembly version the record names:
    /// PdfSignature.ToBytes blanks the mscorlib version of generic arguments.
    /// </summary>
    internal class PdfSignatureBind : SerializationBinder
    {
        private static readonly Regex Version = new Regex(@",\s*Version=[^,\]]*");

        public override Type BindToType(string assemblyName, string typeName)
        {
            string name = new System.Reflection.AssemblyName(Version.Replace(assemblyName, "")).Name;
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            typeName = Version.Replace(typeName, "");
            return (assembly != null ? assembly.GetType(typeName) : null) ?? Type.GetType(typeName + ", " + name, true);
        }
    }
}
