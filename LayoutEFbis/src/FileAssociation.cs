/*
 * Reads and writes Windows shell file associations under HKEY_CLASSES_ROOT. An extension key
 * points to a class key through a value named "DataVS2GUI16.svsProject" whose data is the class
 * id. GetFileAssociation follows that link to load a FileAssociation, and GetShellVerb reads one
 * verb's command back. Register writes the class key (description, DefaultIcon,
 * shell\verb\command) and then the link. Deregister removes the link and deletes the class key
 * once no root key has a value named by Id. Id and Extension must be set before any instance
 * method is called.
 */
using System;

namespace LayoutEFbis
{
	/// <summary>
	/// Summary description for associatedIcon.
	/// </summary>
	public class AssociatedIcon
	{
		public string ResourcePath = null;
		public int IconIndex = 0;
        /// <summary>
        /// Register writes this pair as "path,index" to a DefaultIcon default value, and
        /// GetFileAssociation splits it back on the comma.
        /// </summary>
        public AssociatedIcon(string resourcePath, int iconIndex)
        {
            ResourcePath = resourcePath;
            IconIndex = iconIndex;
        }
	}

    /// <summary>
    /// One subkey under the class key's shell key: Name is the subkey name, Description its default
    /// value, and ApplicationPath plus Arguments form the command value.
    /// </summary>
    public class ShellVerb
    {
        public string ApplicationPath = null;
        /// <summary>
        /// Filled only by GetShellVerb, through GetNameFromPath; it is never written to the
        /// registry.
        /// </summary>
        public string ApplicationName = null;
        public string Arguments = null;
        public string Name = null;
        public string Description = null;
        public bool IsDefault = false;

        /// <summary>
        /// Leaves Description null, so Register clears any existing verb description.
        /// </summary>
        public ShellVerb(string name, string applicationPath, string arguments)
        {
            this.Name = name;
            this.ApplicationPath = applicationPath;
            this.Arguments = arguments;
            this.IsDefault = false;
        }

        public ShellVerb(string name, string applicationPath, string arguments, bool isDefault)
        {
            this.Name = name;
            this.ApplicationPath = applicationPath;
            this.Arguments = arguments;
            this.IsDefault = isDefault;
        }
    }

	public class FileAssociation
	{
        public string Id = null;
        public string Extension = null;
        public string Description = null;
        /// <summary>
        /// True only when GetFileAssociation found the link value on the extension key; the public
        /// constructor always gives false.
        /// </summary>
        public readonly bool Registered;
        /// <summary>
        /// With the empty default Register writes the icon location ",0".
        /// </summary>
        public AssociatedIcon Icon = new AssociatedIcon("", 0);

        private FileAssociation(bool registered)
        {
            Registered = registered;
        }	
		
        public FileAssociation()
            : this (false)
        {
        }

        /// <summary>
        /// "txt" becomes ".txt"; ".txt" is returned as given.
        /// </summary>
        private static string ValidExtension(string extension)
        {
            if (extension.StartsWith("."))
                return extension;
            else
                return "." + extension;
        }

        /// <summary>
        /// Quotes a bare %1 so a path with spaces stays one argument: "-o %1" becomes "-o \"%1\"".
        /// Text already holding "%1" in quotes, or no %1, is unchanged.
        /// </summary>
        private static string ValidArguments(string arguments)
        {
            if (!arguments.Contains("\"%1\"") && arguments.Contains("%1"))
                return arguments.Replace("%1", "\"%1\"");
            else
                return arguments;
        }

        public static FileAssociation GetFileAssociation(string extension)
        {
            extension = ValidExtension(extension);

            Microsoft.Win32.RegistryKey extensionKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);
            // The id is held in a named value, not the key's default value.
            bool extensionIsSvsProject = extensionKey != null && extensionKey.GetValue("DataVS2GUI16.svsProject") != null;

            FileAssociation association = new FileAssociation(extensionIsSvsProject);
            association.Extension = extension;

            if (extensionIsSvsProject)
            {
                // The extension key is closed and the variable reused for the class key named by
                // the id.
                association.Id = extensionKey.GetValue("DataVS2GUI16.svsProject").ToString();

                extensionKey.Close();
                extensionKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(association.Id);

                if (extensionKey != null)
                {
                    // The class key's default value is the description; when it is absent the
                    // description is "".
                    association.Description = extensionKey.GetValue("", "").ToString();

                    Microsoft.Win32.RegistryKey defaultIconKey = extensionKey.OpenSubKey("DefaultIcon");
                    if (defaultIconKey != null)
                    {
                        // "C:\x\app.exe,2" gives path "C:\x\app.exe" and index 2; with no comma
                        // the index is 0.
                        string[] iconLocation = defaultIconKey.GetValue("").ToString().Split(',');
                        association.Icon.ResourcePath = iconLocation[0];
                        association.Icon.IconIndex = iconLocation.Length > 1 ? int.Parse(iconLocation[1]) : 0;
                        defaultIconKey.Close();
                    }

                    extensionKey.Close();
                }
            }

            return association;
        }

		/// <summary>
		/// Returns the two folders above the file: "C:\Tools\Ed\ed.exe" gives "Tools\Ed". A path
		/// with fewer than three backslash-separated parts gives "".
		/// </summary>
		public static string GetNameFromPath (string applicationPath)
		{
			string[] splittedCommandArray = applicationPath.Split('\\');
			if (splittedCommandArray.Length > 2)
				return splittedCommandArray[ splittedCommandArray.Length - 3 ] + "\\" + splittedCommandArray[ splittedCommandArray.Length - 2 ];
			else
				return "";
		}

        private static string[] ParseCommandLine(string commandLine)
        {
            string[] result = new string[2];
            int indexOfClosingCommandChar;

            // A quoted command runs up to the next quote, e.g. "\"C:\\a b\\x.exe\" %1" gives path
            // C:\a b\x.exe and arguments "%1". An unquoted one ends at the first space, or at the
            // end of the line when it has none.
            if (commandLine.StartsWith("\""))
            {
                indexOfClosingCommandChar = commandLine.IndexOf("\"", 1);
                result[0] = commandLine.Substring(1, indexOfClosingCommandChar - 1);
            }
            else
            {
                // Appending a space makes an unquoted command with no space end at the string's
                // end, so its arguments come out as "".
                if (commandLine.IndexOf(" ", 1) < 0)
                    commandLine += " ";
                indexOfClosingCommandChar = commandLine.IndexOf(" ", 1);
                result[0] = commandLine.Substring(0, indexOfClosingCommandChar);
            }
            // Whatever follows the command is trimmed and has a bare %1 quoted.
            result[1] = ValidArguments(commandLine.Substring(indexOfClosingCommandChar + 1).Trim());


            return result;
        }

        /// <summary>
        /// Reads verbName under Id\shell. The verb key stays open after its parents close, because
        /// its description and command subkey are read afterward. When the verb is absent the
        /// result has empty path, arguments and description, and a null ApplicationName.
        /// </summary>
        public ShellVerb GetShellVerb(string verbName)
        {
            Microsoft.Win32.RegistryKey ClassesRootKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Id);

            Microsoft.Win32.RegistryKey verbsKey = ClassesRootKey.OpenSubKey("shell");
            // The verb is default only when the shell key's default value exactly equals verbName,
            // compared as strings.
            bool isDefault = verbsKey.GetValue("") != null && verbsKey.GetValue("").Equals(verbName);
            Microsoft.Win32.RegistryKey verbKey = verbsKey.OpenSubKey(verbName);
            bool verbDefined = verbKey != null;
            verbsKey.Close();
            ClassesRootKey.Close();

            ShellVerb verb = new ShellVerb(verbName, "", "", isDefault);
            verb.Description = !verbDefined || verbKey.GetValue("") == null ? "" : verbKey.GetValue("").ToString();
            if (verbDefined)
            {
            Microsoft.Win32.RegistryKey commandKey = verbKey.OpenSubKey("command");
            string command = commandKey.GetValue("").ToString();
            commandKey.Close();
            verbKey.Close();

            string[] splittedCommandArray = ParseCommandLine(command);
            verb.ApplicationPath = splittedCommandArray[0];
            verb.Arguments = splittedCommandArray[1];
            verb.ApplicationName = GetNameFromPath(verb.ApplicationPath);
            }

            return verb;
        }

        /// <summary>
        /// Registers a non-default "open" verb with no arguments, giving the command "\"path\" ".
        /// </summary>
        public void Register(string applicationPath)
        {
            Register(new ShellVerb("open", applicationPath, ""));
        }

        /// <summary>
        /// CreateSubKey opens keys that exist, so registering again overwrites the same values. The
        /// class key is written before the extension link.
        /// </summary>
        public void Register(ShellVerb verb)
        {
            Microsoft.Win32.RegistryKey idKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(this.Id);

            idKey.SetValue("", this.Description);

            Microsoft.Win32.RegistryKey iconKey = idKey.CreateSubKey("DefaultIcon");
            iconKey.SetValue("", Icon.ResourcePath + "," + Icon.IconIndex);

            Microsoft.Win32.RegistryKey verbsKey = idKey.CreateSubKey("shell");
            // A non-default verb leaves any existing default verb in place.
            if (verb.IsDefault)
                verbsKey.SetValue("", verb.Name);

            Microsoft.Win32.RegistryKey verbKey = verbsKey.CreateSubKey(verb.Name);
            if (!string.IsNullOrEmpty(verb.Description))
                verbKey.SetValue("", verb.Description);
            else
                verbKey.DeleteValue("", false);

            Microsoft.Win32.RegistryKey commandKey = verbKey.CreateSubKey("command");
            // The path is always quoted, e.g. C:\a b\x.exe with "%1" gives "\"C:\a b\x.exe\"
            // \"%1\"", which ParseCommandLine splits back the same way.
            commandKey.SetValue("", "\"" + verb.ApplicationPath + "\" " + ValidArguments(verb.Arguments));

            // The link is a named value, so other values on the extension key stay as they are.
            Microsoft.Win32.RegistryKey extensionKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(ValidExtension(this.Extension));
            extensionKey.SetValue("DataVS2GUI16.svsProject", this.Id);

            idKey.Close();
            iconKey.Close();
            verbsKey.Close();
            commandKey.Close();
            verbKey.Close();
            extensionKey.Close();
        }

        /// <summary>
        /// Two separate try blocks swallow every exception, so the class-key cleanup runs even when
        /// the extension step fails.
        /// </summary>
        public void Deregister()
        {
            try
            {
                //Check the extension and remove the current association
                Microsoft.Win32.RegistryKey extensionKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(ValidExtension(this.Extension), true);
                if (extensionKey != null)
                {
                // This deletes the value whose name equals Id; DeleteValue without false throws
                // when it is missing, which ends this block.
                extensionKey.DeleteValue(this.Id);
                }

                //Now set the extension key default value from another remaining value, if any
                bool extensionDefaultIdFound = false;
                // The first value with a non-empty name supplies the new default; the empty name
                // is the default value itself.
                foreach (string value in extensionKey.GetValueNames())
                {
                    if (value.Length > 0)
                    {
                        extensionKey.SetValue("", extensionKey.GetValue(value));
                        extensionDefaultIdFound = true;
                        break;
                    }
                }
                if (!extensionDefaultIdFound)
                {
                    // When no named value is left, the default points at a
                    // "DataVS2GUI13.svsProject" class key if one exists; otherwise the whole
                    // extension key is deleted.
                    if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("DataVS2GUI13.svsProject") != null)
                    {
                        extensionKey.SetValue("", "DataVS2GUI13.svsProject");
                    }
                    else
                    {
                        Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(ValidExtension(this.Extension));
                    }
                }
            }
            catch (Exception)
            { }

            ///Now check that none of the extensions references the LayoutEF application
            try
            {
            int count = 0;
            // Scans every root subkey and counts values named Id; the class key is deleted only
            // when the count is zero.
            foreach (string subKeyName in Microsoft.Win32.Registry.ClassesRoot.GetSubKeyNames())
            {
                foreach (string value in Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKeyName).GetValueNames())
                {
                    if (value.Equals(this.Id))
                        count++;
                }
            }

            if (count <= 0)
            {
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(this.Id);
            }
            }
            catch
            {
            }
        }

        /// <summary>
        /// CreateSubKey makes the Id and shell keys if they are missing. A missing verb's delete
        /// error is swallowed, and the shell default value is left as it is even when it names the
        /// removed verb.
        /// </summary>
        public void DeregisterVerb(string verbName)
        {
            Microsoft.Win32.RegistryKey idKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(Id);

            Microsoft.Win32.RegistryKey verbsKey = idKey.CreateSubKey("shell");
            try
            {
            verbsKey.DeleteSubKeyTree(verbName);
            }
            catch
            { }            
            
            verbsKey.Close();
            idKey.Close();
        }
	}
}
