using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace ObsaNor
{
	/// <summary>
	/// RunInstaller(true) lets installer tooling find and run this class.
	/// </summary>
	[RunInstaller(true)]
	public class Installer1 : Installer
	{
		#region Costruttori
        public Installer1()
		{
			InitializeComponent();
		}
        #endregion

        #region Funzioni di Installazione/Deinstallazione

        #region Commit
        /// <summary>
        /// Registration happens in Commit, which runs only after the install as a whole has
        /// succeeded.
        /// </summary>
        public override void Commit(IDictionary savedState)
        {

            base.Commit(savedState);

            // INSTALLDIR must be present among the context parameters, since Path.Combine throws
            // on a null path.
            string executable = System.IO.Path.Combine(this.Context.Parameters["INSTALLDIR"], "LayoutEFbis.exe");
            string icon = System.IO.Path.Combine(this.Context.Parameters["INSTALLDIR"], "VS_vision.ico");

            FileAssociation fa = new FileAssociation();
            fa.Icon.ResourcePath = icon;
            fa.Icon.IconIndex = 0;

            fa.Id = "DataVS2GUI15.svsProject";

            fa.Description = "DataVS2GUI Project Files";
            fa.Extension = ".svs2";
            // The verb is marked default, so Register also makes it the shell default for the
            // type.
            ShellVerb sv = new ShellVerb("Open", executable, "%1", true);
            sv.Description = "Open with DataVS2GUI 1.5";
            // The same object registers both extensions and only Extension changes. As a result,
            // .svs2 and .svs point at one type key with the same icon, description and Open verb.
            fa.Register(sv);
            fa.Extension = ".svs";
            fa.Register(sv);

            
        }


        #endregion

        #region Install

        public override void Install(IDictionary stateSaver)
		{

			base.Install(stateSaver);
		}

		#endregion

        #region OnAfterInstall

        protected override void OnAfterInstall(IDictionary savedState)
        {


            // Any failure while setting folder rights is swallowed, so it does not fail the
            // install and base.OnAfterInstall still runs.
            try
            {

                object[] companyAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                object[] productAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

                string company =  ( companyAttributes.Length == 0 ? "":((AssemblyCompanyAttribute)companyAttributes [0]).Company);
                string product =  ( productAttributes.Length == 0 ? "":((AssemblyProductAttribute)productAttributes[0]).Product );

                CommonApplicationData cad = new CommonApplicationData(company, product, true);
                cad.ModifyFolders(true);

            }
            catch (Exception e)
            {

            }
            base.OnAfterInstall(savedState);

        }
        #endregion

        #region Uninstall
        public override void Uninstall(IDictionary savedState)
        {

            #region OnBeforeUninstall
         
            // The file types are removed after the base uninstall. GetFileAssociation reports an
            // Id only when this setup's marker value is present.
            base.Uninstall(savedState);
            FileAssociation fa = FileAssociation.GetFileAssociation(".svs2");
            fa.Deregister();
            fa = FileAssociation.GetFileAssociation(".svs");
            fa.Deregister();

            #endregion
        }
        #endregion

        #region OnAfterUninstall
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);

            try
            {                                              
                string directory0 = this.Context.Parameters["INSTALLDIR"];


                string folderName = "DataVS2 GUI";
                // The folder name is the company and product folders that end INSTALLDIR, as the
                // install gives them with a trailing backslash, so that the projects go to the
                // company\product folder that the install set up. Example: "C:\A\B\C\" splits
                // into five parts and gives "B\C". With fewer than four parts the default name is
                // kept.
                string[] directories = directory0.Split(new char[] { '\\' });
                if (directories.Length > 3)
                {
                    folderName = System.IO.Path.Combine(directories[directories.Length - 3], directories[directories.Length - 2]);
                }

                System.IO.DirectoryInfo di0 = new System.IO.DirectoryInfo(directory0);
                if (di0.Exists)
                {
                    foreach (System.IO.DirectoryInfo dir in di0.GetDirectories())
                    {
                        if (dir.Name.Equals("Projects") || dir.Name.Equals("Images"))
                        {
                            string projectsDirInAppData = dir.FullName;

                            string newDirName = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), folderName), dir.Name);
                            if (!System.IO.Directory.Exists(newDirName)) System.IO.Directory.CreateDirectory(newDirName);
                            // FileInfo.CopyTo does not overwrite, so a file already present in the
                            // target throws. The outer catch then skips all remaining cleanup.
                            CopyDir(new System.IO.DirectoryInfo(projectsDirInAppData), new System.IO.DirectoryInfo(newDirName));


                        }
                        // Every subfolder is deleted, Projects and Images included, so the copy
                        // must finish before this line.
                        dir.Delete(true);


                    }
                }

                // Cleans the folder that the copy above went to, keeping Projects and Images.
                string appFolderName = folderName;

                di0 = new System.IO.DirectoryInfo(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), appFolderName));
                if (di0.Exists)
                {
                    foreach (System.IO.DirectoryInfo dir in di0.GetDirectories())
                    {
                        if (!dir.Name.Equals("Projects") && !dir.Name.Equals("Images"))
                            dir.Delete(true);
                    }
                }


            }
            catch
            {
            }




        }

        #endregion

        #region void CopyDir(DirectoryInfo startDir, DirectoryInfo endDir)
        private void CopyDir(System.IO.DirectoryInfo startDir, System.IO.DirectoryInfo endDir)
        {
            // CreateDirectory does nothing when the folder exists. Files are copied before
            // recursing into each subfolder.
            System.IO.Directory.CreateDirectory(endDir.FullName);
            foreach (System.IO.FileInfo fi in startDir.GetFiles())
            {
                fi.CopyTo(System.IO.Path.Combine(endDir.FullName, fi.Name));
            }
            foreach (System.IO.DirectoryInfo dir in startDir.GetDirectories())
            {
                CopyDir(dir, new System.IO.DirectoryInfo(System.IO.Path.Combine(endDir.FullName, dir.Name)));
            }

        }

        #endregion

        #endregion

        #region Dispose
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

        #region Codice generato da Progettazione Installer

        #region InitializeComponent()
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #endregion

        #region Dichiarazioni
        private System.ComponentModel.IContainer components;
        #endregion

        
	}


    #region class AssociatedIcon dal sito http://www.codeproject.com/KB/cs/fileassociation.aspx?df=100&forumid=21665&exp=0&select=993077

    /// <summary>
    /// Information about an icon in a file
    /// </summary>
    public class AssociatedIcon
    {
        /// <summary>
        /// File name and (if .exe or .dll) resource path.
        /// e.g <c>shell32.dll,3</c>, <c>c:\shell32.dll,-3</c>,
        /// <c>c:\Windows\ajax.dll,2</c>
        /// </summary>
        public string ResourcePath;
        /// <summary>
        /// index of the resource. May be positive or negative.
        /// </summary>
        public int IconIndex;
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="resourcePath">File name and (if .exe or .dll) resource path.
        /// e.g <c>shell32.dll,3</c>, <c>c:\shell32.dll,-3</c>,
        /// <c>c:\Windows\ajax.dll,2</c></param>
        /// <param name="iconIndex">index of the resource. May be positive or negative.</param>
        public AssociatedIcon(string resourcePath, int iconIndex)
        {
            ResourcePath = resourcePath;
            IconIndex = iconIndex;
        }
    }
    #endregion

    #region class ShellVerb dal sito http://www.codeproject.com/KB/cs/fileassociation.aspx?df=100&forumid=21665&exp=0&select=993077
    /// <summary>
    /// Provides information of a file type's shell verb
    /// </summary>
    public class ShellVerb
    {
        /// <summary>a complete path to the associated application (or batch)</summary>
        public string ApplicationPath;
        /// <summary>The application file name</summary>
        public string ApplicationName;
        /// <summary>Arguments sent the the application, usually "%1"</summary>
        public string Arguments;
        /// <summary>The shell action idendifier (should be one word, i.e Print)</summary>
        public string Name;
        /// <summary>The shell action description, actually what is presented by the shell</summary>
        public string Description;
        /// <summary>Indicates wether the verb is a the file's default shell verb</summary>
        public bool IsDefault;
        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="name">The name of the shell action</param>
        /// <param name="applicationPath"></param>
        /// <param name="arguments"></param>
        public ShellVerb(string name, string applicationPath, string arguments)
        {
            Name = name;
            ApplicationPath = applicationPath;
            Arguments = arguments;
            IsDefault = false;
        }
        /// <summary>
        /// Initializes the object and wether the verb is the file's default action
        /// </summary>
        /// <param name="name"></param>
        /// <param name="applicationPath"></param>
        /// <param name="arguments"></param>
        /// <param name="isDefault"></param>
        public ShellVerb(string name, string applicationPath, string arguments, bool isDefault)
        {
            Name = name;
            ApplicationPath = applicationPath;
            Arguments = arguments;
            IsDefault = isDefault;

        }

    }
    #endregion

    #region class FileAssociation dal sito http://www.codeproject.com/KB/cs/fileassociation.aspx?df=100&forumid=21665&exp=0&select=993077

    /// <summary>
    /// Represents a file association with a specific File Extension 
    /// </summary>
    public class FileAssociation
    {
        /// <summary>
        /// Identifies the file association type on the system (most probably
        /// already appears in the registry under HKEY_CLASSES_ROOT)
        /// </summary>
        public string Id;

        /// <summary>Indicates the file extension (should be formatted <c>"."+Extension</c></summary>
        public string Extension;

        /// <summary>A description of the file type</summary>
        public string Description;

        /// <summary>File type icon</summary>
        public AssociatedIcon Icon = new AssociatedIcon("", 0);

        private FileAssociation(bool registered)
        {
            // Registered can be true only through GetFileAssociation, because the public
            // constructor passes false.
            Registered = registered;
        }
        
        /// <summary>
        /// Initializes a new instance of the FileAssociation class. 
        /// </summary>
        public FileAssociation() : this(false) {}

        /// <summary>Indicates whether the object represents a registered from found
        /// in the registry</summary>
        public readonly bool Registered;

        #region Static string formatting

        /// <summary>
        /// Example: "svs" becomes ".svs", and ".svs" is returned as is.
        /// </summary>
        private static string ValidExtension(string extension)
        {
            if (extension.StartsWith("."))
            {
                return extension;
            }
            else
            {
                return "." + extension;
            }
        }

        /// <summary>
        /// Wraps %1 in quotes so a file path with spaces reaches the program as one argument.
        /// Example: "-p %1" becomes "-p "%1"". A string already holding a quoted %1, or no %1 at
        /// all, is returned unchanged.
        /// </summary>
        private static string ValidArguments(string arguments)
        {
            if (!arguments.Contains("\"%1\"") && arguments.Contains("%1"))
            {
                return arguments.Replace("%1", "\"%1\"");
            }
            else
            {
                return arguments;
            }
        }

        #endregion

        #region Static methods

        
        /// <summary>
        /// Retrieves the FileAssociation corresponded with the extension
        /// </summary>
        /// <param name="extension">A file extension</param>
        /// <returns>A FileAssociation object (which Registered property has the value of whether the specified extension has been found in the registry</returns>
        public static FileAssociation GetFileAssociation(string extension)
        {
            extension = ValidExtension(extension);

            Microsoft.Win32.RegistryKey extensionSubKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);

            // Registered is true only when the extension key holds the value named
            // DataVS2GUI15.svsProject that Register writes. An extension claimed only by another
            // program therefore reads as unregistered, and its Id stays null.
            bool registered = (extensionSubKey != null && extensionSubKey.GetValue("DataVS2GUI15.svsProject") != null);
            FileAssociation fa = new FileAssociation(registered);
            fa.Extension = extension;

            if (registered)
            {
                fa.Id = extensionSubKey.GetValue("DataVS2GUI15.svsProject").ToString();
                extensionSubKey.Close();

                extensionSubKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(fa.Id);
                if (extensionSubKey != null)
                {
                    fa.Description = extensionSubKey.GetValue("").ToString();
                    Microsoft.Win32.RegistryKey iconSubKey = extensionSubKey.OpenSubKey("DefaultIcon");
                    if (iconSubKey != null)
                    {
                        // The DefaultIcon value must have the form "path,index", as Register
                        // writes it, with an integer after the comma.
                        string[] icon = iconSubKey.GetValue("").ToString().Split(new char[] { ',' });
                        fa.Icon.ResourcePath = icon[0];
                        fa.Icon.IconIndex = int.Parse(icon[1]);

                        iconSubKey.Close();
                    }
                    extensionSubKey.Close();
                }
            }
            return fa;
        }

        /// <summary>
        /// Extracts the names of the two folders that precede the last part of a path.
        /// </summary>
        /// <param name="applicationPath">A full file path</param>
        /// <returns>The two folder names joined by a backslash, or an empty string</returns>
        public static string GetNameFromPath(string applicationPath)
        {
            string filename = applicationPath;
            string[] filenameArgs = filename.Split(new char[] { '\\' });
            if (filenameArgs.Length > 2)
            {
                // Example: "C:\A\B\x.exe" splits into four parts and returns "A\B". A path with
                // two or fewer parts returns an empty string.
                return filenameArgs[filenameArgs.Length - 3] + "\\" + filenameArgs[filenameArgs.Length - 2];
            }
            else
            {
                return "";
            }
        }

        #endregion
        
        #region Private methods

        private static string[] ParseCommandLine(string commandLine)
        {
            string[] appargs = new string[2];
            int index;
            if (commandLine.StartsWith("\""))
            {
                // In a quoted command line the name runs to the next quote. Example: "C:\p
                // q\a.exe" "%1" gives C:\p q\a.exe and "%1".
                index = commandLine.IndexOf("\"", 1);
                // in case that the application name is in quotes...
                appargs[0] = commandLine.Substring(1, index - 1);
            }
            else
            {
                // in case that the application name is not in quotes...
                index = commandLine.IndexOf(" ", 1);
                // An unquoted command line needs a space after the program name, because IndexOf
                // returns -1 otherwise.
                appargs[0] = commandLine.Substring(0, index);
            }
            appargs[1] = ValidArguments(commandLine.Substring(index + 1).Trim());

            return appargs;
        }

        /// <summary>
        /// Returns a ShellVerb structure with the configuration the the specified action
        /// </summary>
        /// <param name="verbName">the shellverb name</param>
        /// <returns>A ShellVerb working object; its paths stay empty if the action is not registered</returns>
        public ShellVerb GetShellVerb(string verbName)
        {
            // open the FileAssociation sub key as read-only
            Microsoft.Win32.RegistryKey fa = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Id);
            // open the FileAssociation sub key's shell key as read-only
            Microsoft.Win32.RegistryKey shell = fa.OpenSubKey("shell");
            // checks whether the command exists or not
            Microsoft.Win32.RegistryKey verb, command;
            bool verbExists, isDefault;
            // The verb is the default when the shell key's default value equals its name.
            isDefault = (shell.GetValue("") != null && shell.GetValue("").Equals(verbName));
            verb = shell.OpenSubKey(verbName);
            verbExists = (verb != null);
            shell.Close();
            fa.Close();

            ShellVerb SVerb = new ShellVerb(verbName, "", "", isDefault);
            SVerb.Description = (!verbExists || verb.GetValue("") == null ? "" : verb.GetValue("").ToString());
            if (verbExists)
            {
                command = verb.OpenSubKey("command");
                string cmd = command.GetValue("").ToString();
                command.Close();
                verb.Close();

                // being given the full command line, we will have to crop it to both application name and arguments
                string[] appargs = ParseCommandLine(cmd);
                SVerb.ApplicationPath = appargs[0];
                SVerb.Arguments = appargs[1];
                // GetNameFromPath yields the two folder names above the program, so this holds
                // "A\B" for C:\A\B\x.exe.
                SVerb.ApplicationName = GetNameFromPath(SVerb.ApplicationPath);
            }
            return SVerb;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Adds the registry key for this association, with default open action (verb) pointing to applicationPath
        /// </summary>
        /// <param name="applicationPath"></param>
        public void Register(string applicationPath)
        {
            Register(new ShellVerb("open", applicationPath, ""));
        }

        /// <summary>
        /// Adds the registry key for the application association
        /// </summary>
        /// <param name="verb"></param>
        public void Register(ShellVerb verb)
        {
            // create/open sub key FileAssociation
            Microsoft.Win32.RegistryKey fa = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(Id);
            fa.SetValue("", Description);

            // create/open sub key DefaultIcon
            Microsoft.Win32.RegistryKey defaultIcon = fa.CreateSubKey("DefaultIcon");
            defaultIcon.SetValue("", Icon.ResourcePath + "," + Icon.IconIndex);

            // create/open sub key shell
            Microsoft.Win32.RegistryKey shell = fa.CreateSubKey("shell");
            // Only a default verb is written as the shell key's default value.
            if (verb.IsDefault)
                shell.SetValue("", verb.Name);
            // create/open requested verb sub sub key
            Microsoft.Win32.RegistryKey verbkey = shell.CreateSubKey(verb.Name);

            if (!string.IsNullOrEmpty(verb.Description))
            {
                verbkey.SetValue("", verb.Description);
            }
            else
            {
                verbkey.DeleteValue("", false);
            }
            // create/open the commandline
            Microsoft.Win32.RegistryKey verbCommand = verbkey.CreateSubKey("command");
            // The program path is always quoted. Example stored command: "C:\A\LayoutEFbis.exe"
            // "%1".
            verbCommand.SetValue("", "\"" + verb.ApplicationPath + "\" " + ValidArguments(verb.Arguments));

            // open the extension key to make the association
            Microsoft.Win32.RegistryKey extension = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(ValidExtension(Extension));
            extension.SetValue("", Id);
            // This named value marks the extension as claimed by Id. GetFileAssociation looks for
            // it and Deregister deletes it, while the shell follows the default value written
            // above.
            extension.SetValue("DataVS2GUI15.svsProject", Id);



            // close opened keys
            fa.Close();
            defaultIcon.Close();
            shell.Close();
            verbCommand.Close();
            verbkey.Close();
            extension.Close();

        }

        /// <summary>
        /// Removes the registry key for the file association
        /// </summary>
        public void Deregister()
        {
            Microsoft.Win32.RegistryKey extension;
            try
            {
                extension = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(ValidExtension(Extension), true);
                if (extension != null)
                    extension.DeleteValue(Id);

                string[] values = extension.GetValueNames();
                foreach (string value in values)
                {
                    // Markers named DataVS2GUI12, DataVS2GUI13 and DataVS2GUI14 are removed as
                    // well, so none of them can become the new default below.
                    if (value.Equals("DataVS2GUI13.svsProject") || value.Equals("DataVS2GUI12.svsProject") || value.Equals("DataVS2GUI14.svsProject"))
                    {
                        extension.DeleteValue(value);
                    }
                }
                // Once the markers are gone, the data of the first remaining named value becomes
                // the default value, which hands the extension back to another type. With no named
                // value left, the whole extension key is deleted. Example: a key holding the
                // default plus a value Foo with data Bar ends with default Bar.
                bool restore = false;
                foreach (string s in extension.GetValueNames())
                {
                    if (s.Length > 0)
                    {
                        extension.SetValue("", extension.GetValue(s));
                        restore = true;
                        break;
                    }
                    
                }

                if (!restore)
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(ValidExtension(Extension));
            }
            catch (Exception)
            {
            }

            try
            {
                // Counts the HKEY_CLASSES_ROOT keys that still hold a value named Id. The type key
                // is deleted only when no extension refers to it, and errors are swallowed so the
                // uninstall continues.
                int i = 0;
                foreach(string s in Microsoft.Win32.Registry.ClassesRoot.GetSubKeyNames())
                {
                    Microsoft.Win32.RegistryKey extensionKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(s);
                    foreach (string sValue in extensionKey.GetValueNames())
                    {
                        if (sValue.Equals(Id))
                        {
                            i++;
                            break;

                        }
                    }
                }
                if (i <= 0)
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(Id);
            }
            catch{}


        }

        /// <summary>
        /// Removes the selected action from the file assocation's shell keys
        /// </summary>
        /// <param name="verbName">the name of the verb to be removed</param>
        public void DeregisterVerb(string verbName)
        {
            // CreateSubKey creates the type and shell keys if they are missing. Deleting an absent
            // verb throws, and the error is ignored.
            Microsoft.Win32.RegistryKey fileAssociation = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(Id);
            Microsoft.Win32.RegistryKey shell = fileAssociation.CreateSubKey("shell");
            try
            {
                shell.DeleteSubKeyTree(verbName);
            }
            catch
            {
            }
            shell.Close();
            fileAssociation.Close();
        }
        #endregion
    }
    #endregion

    #region class CommonApplicationData dal sito http://www.codeproject.com/KB/cs/fileassociation.aspx?df=100&forumid=21665&exp=0&select=993077

    /// <summary>
    /// Configure the user common application data folder
    /// </summary>
    public class CommonApplicationData
    {
        #region Private Members
        
        private string applicationFolder;
        private string companyFolder;
        /// <summary>
        /// Read once, when the class is first used.
        /// </summary>
        private static readonly string directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        
        #endregion
        
        #region Constructors

        /// <summary>
        /// Initiates an object model for the current user application data folder 
        /// </summary>
        /// <param name="companyFolder"></param>
        /// <param name="applicationFolder"></param>
        public CommonApplicationData(string companyFolder, string applicationFolder) : this(companyFolder, applicationFolder, false) { }

        /// <summary>
        /// Initiates an object model for the application data folder 
        /// </summary>
        /// <param name="companyFolder"></param>
        /// <param name="applicationFolder"></param>
        /// <param name="allUsers">Indicates wether this object applies to all users(true) or current user(false)</param>
        public CommonApplicationData(string companyFolder, string applicationFolder, bool allUsers)
        {
            this.applicationFolder = applicationFolder;
            this.companyFolder = companyFolder;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// Returns the path to the current application folder
        /// </summary>
        public string ApplicationFolderPath
        {
            get
            {
                // Example: with C:\ProgramData, company X and product Y this is
                // C:\ProgramData\X\Y.
                return Path.Combine(CompanyFolderPath, applicationFolder);
            }
        }
        /// <summary>
        /// Returns the path to the company folder
        /// </summary>
        public string CompanyFolderPath
        {
            get
            {
                return Path.Combine(directory, companyFolder);
            }
        }

        #endregion
        
        #region Public methods
        /// <summary>
        /// Creates the company folder and application folder where needed
        /// </summary>
        public void CreateFolders(bool allUsers)
        {
            DirectoryInfo di;
            System.Security.AccessControl.DirectorySecurity ds;
            System.Security.AccessControl.AccessRule ar;
            System.Security.Principal.SecurityIdentifier builtinUsers = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid,null);
            
            if (!Directory.Exists(CompanyFolderPath))
            {
                di = Directory.CreateDirectory(CompanyFolderPath);
                ds = di.GetAccessControl();
                // Without inheritance flags this rule covers the company folder alone, not its
                // contents.
                ar = new System.Security.AccessControl.FileSystemAccessRule(builtinUsers, System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.AccessControlType.Allow);
                bool dummy;
                ds.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, ar, out dummy);
                di.SetAccessControl(ds);
                
            }
            else
            {
                using (FileStream fs = File.Open("C:\\err.txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(CompanyFolderPath + " gia' esistente!");
                        sw.Close();
                    }
                }
            }
            
            if (!Directory.Exists(ApplicationFolderPath))
            {
                di = Directory.CreateDirectory(ApplicationFolderPath);
                if (allUsers)
                {
                    ds = di.GetAccessControl();
                    // Container and object inheritance pass Modify down to every subfolder and
                    // file inside the application folder.
                    ar = new System.Security.AccessControl.FileSystemAccessRule(builtinUsers, System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    bool dummy;
                    ds.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, ar, out dummy);
                    di.SetAccessControl(ds);
                    
                }
            }
            else
            {
                using (FileStream fs = File.Open("C:\\err.txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(ApplicationFolderPath + " gia' esistente!");
                        sw.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Modifies the security of the company folder and application folder where needed
        /// </summary>
        /// <param name="allUsers"></param>
        public void ModifyFolders(bool allUsers)
        {
            DirectoryInfo di;
            System.Security.AccessControl.DirectorySecurity ds;
            System.Security.AccessControl.AccessRule ar;
            System.Security.Principal.SecurityIdentifier builtinUsers = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);

                // The company folder must already exist, since GetAccessControl throws otherwise
                // and OnAfterInstall swallows that.
                di = new DirectoryInfo(CompanyFolderPath);
                ds = di.GetAccessControl();
                ar = new System.Security.AccessControl.FileSystemAccessRule(builtinUsers, System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.AccessControlType.Allow);
                bool dummy;
                // Add merges these rights into any allow rule the group already holds on the
                // folder.
                ds.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, ar, out dummy);
                di.SetAccessControl(ds);

                // The inheriting rule goes on the company folder again, so Modify reaches the
                // application folder and everything below it.
                di = new DirectoryInfo(CompanyFolderPath);
                if (allUsers)
                {

                    ds = di.GetAccessControl();

                    ar = new System.Security.AccessControl.FileSystemAccessRule(builtinUsers, System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    ds.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, ar, out dummy);
                    di.SetAccessControl(ds);
                }


        }

        /// <summary>
        /// Returns a string representation of the path to the application folder
        /// with current user's application data.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.ApplicationFolderPath;
        }
#endregion

    }
    #endregion

}
