using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace LanneZo.Report
{
	/// <summary>
	/// Binds the types of a saved report to the LanneZo that is loaded now, whatever version of it
	/// wrote the file; other types bind as the file names them.
	/// </summary>
	internal sealed class DeserializationBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Assembly assembly = typeof(CReport).Assembly;
			if (new AssemblyName(assemblyName).Name == assembly.GetName().Name)
				return assembly.GetType(typeName, true);
			return Type.GetType(typeName + ", " + assemblyName);
		}
	}
}
