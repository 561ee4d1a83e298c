using System;
using System.IO;
using System.Reflection;

namespace ASPNetFlash
{
	/// <summary>
	/// Provides functionality to unpack embedded resources into script include files.
	/// </summary>
	public sealed class EmbeddedResourceManager
	{
		/// <summary>
		/// Resource names are resolved relative to this type's namespace, and always within the
		/// assembly containing this manager.
		/// </summary>
		private Type m_parentType;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parentType">The type (class) that is requesting the DLL resource.</param>
		public EmbeddedResourceManager (Type parentType)
		{
			m_parentType = parentType;
		}
		
		/// <summary>
		/// Unpacks the embedded resource
		/// </summary>
		/// <param name="str_resourceName"></param>
		/// <param name="str_resourceVersion"></param>
		/// <param name="bin_overwrite"></param>
		/// <returns></returns>
		public EmbeddedResource UnpackEmbeddedResource(string str_resourceName, string str_resourceVersion, bool bin_overwrite) {
			// Get extension
			string str_ext = Path.GetExtension(str_resourceName);
			
			// Extensions match case-insensitively, so ".JS" and ".js" both count. A name without a
			// recognised extension returns null, so callers must check the result.
			if (string.Compare(str_ext, ".vbs", true, System.Globalization.CultureInfo.InvariantCulture)==0) {
				// VBScript embedded script
				return UnpackEmbeddedScript(str_resourceName, str_resourceVersion, "vbscript", bin_overwrite);

			} else if (string.Compare(str_ext, ".js", true, System.Globalization.CultureInfo.InvariantCulture)==0) {
				// Javascript embedded script
				return UnpackEmbeddedScript(str_resourceName, str_resourceVersion, "javascript", bin_overwrite);

			} else if (string.Compare(str_ext, ".swf", true, System.Globalization.CultureInfo.InvariantCulture)==0) {
				// Embedded Flash SWF file
				string str_path;
				// On a write failure this path is "", yet it is still marked as a file path.
				str_path = UnpackEmbeddedBinaryToFile(str_resourceName, str_resourceVersion, bin_overwrite);
				return(new EmbeddedResource(str_path, true));

			} else if ( (string.Compare(str_ext, ".gif", true, System.Globalization.CultureInfo.InvariantCulture)==0)  
				     || (string.Compare(str_ext, ".png", true, System.Globalization.CultureInfo.InvariantCulture)==0)
					 || (string.Compare(str_ext, ".jpg", true, System.Globalization.CultureInfo.InvariantCulture)==0)  ) {
				// Embedded Image file
				string str_path;
				str_path = UnpackEmbeddedBinaryToFile(str_resourceName, str_resourceVersion, bin_overwrite);
				return(new EmbeddedResource(str_path, true));

			} else {
				// Unknown extension, do nothing.
				return null;
			}
		}

		// ***** PRIVATE METHODS *****

		/// <summary>
		/// Unpacks embedded script
		/// </summary>
		/// <param name="str_scriptName"></param>
		/// <param name="str_resourceVersion"></param>
		/// <param name="str_scriptLanguage"></param>
		/// <param name="bin_overwrite"></param>
		/// <returns></returns>
		private EmbeddedResource UnpackEmbeddedScript( string str_scriptName, string str_resourceVersion, string str_scriptLanguage, bool bin_overwrite) {
			// Any exception on the file route falls back to inline output. The inline read looks
			// up the same resource, so a missing resource still throws out of the catch.
			try {
				string str_path;
				str_path = UnpackEmbeddedScriptToFile(str_scriptName, str_resourceVersion, bin_overwrite);
				return(new EmbeddedResource(str_path, true));
				
			} catch (System.Exception) {
				// Unable to create directory, e.g. running under Web hosting provider.

				// Save the script inline
				string str_scriptSource;
				// The result is a complete script element, not bare source.
				str_scriptSource = "<script language=\"" + str_scriptLanguage + "\">" + Environment.NewLine + this.UnpackEmbeddedScriptToString(str_scriptName) + Environment.NewLine + "</script>";
				return(new EmbeddedResource(str_scriptSource, false));
			}
		}

		/// <summary>
		/// Gets the embedded script as a string
		/// </summary>
		/// <param name="str_scriptName"></param>
		/// <returns></returns>
		private string UnpackEmbeddedScriptToString( string str_scriptName) {
			// Get the embedded resource contents
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream str_embeddedScript = executingAssembly.GetManifestResourceStream(m_parentType, str_scriptName);
			// Decoding as ASCII gives exactly one char per byte, which the size check further down
			// relies on.
			using (StreamReader str_embeddedReader = new StreamReader(str_embeddedScript, System.Text.Encoding.ASCII)) {
				return str_embeddedReader.ReadToEnd();
			}
		}
		
		/// <summary>
		/// Unpack an embedded script file
		/// </summary>
		/// <param name="str_scriptName"></param>
		/// <param name="str_resourceVersion"></param>
		/// <param name="bin_overwrite"></param>
		/// <returns></returns>
		private string UnpackEmbeddedScriptToFile( string str_scriptName, string str_resourceVersion, bool bin_overwrite) {
			// Get the embedded resource contents
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream str_embeddedScript = executingAssembly.GetManifestResourceStream(m_parentType, str_scriptName);
			string str_script = "";
			using (StreamReader str_embeddedReader = new StreamReader(str_embeddedScript, System.Text.Encoding.ASCII)) {
				str_script = str_embeddedReader.ReadToEnd();
			}
			
			// Save the script outline	
			string str_assemblyPath;
			// CodeBase is a URI. The code expects its directory to start with "file:\", e.g.
			// file:\C:\Site\bin, which becomes c:\site\bin.
			str_assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

			// Remove the leading "file:\" and make lowercase
			str_assemblyPath = str_assemblyPath.ToLower().Replace("file:\\","");
			
			// Create a path for our new script.
			string str_saveToPath;
			// For c:\site\bin this yields c:\site\. The file name below is appended without a
			// separator, so this trailing backslash is what divides them.
			int int_binIndex = str_assemblyPath.LastIndexOf("\\bin");
			str_saveToPath = (int_binIndex < 0) ? str_assemblyPath : str_assemblyPath.Remove(int_binIndex, 4).Insert(int_binIndex, "\\");

			// Note: To ensure that we don't clash with other versions of ASP.NETFlash, we use the version-specific script name
			// for the final filename. If there's a script already in place called aspnetflash.2.1.vbs, we don't want to overwrite
			// another version's script. But what if we're trying to create file for the same version? Then we should 
			// check to see if the requested file is the same size -- if it's the same size, don't overwrite it. This will
			// avoid the problem of writing to a script that's currently running.
			string str_saveToFile;
			// The version goes before the last period, e.g. aspnetflash.vbs with "2.1" becomes
			// aspnetflash.2.1.vbs. An empty version keeps the plain name.
			str_saveToFile = str_saveToPath + str_scriptName;
			if (str_resourceVersion.Length > 0) {
				// Version identifier first needs to be inserted before extension.
				int lastPeriod = str_saveToFile.LastIndexOf('.');
				str_saveToFile = str_saveToFile.Insert( lastPeriod, "." + str_resourceVersion);
			}
			// OpenOrCreate leaves an empty file when none existed, so a missing file reads as
			// length 0.
			using (FileStream fstr_testInput = new FileStream( str_saveToFile, FileMode.OpenOrCreate, FileAccess.Read)) {
				// Only the size is compared. A same-sized file with different content is kept
				// unless overwrite is requested.
				if (fstr_testInput.Length == str_script.Length && bin_overwrite==false) {
					// script is already in place and it's the right size.
					return str_saveToFile;
				}
			}

			// Write the contents of the file out
			using (FileStream fstr_desFile = new FileStream( str_saveToFile, FileMode.OpenOrCreate, FileAccess.ReadWrite)) {
				// The file doesn't already exist, or it has a different file size. Create a new file.
				if (fstr_desFile.Length != str_script.Length || bin_overwrite==true) {
					// OpenOrCreate keeps existing bytes, so truncating first stops a shorter write
					// from leaving the old tail behind.
					fstr_desFile.SetLength(0);
					// Disposing the writer flushes and closes the underlying file stream.
					using (StreamWriter desWriter = new StreamWriter(fstr_desFile)) {
						desWriter.Write(str_script);
					}
				}
			}
		
			// Return the path of the saved script.
			return str_saveToFile;
		}
		
		/// <summary>
		/// Unpack an embedded binary file
		/// </summary>
		/// <param name="str_resourceName"></param>
		/// <param name="str_resourceVersion"></param>
		/// <param name="bin_overwrite"></param>
		/// <returns></returns>
		private string UnpackEmbeddedBinaryToFile( string str_resourceName, string str_resourceVersion, bool bin_overwrite) {

			// Get the embedded resource contents
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			// The resource is read before the try, so a missing resource throws rather than
			// returning "".
			Stream str_embeddedResource = executingAssembly.GetManifestResourceStream(m_parentType, str_resourceName);
			// The buffer is sized from the stream length, so the resource must fit in an int-sized
			// array.
			byte[] bytes_fileContents = new byte[(int) str_embeddedResource.Length];
			using (BinaryReader br_embeddedReader = new BinaryReader(str_embeddedResource)) {
				br_embeddedReader.Read(bytes_fileContents, 0, (int) str_embeddedResource.Length);
			}

			// Save resource to the directory above the assembly's bin directory. We're running within 
			// partially trusted context, so can't ask for file path in code getpath() or call Directory.SetCurrent();

			// Save the script outline	
			string str_assemblyPath;
			str_assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

			// Remove the leading "file:\" and make lowercase
			str_assemblyPath = str_assemblyPath.ToLower().Replace("file:\\","");
			
			// Create a path for our new script.
			string str_saveToPath;
			int int_binIndex = str_assemblyPath.LastIndexOf("\\bin");
			str_saveToPath = (int_binIndex < 0) ? str_assemblyPath : str_assemblyPath.Remove(int_binIndex, 4).Insert(int_binIndex, "\\");

			// Note: To ensure that we don't clash with other versions of ASP.NETFlash, we use the version-specific script name
			// for the final filename. If there's a script already in place called aspnetflash.2.1.vbs, we don't want to overwrite
			// another version's script. But what if we're trying to create file for the same version? Then we should 
			// check to see if the requested file is the same size -- if it's the same size, don't overwrite it. This will
			// avoid the problem of writing to a script that's currently running.
			string str_saveToFile;
			str_saveToFile = str_saveToPath + str_resourceName;
			if (str_resourceVersion.Length > 0) {
				// Version identifier first needs to be inserted before extension.
				int lastPeriod = str_saveToFile.LastIndexOf('.');
				str_saveToFile = str_saveToFile.Insert( lastPeriod, "." + str_resourceVersion);
			}
			// Only the file operations are guarded; any failure here yields "" instead of a path.
			try {
				using (FileStream fstr_testInput = new FileStream( str_saveToFile, FileMode.OpenOrCreate, FileAccess.Read)) {
					if (fstr_testInput.Length == bytes_fileContents.Length && bin_overwrite==false) {
						// script is already in place and it's the right size.
						return str_saveToFile;
					}
				}

				// Write the contents of the file out
				using (FileStream fstr_desFile = new FileStream( str_saveToFile, FileMode.OpenOrCreate, FileAccess.ReadWrite)) {
					// The file doesn't already exist, or it has a different file size. Create a new file.
					if (fstr_desFile.Length != bytes_fileContents.Length || bin_overwrite==true) {
						// Truncate so a shorter resource does not leave old trailing bytes.
						fstr_desFile.SetLength(0);
						using (BinaryWriter fileWriter = new BinaryWriter(fstr_desFile)) {
							fileWriter.Write(bytes_fileContents);
						}
					}
				}
		
				// Return the path of the saved file.
				return str_saveToFile;
			}
			catch
			{
				// Unable to write the file, e.g. running under Web hosting provider.
				return "";
			}
		}		
	}
}
