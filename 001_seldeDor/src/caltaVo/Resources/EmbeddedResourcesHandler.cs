using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace caltaVo.Resources
{
	public class EmbeddedResourcesHandler
	{
		readonly List<string> Resources;
		readonly string ImageBaseString;
        readonly string assemblyName;

        public EmbeddedResourcesHandler(Assembly assembly, string imageBaseString)
		{	
			// If the assembly is null or the prefix is empty, all three fields stay null.
			if (assembly != null && !string.IsNullOrEmpty(imageBaseString) ) {
                assemblyName = assembly.GetName().ToString();
				Resources = assembly.GetManifestResourceNames ().ToList ();		
				ImageBaseString = imageBaseString;
			}
		}


		public bool IsEmbeddedImage(string value)
		{
			if (string.IsNullOrEmpty (Path.GetExtension (value))) {
				value += ".png";
			}
			value = ImageBaseString + value;

			if (Resources.Contains (value)) {
				return true;
			}

			return false;
		}


		public string GetEmbeddedImage(string value)
		{
			if (string.IsNullOrEmpty (Path.GetExtension (value))) {
				value += ".png";
			}	

			return "resource://"+ImageBaseString + value + "?assembly="+assemblyName;
		}


		public void PrintResources()
		{
			foreach (var resource in Resources) {
				System.Diagnostics.Debug.WriteLine( resource);
			}

		}


		


	}
}
