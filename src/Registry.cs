/*
 * Keeps the add-in's per-user settings (base directory, current configuration name, DWG export
 * directory and DWG name rule) as string values under one key in HKEY_CURRENT_USER. Each public
 * method opens the key lazily through open(), reads or writes one value, then calls close(), so
 * the key is held only for one call. open() writes fresh defaults when the key is missing or its
 * base directory lies under the machine-wide common application data folder, and otherwise reopens
 * the existing key for writing. getConfiguration hands the stored base directory and configuration
 * name to ReviToDWG_App and its config manager.
 */
using System;
using Microsoft.Win32;

namespace RevitToDWG
{
    public class Registry
    {
        private const string RegBaseKey = "Software\\Example Vendor\\RevitToDWG";
        private const string CURRENT_CONFIGURATION_NAME = "CurrConfiguration";
        private const string BASE_DIRECTORY = "BaseDir";
        private const string DWG_DIRECTORY = "CurExportDir";
        private const string DWG_NAME_RULE = "DwgNameRule";
        /// <summary>
        /// Null means closed; open() fills it and close() resets it, so the next open() reads the
        /// registry again.
        /// </summary>
        private RegistryKey regKey ;

        public Registry()
        {
            this.regKey = null ;
        }

        private bool open()
        {
            if (this.regKey == null)
            {
                //HKEY_CURRENT_USER
                this.regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegBaseKey);
                // Starts true when the key is missing; it can also become true below if the stored
                // base directory is under the common folder.
                bool createNewConfig = this.regKey == null;

                //Check for invalid in old standard ConfigFile Folder in CommonApplicationData
                if (!createNewConfig)
                {
                    string standardConfigFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    string curConfigFolder =this.regKey.GetValue(BASE_DIRECTORY).ToString();

                    if (curConfigFolder.Length >= standardConfigFolder.Length)
                    {
                        // Case-insensitive prefix test: with the common folder at C:\ProgramData,
                        // a stored base directory of c:\programdata\RevitToDWG matches, so the
                        // defaults are rewritten to point at the user's roaming folder.
                        if (curConfigFolder.Substring(0, standardConfigFolder.Length).ToUpper().CompareTo(standardConfigFolder.ToUpper()) == 0)
                        {
                            //Not existing User-SubKey
                            createNewConfig = true;
                        }
                    }
                }

                if (createNewConfig)
                {
                    string baseDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Autodesk\\Revit\\RevitToDWG";

                    // The read-only key of an old setting is closed before the writable one is made.
                    if (this.regKey != null) this.regKey.Close();
                    this.regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegBaseKey);

                    if (this.regKey == null)
                    {
                        Utils.MsgForm("CANT_CREATE_HKCU");
                        return false;
                    }
                  
                    this.regKey.SetValue(BASE_DIRECTORY, baseDir);

                    //Save current Configuration
                    string curConfig;
                    string lang = ReviToDWG_App.RevitLanguage;

                    // A Revit language name containing "German" selects ON_6240_4; any other
                    // language, including an empty name, selects AIA.
                    if (lang.IndexOf("German") > -1)
                        curConfig = "ON_6240_4";
                    else
                        curConfig = "AIA";

                    string dwgDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                  
                    
 
                    this.regKey.SetValue(BASE_DIRECTORY, baseDir);
                    this.regKey.SetValue(CURRENT_CONFIGURATION_NAME, curConfig);
                    // The default export directory is the local application data folder plus
                    // \Temp.
                    dwgDir += "\\Temp";
                    this.regKey.SetValue(DWG_DIRECTORY, dwgDir);

                }
                else
                {
                    this.regKey.Close();
                    // OpenSubKey above gave a read-only key, so the existing key is reopened
                    // through CreateSubKey to make later SetValue calls possible.
                    this.regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegBaseKey);
                }
            }
            return true; 
        }
        public void close()
        {
            if (this.regKey != null)
            {
                this.regKey.Close();
                this.regKey = null;
            }
        }
        /// <summary>
        /// Returns "" when the key cannot be opened; a missing value is written back with the
        /// default, so the next read finds it stored.
        /// </summary>
        private String get(String key, String defaultValue)
        {
            if (!this.open()) return "";

            Object v = this.regKey.GetValue(key);
            
            if( v == null )
            {
                this.regKey.SetValue(key, defaultValue);
                return defaultValue;
            }
            else
                return v.ToString() ;
        }
        private void set(String key, String value)
        {
            
            this.open();
 
            if( this.regKey == null ) return ;
            this.regKey.SetValue( key, value );
     
        }




        public bool getConfiguration()
        {
            ReviToDWG_App.setBaseDir(this.get(BASE_DIRECTORY, ""));
            ReviToDWG_App.configManager.setCurrentConfigName(this.get(CURRENT_CONFIGURATION_NAME, ""));
            this.close(); 
            // Checked after the key is closed, since the config directory is derived from the
            // values just handed over.
            if (ReviToDWG_App.configManager.getConfigDir() == "")
            {
                Utils.MsgForm("MSG_NO_CONF_DIR");
                return false;
            }
            else
                return true;
            
        }
        public void SaveBaseDir()
        {
            this.set(BASE_DIRECTORY, ReviToDWG_App.getBaseDir());
            this.close();
        }
        public void SaveCurConfig()
        {
            this.set(CURRENT_CONFIGURATION_NAME, ReviToDWG_App.configManager.getCurrentConfigName());
            this.close();
        }
        public bool getDwgDir(ref string DwgDir)
        {
            DwgDir = this.get(DWG_DIRECTORY, "");
            this.close(); 
            // True only for a non-empty stored directory; a freshly written default of "" gives
            // false.
            return (DwgDir.Length > 0) ;
        }
        public void SaveDwgDir(string dir)
        {
            this.set(DWG_DIRECTORY, dir);
            this.close();
        }
        public string getDwgNameRule( )
        {
            string rule  = get(DWG_NAME_RULE, ""); ;
           
            this.close();
            return rule ;

        }
        public void SaveDwgNameRule( string rule )
        {
            this.set(DWG_NAME_RULE, rule); 
  
            this.close();
        }
    }
}
