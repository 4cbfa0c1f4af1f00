/*
 * Looks up a file extension's ExtensionType in a map read once, at construction, from "data.dat"
 * in the current directory, and answers Other for any extension not in it. The file is read with
 * BinaryFormatter through a binder that admits only the map's own types; any failure leaves the
 * map empty.
 */
namespace ShredderUIWpf.Common.Services
{
	using ShredderUIWpf.Common.Model;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Text.RegularExpressions;
	
	public class ExtensionAnalizerService : IExtensionAnalizerService
	{
		private readonly Dictionary<string, ExtensionType> _extensionMap;
		
		public ExtensionAnalizerService()
		{
			this._extensionMap = new Dictionary<string, ExtensionType>();
			try {
				string fullPath = Path.GetFullPath("data.dat");
				if (File.Exists(fullPath)) {
					using (FileStream fileStream = File.Open(fullPath, FileMode.Open)) {
						BinaryFormatter formatter = new BinaryFormatter();
						formatter.Binder = new ExtensionMapBinder();
						this._extensionMap = (Dictionary<string, ExtensionType>)formatter.Deserialize(fileStream);
					}
				}
			} catch {
			}
		}
		
		public ExtensionType Analyze(string extension)
		{
			ExtensionType result;
			// The lookup uses whatever comparer the stored dictionary carries, so case handling
			// follows the file.
			if (this._extensionMap.TryGetValue(extension, out result)) {
				return result;
			}
			return ExtensionType.Other;
		}
		
		private sealed class ExtensionMapBinder : SerializationBinder
		{
			private static readonly Type[] AllowedTypes = new Type[] {
				typeof(Dictionary<string, ExtensionType>),
				typeof(KeyValuePair<string, ExtensionType>),
				typeof(KeyValuePair<string, ExtensionType>[]),
				typeof(ExtensionType),
				EqualityComparer<string>.Default.GetType(),
				StringComparer.Ordinal.GetType(),
				StringComparer.OrdinalIgnoreCase.GetType()
			};
			
			/// <summary>
			/// The assembly name is ignored. A type matches when its name, stripped of version,
			/// culture and key, equals an allowed type's name; any other type stops the read.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				string name = StripAssemblyDetails(typeName);
				foreach (Type type in AllowedTypes) {
					if (StripAssemblyDetails(type.FullName) == name) {
						return type;
					}
				}
				throw new SerializationException("Unexpected type in extension map: " + typeName);
			}
			
			private static string StripAssemblyDetails(string name)
			{
				return Regex.Replace(name, @",\s*(Version|Culture|PublicKeyToken)=[^,\]]*", "");
			}
		}
	}
}
