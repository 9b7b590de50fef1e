/*
 * Works out which patches in an XML catalogue apply to this machine and to a given device, and
 * whether each patch is already installed. GetSystemSupportedPatches keeps enabled Patch elements
 * that pass the OS, language and version checks and stores their IDs. GetDeviceSupportedPatches
 * reloads the catalogue, keeps the stored IDs whose device rules match, and turns each into a
 * PatchInstaller. IsPatchInstalled checks a patch's Installed block against the registry and then
 * the file system, expanding environment tokens in file paths. Most methods catch exceptions and
 * return false or return early, so a malformed catalogue usually gives fewer patches rather than
 * an error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using Microsoft.Win32;
using NLog;

namespace BrivoDor.Model
{
    public class PatchManager
    {
        /// <summary>
        /// One logger is shared by all instances; every method writes an entry naming itself on
        /// entry, which traces the call path through the checks.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Each call to GetSystemSupportedPatches replaces this with a new list, so it holds only
        /// the IDs from the latest call, in the order they appear in the catalogue.
        /// </summary>
        public List<string> supportedPatchIdList;
        /// <summary>
        /// Tokens that ReplaceSystemPath substitutes into file paths, in this order. They are
        /// lowercase because the path is lowercased before substitution and string.Replace matches
        /// case exactly.
        /// </summary>
        private List<string> m_EnvironmentStringList;

        /// <summary>
        /// Fills the token list. ReplaceSystemPath walks it in insertion order, so %programfiles%
        /// is handled before %programfiles(x86)%; the two tokens cannot clash because
        /// "%programfiles%" is not a substring of "%programfiles(x86)%".
        /// </summary>
        public PatchManager()
        {
            m_EnvironmentStringList = new List<string>();
            m_EnvironmentStringList.Add("%appdata%");
            m_EnvironmentStringList.Add("%programdata%");
            m_EnvironmentStringList.Add("%programfiles%");
            m_EnvironmentStringList.Add("%programfiles(x86)%");
            m_EnvironmentStringList.Add("%homedrive%");
            m_EnvironmentStringList.Add("%systemdrive%");
            m_EnvironmentStringList.Add("%systemroot%");
            m_EnvironmentStringList.Add("%temp%");
            m_EnvironmentStringList.Add("%windir%");
            m_EnvironmentStringList.Add("%modelname%");
        }

        /// <summary>
        /// Returns true when the file loads and the loop ends without an exception, even if no
        /// patch matches; an empty supportedPatchIdList then means nothing qualified. If the file
        /// fails to load or a check throws, it returns false, and the list keeps any IDs added
        /// before the failure.
        /// </summary>
        public bool GetSystemSupportedPatches(string patchFileName)
        {
            logger.Log(LogLevel.Info, "Fun:GetSystemSupportedPatches");
            // The list is created before the try block, so callers see an empty list rather than
            // the previous result if Load throws.
            supportedPatchIdList = new List<string>();
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(patchFileName);


                //Find patches with appropriate enabled tag
                XmlNodeList nodeList = xmlDoc.SelectNodes("//Patch");
                if (nodeList == null)
                {
                    return false;
                }

                foreach (XmlNode node in nodeList)
                {

                    XmlAttributeCollection attributes = node.Attributes;
                    // A node without attributes cannot carry Enabled or ID, so it is skipped.
                    if (attributes == null) continue;
                    //Check whether enabled or not...
                    XmlNode enabled = attributes.GetNamedItem("Enabled");
                    logger.Log(LogLevel.Info, "Logging , Enabled={0}", enabled);
                    if (enabled == null) continue;
                    // Enabled must read "true" in any case ("TRUE", "True"). The File and Registry
                    // checks instead expect "yes", so each level of the catalogue uses its own
                    // word.
                    if (!(enabled.InnerText.ToLower().CompareTo("true") == 0)) continue;
                    //Check whether ID matches with our requirement...
                    XmlNode Id = attributes.GetNamedItem("ID");
                    if (Id == null) continue;
                    logger.Log(LogLevel.Info, "Logging , PID={0}", Id.Value);
                    // The three filters run in this order and stop at the first failure.
                    // IsSupportedLanguage and IsSupportedPsdrVersion rethrow their exceptions,
                    // which the catch below turns into a false result for the whole call.
                    if (!IsSupportedOS(node)) continue;
                    if (!IsSupportedLanguage(node)) continue;
                    if (!IsSupportedPsdrVersion(node)) continue;
                  
                    logger.Log(LogLevel.Info, "Logging , PID={0}", Id.Value);
                    // Id.Value is the attribute's text, so duplicate IDs in the catalogue give
                    // duplicate entries here.
                    supportedPatchIdList.Add(Id.Value);

                    //Add all to the PAtchList is the global data
                    GlobalDataHandler.supportedPatchList = supportedPatchIdList;

                }//foreach

            }
            catch (Exception e)
            {
                string strMessage = e.Message;
		// Any failure, including a file that cannot be read or is not well-formed XML, ends up
		// here and returns false.
		return false;
            }
            return true;
        }
        //PatchId node is sent
        private bool IsSupportedOS(XmlNode pNode)
        {
            logger.Log(LogLevel.Info, "Fun:IsSupportedOS");
	    // A single SystemInfo serves both the general OS lookup and the Win10 lookup below.
	    SystemInfo wsOSInfo = new SystemInfo();
            try
            {
                XmlNode pSupportedOSListNode = pNode.SelectSingleNode("SupportedOS");
                if (pSupportedOSListNode == null)
                {
                    return false;
                }

                XmlAttributeCollection supportedOSListAttrCol = pSupportedOSListNode.Attributes;
                if (supportedOSListAttrCol == null)
                {
                    return false;
                }

                XmlNode pAllNode = supportedOSListAttrCol.GetNamedItem("All");
                if (pAllNode == null)
                {
                    return false;
                }
                //Same for all OS versions
                if (pAllNode.InnerText.ToLower().CompareTo("yes") == 0)
                {
                    return true;
                }
                // The OS version is lowercased so that the case-insensitive match below works
                // against the lowercased child text.
                string csOSVersion = wsOSInfo.GetOSVersion().ToLower();
                logger.Log(LogLevel.Info, "Installed OSVersion , PID={0}", csOSVersion);
                if (csOSVersion == null)
                {
                    return false;
                }
                XmlNodeList pChildList = pSupportedOSListNode.ChildNodes;
                foreach (XmlNode childNode in pChildList)
                {
                    logger.Log(LogLevel.Info, "OS Version From XML, PID={0}", childNode.InnerText);
                    string supportedString = childNode.InnerText;
                    // First test: the child text, lowercased, must equal the lowercased OS version
                    // exactly. Partial matches do not count.
                    if (supportedString.ToLower().CompareTo(csOSVersion) == 0)
                    {
                        return true;
                    }
                    else
                    {
                       
                        // Second test, for Win10 entries only: the "Win10" check and the
                        // comparison with GetWin10Version use the original case. For example, an
                        // entry "Win10" passes only if GetWin10Version returns exactly "Win10".
                        if (supportedString.Contains("Win10"))
                        {
                            string str=wsOSInfo.GetWin10Version();
                            if (supportedString.CompareTo(str) == 0)
                            {
                                logger.Log(LogLevel.Info,string.Format( "OS Version From XML matches with win10 version= {0}",str));
                                return true;
                            }
                            else
                                logger.Log(LogLevel.Info, string.Format("OS Version From XML = {0} does not matches with win10 version= {1}", supportedString, str));

                        }
	    }
                }
            }
            catch (Exception e) //Not acceptable
            {
                // Any exception while reading the node or querying the OS counts as unsupported.
                string strException = e.Message;
                return false;
            }
            //Not present in the OS List
            return false;
        }//IsSupportedOS


        /// <summary>
        /// Same layout as IsSupportedOS: a SupportedLanguage child with an All attribute. All="yes"
        /// accepts everything. Otherwise a Lang child (name compared in any case) must have text
        /// found inside the language ID string.
        /// </summary>
        private bool IsSupportedLanguage(XmlNode pNode)
        {
            logger.Log(LogLevel.Info, "Fun:IsSupportedLanguage");
            try
            {
                XmlNode pSupportedLanguageListNode = pNode.SelectSingleNode("SupportedLanguage");
                if (pSupportedLanguageListNode == null)
                {
                    return false;
                }

                XmlAttributeCollection supportedLanguageListAttrCol = pSupportedLanguageListNode.Attributes;
                if (supportedLanguageListAttrCol == null)
                {
                    return false;
                }

                XmlNode pAllNode = supportedLanguageListAttrCol.GetNamedItem("All");
                if (pAllNode == null)
                {
                    return false;
                }
                //Same for all languages
                if (pAllNode.InnerText.ToLower().CompareTo("yes") == 0)
                {
                    return true;
                }
                
                // Children with other names, such as comments or text nodes, fail the name check
                // and are ignored.
                foreach (XmlNode childNode in pSupportedLanguageListNode.ChildNodes)
                {
                    if (childNode.Name.ToLower().CompareTo("lang") == 0)
                    {
                        // A new XMLHandler is created for each Lang child, so the language ID is
                        // fetched again on every iteration.
                        XMLHandler YmlParser = new XMLHandler();

                        String csLangID = YmlParser.GetLangId();
                        // This is a substring test: the patch qualifies if the child's text
                        // appears anywhere in csLangID, not only when the two are equal.
                        if (csLangID.Contains(childNode.InnerText))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike IsSupportedOS, errors are rethrown here, so GetSystemSupportedPatches
                // stops its whole loop and returns false.
                throw;
            }
            return false;
        }//IsSupporedLanguage


        /// <summary>
        /// The logic of the All attribute is inverted compared with the OS and language checks. Any
        /// value other than "no" (in any case), including "yes" or an unexpected word, accepts
        /// every version. Only All="no" makes the Version children count.
        /// </summary>
        private bool IsSupportedPsdrVersion(XmlNode pNode)
        {
            logger.Log(LogLevel.Info, "Fun:IsSupportedPsdrVersion");
            try
            {
                XmlNode pSupportedVerNode = pNode.SelectSingleNode("PSDrVersion");
                if (pSupportedVerNode == null)
                {
                    return false;
                }
                XmlAttributeCollection psdrVersionAttrCol = pSupportedVerNode.Attributes;
                if (psdrVersionAttrCol == null)
                {
                    return false;
                }
                XmlNode pAllNode = psdrVersionAttrCol.GetNamedItem("All");
                if (pAllNode == null)
                {
                    return false;
                }
                //Same for all versions
                if (pAllNode.InnerText.ToLower().CompareTo("no") != 0) return true;
                XmlNodeList pChildList = pSupportedVerNode.ChildNodes;
                foreach (XmlNode childNode in pChildList)
                {
                    // Only children named "version" (any case) are compared. The file version is
                    // read again for each one.
                    if (childNode.Name.ToLower().CompareTo("version") != 0) continue;
                    string supportedString = childNode.InnerText;
                    string wsPSDrFileVersion = GlobalMethodHandler.GetFileVersionData();
                    logger.Log(LogLevel.Info, "PSDrVersion, PID={0}", wsPSDrFileVersion);
                    int index = wsPSDrFileVersion.LastIndexOf(".");
                    String data = wsPSDrFileVersion.Substring(0, index);
                    int latestIndex = data.LastIndexOf(".");
                    // If the file version has fewer than two dots, LastIndexOf gives -1 and
                    // Substring throws. The catch then rethrows the exception to
                    // GetSystemSupportedPatches.
                    string csPSDrVersion = data.Substring(0, latestIndex);
                    logger.Log(LogLevel.Info, "PSDrVersion From XML, PID={0}", csPSDrVersion);
                    if (csPSDrVersion.CompareTo(supportedString) == 0)
                    {
                        return true;
                    }
                }//foreach
            }
            catch (Exception e)
            {
                // As in IsSupportedLanguage, the exception goes up and ends the whole filtering
                // pass.
                throw;
            }
            //Not present in the version list
            return false;
        }//IsSupportedPSDrVersion




        /// <summary>
        /// Looks up the patch by ID and reads its Installed block. If the Registry check passes,
        /// the File check is skipped. Otherwise the File check decides. If neither block exists or
        /// neither passes, the result is false.
        /// </summary>
        public bool IsPatchInstalled(string patchFileNaem, string patchID, DeviceDetails deviceDetails)
        {
            logger.Log(LogLevel.Info, "Fun:IsPatchInstalled");
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(patchFileNaem);
                // The ID is inserted into the XPath as it is. An ID containing an apostrophe makes
                // the expression invalid, and the resulting exception becomes false below.
                string queryString = "/PSDRPatchInstaller/Patches/Patch[@ID='" +
                                     patchID + "']";
                logger.Log(LogLevel.Info, "QueryString={0}", queryString);
                XmlNode patchNode = xmlDoc.SelectSingleNode(queryString);
                if (patchNode == null)
                {
                    return false;
                }
                XmlNode installedNode = patchNode.SelectSingleNode("Installed");
                if (installedNode == null)
                {
                    return false;
                }

                // Both checks are tried in turn, so a passing Registry or File block alone makes
                // the result true.
                XmlNode psRegistryNode = installedNode.SelectSingleNode("Registry");
                if (psRegistryNode != null)
                {
                    if (true == IsPatchInstalledCheckInRegistry(psRegistryNode))
                    {
                        return true;
                    }
                }

                XmlNode psFileNode = installedNode.SelectSingleNode("File");
                if (psFileNode != null)
                {
                    if (true == IsPatchInstalledCheckInFile(psFileNode, deviceDetails))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // A load, XPath or check failure counts as not installed.
                return false;
            }
            return false;
        }//IsPatchInstalled


        /// <summary>
        /// Reads a File rule from the catalogue. The rule has a required name element, which may be
        /// chosen per OS, and optional version, ModifyDate and Size limits. The name's Action
        /// attribute picks a branch. Some actions return at once; the others fall through to
        /// compare the limits with the actual file. Any exception returns false.
        /// </summary>
        private bool IsPatchInstalledCheckInFile(XmlNode pFile, DeviceDetails deviceDetails)
        {
            logger.Log(LogLevel.Info, "Fun:IsPatchInstalledCheckInFile");
            string csAction = null;
            string csFile = null;
            string csMin = null;
            string csMax = null;
            string csModifyDateXML = null;
            string csModifyAction = null;
            string csSizeInXML = null;
            string csSizeAction = null;
            bool bFileExists = false;
            try
            {
                XmlAttributeCollection fileAttrColl = pFile.Attributes;
                if (fileAttrColl == null)
                {
                    return false;
                }
                XmlNode enabled = fileAttrColl.GetNamedItem("Enabled");

                if (enabled == null)
                {
                    return false;
                }
                // Enabled must be "yes" here, unlike the "true" used on Patch elements.
                if (enabled.InnerText.ToLower().CompareTo("yes") != 0)
                {
                    return false;
                }
		//Folowing block executed to get the lates file path for os to mt  ril files 
                XmlNode childNode = fileAttrColl.GetNamedItem("OSSpecific");
                string strNameNodeQuery;
                if (childNode.InnerText.ToLower().CompareTo("yes") == 0)
                {
                    SystemInfo OSInfo = new SystemInfo();
                    var strOSVersion = OSInfo.GetOSVersion();
                    if (strOSVersion == null)
                    {
                        return false;
                    }
                    // With OSSpecific="yes", the name element is chosen by its OS attribute. For
                    // example, OS version "Win7" gives the query name[@OS='Win7'], and the OS
                    // attribute must match that text exactly.
                    strNameNodeQuery = "name" + "[@OS='" +
                                       strOSVersion + "']";
                }
                else
                {
                    strNameNodeQuery = "name";
                }
		//this block ends here
		//query string for the file attribute, it can be file name , version , size ,modified date.
                logger.Log(LogLevel.Info, "QueryString={0}", strNameNodeQuery);
                XmlNode nameNode = pFile.SelectSingleNode(strNameNodeQuery); //filname
                if (nameNode == null)
                {
                    return false;
                }

                // The Action attribute on the name element is required in practice. If it is
                // missing, GetNamedItem returns null, and reading Value throws into the catch.
                csAction = nameNode.Attributes.GetNamedItem("Action").Value;
                logger.Log(LogLevel.Info, "Action={0}", csAction);
                // The path is lowercased before token substitution, because the tokens in
                // m_EnvironmentStringList are lowercase and Replace matches case exactly.
                csFile = nameNode.InnerText.ToLower(); // file name from xml
                logger.Log(LogLevel.Info, "FileName={0}", csFile);
                string strModelName = deviceDetails.csModelName;
                logger.Log(LogLevel.Info, "ModelName={0}", strModelName);

                // A model name that does not already contain "IXVEVO" gets "IXVEVO " prepended
                // before it replaces %modelname% in the path.
                if (-1 == strModelName.IndexOf("IXVEVO", 0))
                {
                    // For example, "Foo 200" becomes "IXVEVO Foo 200". The IndexOf check stops the
                    // prefix being added twice. This string replaces %modelname% in the path.
                    strModelName = strModelName.Insert(0, "IXVEVO" + " ");
                }
                //Replacing the environment string with the environment path.  i.e ..%appdata% with c:\user\loginname\appdat\local\hp
                ReplaceSystemPath(ref csFile, strModelName);
                logger.Log(LogLevel.Info, "FilePath={0}", csFile);

                XmlNode versionNode = pFile.SelectSingleNode("version"); //version
                if (versionNode != null)
                {
                    // Min and max are optional. When a value is missing it stays null, and the
                    // version check below treats it as absent.
                    XmlNode minNode = versionNode.SelectSingleNode("min");
                    if (minNode != null)
                    {
                        csMin = minNode.InnerText;
                    }
                    logger.Log(LogLevel.Info, "MinVersionXML:={0}", csMin);
                    XmlNode maxNode = versionNode.SelectSingleNode("max");
                    if (maxNode != null)
                    {
                        csMax = maxNode.InnerText;
                    }
                    logger.Log(LogLevel.Info, "MaxVersionXML:={0}", csMax);
                }
                XmlNode modifyDateNode = pFile.SelectSingleNode("ModifyDate");
                if (modifyDateNode != null)
                {
		    //gets the modidied date string from xml then add it to csModifyDateXML
                    String strModifydatexml = modifyDateNode.InnerText;
                    logger.Log(LogLevel.Info, "ModifyDateXML:={0}", strModifydatexml);
                    csModifyDateXML = strModifydatexml;
                    //get teh actio of modidiedato from xml for and add it to csModifyAction
                    XmlAttributeCollection createDateAttColl = modifyDateNode.Attributes;
                    if (createDateAttColl != null)
                    {
                        // An Action attribute on ModifyDate is needed once the element has any
                        // attributes. If it is missing, reading InnerText on null throws and the
                        // whole check returns false.
                        csModifyAction = createDateAttColl.GetNamedItem("Action").InnerText;
                    }
                    logger.Log(LogLevel.Info, "ModifyDateXML Action:={0}", csModifyAction);
                }

                XmlNode sizeNode = pFile.SelectSingleNode("Size");
                if (sizeNode != null)
                {
                    csSizeInXML = sizeNode.InnerText;
                    logger.Log(LogLevel.Info, "SizeInXML :={0}", csSizeInXML);
                    XmlAttributeCollection sizeAttColl = sizeNode.Attributes;
                    if (sizeAttColl != null)
                    {
                        // The same rule applies to Size: with attributes present but no Action
                        // attribute, this line throws and the check returns false.
                        csSizeAction = sizeAttColl.GetNamedItem("Action").InnerText;
                    }
                    logger.Log(LogLevel.Info, "SizeInXML Action:={0}", csSizeAction);
                }

                // A directory at the path counts as existing too, so a rule can point at a folder.
                bFileExists = File.Exists(csFile) || Directory.Exists(csFile);

                if (csAction.CompareTo("Run if port WSD") == 0)
                {
                    string wsConnectionType = null;
                    string wsPortMonitor = null;
                    GetPrinterStatusInfo(deviceDetails.csPort, ref wsConnectionType, ref wsPortMonitor);
                    // GetPrinterStatusInfo sets the port monitor to "Unknown", which never equals
                    // "wsd", so this action returns true for any port.
                    return (wsPortMonitor.CompareTo("wsd") != 0);
                }
                else if (csAction.CompareTo("Run if missing") == 0)
                {
                    // For "Run if missing", the result is simply whether the path exists. No
                    // version, date or size limits are checked.
                    return bFileExists;
                }//ifMissing

                else if (csAction.CompareTo("Run if exists") == 0)
                {
                    if (!bFileExists)
                    {
                        // For "Run if exists", a missing path returns true at once. An existing
                        // path falls through to the limit checks, as do unrecognised actions.
                        return true;
                    }
                }//ifExists

                //checks with file version and modified - date and size which ever mentioned in xml other wise it will return true 
                SystemInfo wsOSInfo = new SystemInfo();

                logger.Log(LogLevel.Info, "OS", wsOSInfo.GetOSVersion());


                // GetVersionInfo throws if the path does not exist, for example after "Run if
                // exists" fell through with a folder that is gone. The catch then returns false.
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(csFile);

                logger.Log<FileVersionInfo>(LogLevel.Info, "File Version:{0}", myFileVersionInfo);

                string csFileVersion = String.Format("{0}.{1}.{2}.{3}",
                    myFileVersionInfo.FileMajorPart,
                    myFileVersionInfo.FileMinorPart,
                    myFileVersionInfo.FileBuildPart,
                    myFileVersionInfo.FilePrivatePart);

                logger.Log(LogLevel.Info, "fileversion of" + csFile, csFileVersion);
                string csFileVersionData = string.Empty;
                bool bMinDataPresent = false;
                bool bMaxDataPresent = false;
                bool bMinVersionSatisfied = false;
                bool bMaxVersionSatisfied = false;
                bool bFileVersionSatisfied = false;
                //file version from version got file
                csFileVersionData = csFileVersion.ToString();
                if (!string.IsNullOrEmpty(csMin)) //version from XML
                {
                    bMinDataPresent = true;
                    bMinVersionSatisfied = VersionComparision(csFileVersionData, csMin);
                }
                //checking version from version got file
                if (string.IsNullOrEmpty(csMax))
                {
                    // With no max, the result depends on the min check alone. With neither bound,
                    // it stays false, and bMinDataPresent stays false, so the version check does
                    // not count in the final result.
                    bMaxVersionSatisfied = bMinVersionSatisfied;
                }
                else
                {
                    bMaxVersionSatisfied = !VersionComparision(csFileVersionData, csMax);
                    if (false == bMinDataPresent)
                    {
                        // A max alone still marks version data as present, so the final
                        // combination uses the max result even with no min.
                        bMinDataPresent = true;
                        bMaxVersionSatisfied = bMaxVersionSatisfied;
                    }
                    else
                    {
                        bMaxVersionSatisfied = bMinVersionSatisfied & bMaxVersionSatisfied;
                    }
                }
                if (true == bMinDataPresent && string.IsNullOrEmpty(csFileVersion))
                {
                    bMaxVersionSatisfied = false;
                }
                //bFile version satisfied will gets the true / false based on version got file 
                bFileVersionSatisfied = bMaxVersionSatisfied;
		//if the required field is not met it will return true
                bool bModifyDateSatisfied = false;
                bool bMinModifyDateDataPresent = false;
                if (!string.IsNullOrEmpty(csModifyDateXML))
                {
                    bMinModifyDateDataPresent = true;
                    // Only the calendar date is compared. The XML date must be in dd/MM/yyyy form;
                    // any other text makes ParseExact throw, and the check returns false.
                    DateTime modifyDate = File.GetLastWriteTime(csFile);
                    string strModifydate = modifyDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    DateTime modifyDateXML = DateTime.ParseExact(csModifyDateXML, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    if (strModifydate != null)
                    {
                        if (csModifyAction.CompareTo("Run if later") == 0) //run if later
                        {
                            // "Run if later" counts as satisfied when the file is dated on or
                            // before the XML date. For example, a file from 01/03/2020 with XML
                            // "15/03/2020" passes.
                            bModifyDateSatisfied = (modifyDate.Date.CompareTo(modifyDateXML.Date) <= 0);
                        }
                        else if (csModifyAction.CompareTo("Run if earlier") == 0) //run if early
                        {
                            // "Run if earlier" is the mirror case: satisfied when the file is
                            // dated on or after the XML date. Any other action leaves
                            // bModifyDateSatisfied false.
                            bModifyDateSatisfied = (modifyDate.Date.CompareTo(modifyDateXML.Date) >= 0);
                        }
                    }
                    else
                    {
                        bModifyDateSatisfied = false;
                    }
                }

                bool bSizeSatisfied = false;
                bool bMinSizeDataPresent = false;
                if (!string.IsNullOrEmpty(csSizeInXML))
                {
                    bMinSizeDataPresent = true;
                    // The size in XML is read as hexadecimal. For example, "400" means 1024 bytes.
                    // Text that is not hex makes Convert throw, and the check returns false.
                    UInt32 sizeInXmlInHex = Convert.ToUInt32(csSizeInXML, 16);
                    FileInfo fi = new FileInfo(csFile);
                    string fileSize = fi.Length.ToString();
                    long fileSizeInBytes = fi.Length;
                    if (fileSize != null)
                    {
                        if (csSizeAction.CompareTo("Run if smaller") == 0) //run if smaller
                        {
                            // "Run if smaller" counts as satisfied when the file is at least the
                            // XML size. "Run if larger" below counts when it is at most that size.
                            // Other actions leave bSizeSatisfied false.
                            bSizeSatisfied = fileSizeInBytes >= sizeInXmlInHex;
                        }
                        else if (csSizeAction.CompareTo("Run if larger") == 0) //run if larger
                        {
                            bSizeSatisfied = fileSizeInBytes <= sizeInXmlInHex;
                        }
                    }
                    else
                    {
                        bSizeSatisfied = false;
                    }
                }


                bool bFinalResult = false;
                // Version and date results are combined with AND only when both kinds of data
                // exist. When only one exists, that one decides. When neither exists, the result
                // starts at false.
                if (true == bMinDataPresent & true == bMinModifyDateDataPresent)
                {
                    bFinalResult = (bFileVersionSatisfied & bModifyDateSatisfied);
                }
                else if (true == bMinDataPresent && true != bMinModifyDateDataPresent)
                {
                    bFinalResult = bFileVersionSatisfied;
                }
                else if (true != bMinDataPresent && true == bMinModifyDateDataPresent)
                {
                    bFinalResult = bModifyDateSatisfied;
                }
                if (true == bMinSizeDataPresent)
                {
                    // Size is OR-ed in, so a satisfied size limit makes the result true even when
                    // the version or date failed. For example, version failed and size passed
                    // gives true.
                    bFinalResult |= bSizeSatisfied;
                }
                return bFinalResult;
            }
            catch (Exception e)
            {
                string strMessage = e.Message;
                return false;
            }
        }//end of IsPatchInstalledCheckInFile

        /// <summary>
        /// Both outputs are set to "Unknown" whatever port is passed.
        /// </summary>
        private void GetPrinterStatusInfo(string csPort, ref string wsConnectionType, ref string wsPortMonitor)
        {
            logger.Log(LogLevel.Info, "Fun:GetPrinterStatusInfo");
            wsConnectionType = "Unknown";
            wsPortMonitor = "Unknown";
        }

        /// <summary>
        /// Replaces each token in list order. %modelname% becomes the given model name. On a 32-bit
        /// OS, %programfiles(x86)% takes the expansion of %programfiles%. On a 64-bit OS,
        /// %programfiles% takes the expansion of %programw6432%. Every other token, and these two
        /// in the other bitness, is expanded directly through the environment.
        /// </summary>
        private void ReplaceSystemPath(ref string csFilePath, string strModelName)
        {
            logger.Log(LogLevel.Info, "Fun:ReplaceSystemPath");
            SystemInfo wsOSInfo = new SystemInfo();
            string csPath = null;
            foreach (string csEnvString in m_EnvironmentStringList)
            {
                if (csEnvString.CompareTo("%modelname%") == 0)
                {
                    // The model name is inserted after the path was lowercased, so its original
                    // case is kept in the final path.
                    csFilePath = csFilePath.Replace(csEnvString, strModelName);
                }
                else if ((csEnvString.CompareTo("%programfiles(x86)%") == 0) &&
                         (false == wsOSInfo.Is64BitOperatingSystem))
                {
                    string csEnv = "%programfiles%";
                    if (GetEnvironmentPath(csEnv, ref csPath))
                    {
                        csFilePath =
                            csFilePath.Replace("%programfiles(x86)%", csPath);
                    }
                }
                else if ((csEnvString.CompareTo("%programfiles%") == 0) &&
                         (true == wsOSInfo.Is64BitOperatingSystem))
                {
                    string csEnv = "%programw6432%";
                    if (GetEnvironmentPath(csEnv, ref csPath))
                    {
                        csFilePath =
                            csFilePath.Replace("%programfiles%", csPath);
                    }
                }
                else if (GetEnvironmentPath(csEnvString, ref csPath))
                {
                    // ExpandEnvironmentVariables leaves an undefined variable as it is, so such a
                    // token is replaced by itself and the path stays unchanged.
                    csFilePath = csFilePath = csFilePath.Replace(csEnvString, csPath);
                }
            }
        }//ReplaceSystemPath()

        /// <summary>
        /// Expands one environment token into csPath. For a non-null token,
        /// ExpandEnvironmentVariables returns a string, so the result is true and the path may
        /// still hold the unexpanded token.
        /// </summary>
        private bool GetEnvironmentPath(string csEnvString, ref string csPath)
        {
            logger.Log(LogLevel.Info, "Fun:GetEnvironmentPath");
            csPath = System.Environment.ExpandEnvironmentVariables(csEnvString);
            if (csPath != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads key, name and data from an enabled Registry rule (Enabled="yes") and passes them
        /// to IsPresentInRegistry. Any exception, including one raised during the lookup, returns
        /// false.
        /// </summary>
        private bool IsPatchInstalledCheckInRegistry(XmlNode pRegistry)
        {
            logger.Log(LogLevel.Info, "Fun:IsPatchInstalledCheckInRegistry");
            string csKey = null;
            string csName = null;
            string csData = null;
            string csHKeyParent = null;
            try
            {
                XmlAttributeCollection registryAttrColl = pRegistry.Attributes;
                if (registryAttrColl == null)
                {
                    return false;
                }

                XmlNode enabled = registryAttrColl.GetNamedItem("Enabled");
                if (enabled == null)
                {
                    return false;
                }

                if (enabled.InnerText.ToLower().CompareTo("yes") != 0)
                {
                    return false;
                }

                XmlNode pKey = pRegistry.SelectSingleNode("key");
                if (pKey != null)
                {
                    csKey = pKey.InnerText;
                    logger.Log(LogLevel.Info, "Registry: Key={0}", csKey);
                    if (!string.IsNullOrEmpty(csKey))
                    {
                        // Splits a key such as "HKEY_LOCAL_MACHINE\Software\Foo" into the hive
                        // "HKEY_LOCAL_MACHINE" and the subkey "Software\Foo". A key with no
                        // backslash gives index -1, so Substring throws and the rule reports
                        // false.
                        int index = csKey.IndexOf(@"\");
                        string csTemp = null;
                        csTemp = csKey.Substring(0, index);
                        csTemp = csTemp.ToUpper();
                        // Only a first segment containing "HKEY" (after uppercasing) is taken as
                        // the hive. Otherwise csHKeyParent stays null and csKey keeps its full
                        // text.
                        if (-1 != csTemp.IndexOf("HKEY"))
                        {
                            csHKeyParent = csTemp;
                            csKey = csKey.Substring(index + 1, csKey.Length - (index + 1));
                        }
                    }
                }
                XmlNode pName = pRegistry.SelectSingleNode("name");
                if (pName != null)
                {
                    logger.Log(LogLevel.Info, "Registry: Name={0}", pName.InnerText);
                    csName = pName.InnerText;
                }

                XmlNode pData = pRegistry.SelectSingleNode("data");
                if (pData != null)
                {
                    csData = pData.InnerText;
                    logger.Log(LogLevel.Info, "Registry: Data={0}", pData.InnerText);
                }
                // Name and data are optional. A missing name makes IsPresentInRegistry check only
                // that the key exists.
                return IsPresentInRegistry(csHKeyParent, csKey, csName, csData);
            }
            catch (Exception e)
            {
                return false;
            }
        }//IsPatchInstalledCheckInRegistry


        /// <summary>
        /// Resolves the hive, opens the subkey, and then either returns whether the key exists (no
        /// value name) or compares the named value's text with csData.
        /// </summary>
        private bool IsPresentInRegistry(string csHKey, string csSubKey, string csName, string csData)
        {
            logger.Log(LogLevel.Info, "Fun:IsPresentInRegistry");
            RegistryKey hKey = null;
            RegistryKey hSubKey = null;
            ConvertToHKEY(csHKey, ref hKey);

            bool isPresent = GetRegistryKey(hKey, csSubKey, ref hSubKey);

            //if we just want the key to check then return immediatly
            if (!isPresent)
            {
                return false;
            }
            if (string.IsNullOrEmpty(csName))
            {
                return isPresent;
            }

            // The value is compared as text, so a DWORD value 1 matches data "1". The comparison
            // must be exactly equal: CompareTo returns 0 for equal text.
            string csSubKeyData = hSubKey.GetValue(csName).ToString();
            if (csSubKeyData == null)
            {
                return false;
            }
            if (csSubKeyData.CompareTo(csData) == 0)
            {
                return true;
            }
            return false;
        }//IsPresentInRegistry

        /// <summary>
        /// Passes the subkey lookup to GlobalMethodHandler, which sets hSubKey, and reports whether
        /// it returned a key.
        /// </summary>
        public bool GetRegistryKey(RegistryKey hHomeKey, string csSubKey, ref RegistryKey hSubKey)
        {
            logger.Log(LogLevel.Info, "Fun:GetRegistryKey");
            hSubKey = GlobalMethodHandler.CheckForRegistrySubKey(hHomeKey, csSubKey);
            if (hSubKey != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a hive name to its RegistryKey. The name must be an exact uppercase match, which
        /// holds after the caller's ToUpper. Any unrecognised name falls back to
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        public void ConvertToHKEY(string csKey, ref RegistryKey hKey)
        {
            logger.Log(LogLevel.Info, "Fun:ConvertToHKEY");
            if (csKey.CompareTo("HKEY_CLASSES_ROOT") == 0)
            {
                hKey = Registry.ClassesRoot;
                return;
            }
            if (csKey.CompareTo("HKEY_CURRENT_USER") == 0)
            {
                hKey = Registry.CurrentUser;
                return;
            }
            if (csKey.CompareTo("HKEY_LOCAL_MACHINE") == 0)
            {
                hKey = Registry.LocalMachine;
                return;
            }
            if (csKey.CompareTo("HKEY_USERS") == 0)
            {
                hKey = Registry.Users;
                return;
            }
            if (csKey.CompareTo("HKEY_PERFORMANCE_DATA") == 0)
            {
                hKey = Registry.PerformanceData;
                return;
            }
            if (csKey.CompareTo("HKEY_CURRENT_CONFIG") == 0)
            {
                hKey = Registry.CurrentConfig;
                return;
            }
            if (csKey.CompareTo("HKEY_DYN_DATA") == 0)
            {
                hKey = Registry.DynData;
                return;
            }
            hKey = Registry.LocalMachine;

        }

        /// <summary>
        /// Call after GetSystemSupportedPatches: for each ID in the given list, finds the Patch
        /// element and appends it to supportedPatchList if IsSupportedDevice accepts the device.
        /// The list is only appended to, never cleared. An exception stops the loop and returns
        /// false, keeping any entries already added.
        /// </summary>
        public bool GetDeviceSupportedPatches(DeviceDetails deviceDetails, string wsPatchFileName,
            List<string> systemSupportedPatchIdList, ref List<PatchInstaller> supportedPatchList)
        {
            logger.Log(LogLevel.Info, "Fun:GetDeviceSupportedPatches");
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(wsPatchFileName);
                foreach (string id in systemSupportedPatchIdList)
                {
                    // The path has no leading slash, so it is taken relative to the document node
                    // and starts at the root element PSDRPatchInstaller, as the absolute query in
                    // IsPatchInstalled does.
                    string queryString = "PSDRPatchInstaller/Patches/Patch[@ID='" +
                                         id + "']";
                    XmlNode patchNode = xmlDoc.SelectSingleNode(queryString);
                    if (patchNode == null) continue;
                    // Get all supported products
                    if (!IsSupportedDevice(deviceDetails, patchNode)) continue;
                    // Add node to List
                    AddNodeToPatchList(patchNode, supportedPatchList, deviceDetails);
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A SupportedDeviceType child is required. All="yes" accepts any device. Otherwise each
        /// child whose Type attribute contains the device type is checked.
        /// PatchForSingleProduct="no" on that child accepts the device at once; otherwise its
        /// Device entries must match.
        /// </summary>
        public bool IsSupportedDevice(DeviceDetails deviceDetails, XmlNode pNode)
        {
            logger.Log(LogLevel.Info, "Fun:IsSupportedDevice");
            try
            {
                XmlNode pSupportedListNode = pNode.SelectSingleNode("SupportedDeviceType");
                    // check if supports for the given node.
                if (pSupportedListNode == null)
                {
                    return false;
                }

                XmlAttributeCollection supportedListAttrCol = pSupportedListNode.Attributes;
                if (supportedListAttrCol != null)
                {
                    // A missing All attribute makes this line throw. The catch below then swallows
                    // the exception, and the method returns false, so the attribute is effectively
                    // required.
                    string csData = supportedListAttrCol.GetNamedItem("All").InnerText.ToLower();
                    if (csData.CompareTo("yes") == 0)
                    {
                        return true;
                    }
                }

                // Get device types for the given patch
                foreach (XmlNode childNode in pSupportedListNode.ChildNodes)
                {
                    XmlAttributeCollection devicesAttrCol = childNode.Attributes;
                    if (devicesAttrCol == null) continue;
                    XmlNode pType = devicesAttrCol.GetNamedItem("Type");
                    logger.Log(LogLevel.Info, "Device Type XML:{0}", pType);
                    if (pType == null) continue;
                    string csDeviceTypeString = pType.InnerText;
                    logger.Log(LogLevel.Info, "Device Type :{0}", deviceDetails.csDeviceType);
                    // This is a substring test. For example, Type "Laserjet,Scanjet" matches a
                    // device type of "Scanjet". An empty device type matches any Type, because
                    // IndexOf("") returns 0.
                    if (csDeviceTypeString.IndexOf(deviceDetails.csDeviceType) == -1) continue;
                    XmlNode pSigleProductNode = devicesAttrCol.GetNamedItem("PatchForSingleProduct");
                    if (pSigleProductNode != null)
                    {
                        string csData = pSigleProductNode.InnerText.ToLower();
                        logger.Log(LogLevel.Info, "PatchForSingleProduct={0}", csData);
                        if (csData.CompareTo("no") == 0)
                        {
                            return true;
                        }
                    }
                    // The loop continues to the next child if this one's Device entries do not
                    // match, so any matching child is enough.
                    if (CheckDeviceSupportWithDetails(deviceDetails, childNode))
                    {
                        return true;
                    }
                } //Foreach
            }
            catch (Exception e)
            {
                string Message = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Looks through the Device children of one device-type node. A Device matches if its PID,
        /// Modelname or ProductNumber text contains the device's corresponding value. The first
        /// match returns true.
        /// </summary>
        public bool CheckDeviceSupportWithDetails(DeviceDetails deviceDetails, XmlNode pNode)
        {
            logger.Log(LogLevel.Info, "Fun:CheckDeviceSupportWithDetails");
            try
            {
                // check for child nodes and return if does not exist.
                if (false == pNode.HasChildNodes)
                {
                    return false;
                }
                // get child nodes
                foreach (XmlNode childNode in pNode.ChildNodes)
                {
                    if (childNode.Name.CompareTo("Device") == 0)
                    {
                        // Checking with PID
                        XmlNode PIDNode = childNode.SelectSingleNode("PID");
                        if (null != PIDNode)
                        {
                            // This is a substring containment test, not equality. An empty device
                            // value matches any present element, because IndexOf("") returns 0.
                            if (PIDNode.InnerText.IndexOf(deviceDetails.csPID) != -1)
                            {
                                return true;
                            }
                        }
                        // Checking with ModelName
                        XmlNode modelNameNode = childNode.SelectSingleNode("Modelname");
                        if (modelNameNode != null)
                        {
                            if (modelNameNode.InnerText.IndexOf(deviceDetails.csModelName) != -1)
                            {
                                return true;
                            }
                        }
                        // Checking with ProductNumber
                        XmlNode prodNumber = childNode.SelectSingleNode("ProductNumber");
                        if (prodNumber != null)
                        {
                            if (prodNumber.InnerText.IndexOf(deviceDetails.csProductNumber) != -1)
                            {
                                return true;
                            }
                        }
                    } // If it has device node
                } // foreach
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds a PatchInstaller from a Patch element's ID, RunLocation and Type attributes and
        /// its Title, Location, Reboot and Commandline children, then appends it. If RunLocation is
        /// not an integer, int.Parse throws, the method returns false and nothing is added.
        /// </summary>
        public bool AddNodeToPatchList(XmlNode pNode, List<PatchInstaller> supportedPatchList,
            DeviceDetails deviceDetails)
        {
            logger.Log(LogLevel.Info, "Fun:AddNodeToPatchList");
            try
            {
                PatchInstaller patchInfo = new PatchInstaller();
                XmlAttributeCollection patchInfoAttrCol = pNode.Attributes;
                if (patchInfoAttrCol != null)
                {
                    XmlNode Id = patchInfoAttrCol.GetNamedItem("ID");
                    if (Id != null)
                    {
                        patchInfo.m_sPatchId = Id.InnerText;
                    }
                    XmlNode RunLocation = patchInfoAttrCol.GetNamedItem("RunLocation");
                    if (RunLocation != null)
                    {
                        patchInfo.m_nRunLocation = int.Parse(RunLocation.InnerText);
                    }
                    XmlNode Type = patchInfoAttrCol.GetNamedItem("Type");
                    if (Type != null)
                    {
                        patchInfo.m_sPatchType = Type.InnerText;
                    }
                }
                XmlNode titleNode = pNode.SelectSingleNode("Title");
                if (titleNode != null)
                {
                    patchInfo.m_sPatchTitle = titleNode.InnerText;
                }
                XmlNode locationNode = pNode.SelectSingleNode("Location");
                if (locationNode != null)
                {
                    patchInfo.m_FileLocation = locationNode.InnerText;
                }
                XmlNode rebootNode = pNode.SelectSingleNode("Reboot");
                if (rebootNode != null)
                {
                    patchInfo.m_sReboot = rebootNode.InnerText;
                }
                XmlNode commandlineNode = pNode.SelectSingleNode("Commandline");
                if (commandlineNode != null)
                {
                    string strProductNumber = deviceDetails.csProductNumber;
                    string strCommand = commandlineNode.InnerText;
                    // A product number of the literal text "null" is treated as empty. For
                    // example, "setup.exe /p %ProductNumber%" becomes "setup.exe /p " for such a
                    // device.
                    if (strProductNumber.CompareTo("null") == 0)
                        strProductNumber = "";
                    if (strCommand.IndexOf("%ProductNumber%") != -1)
                    {
                        strCommand = strCommand.Replace("%ProductNumber%", strProductNumber);
                    }
                    patchInfo.m_sCommandline = strCommand;
                }
                // New entries start with m_bInstalled false. GetPatchesToInstall keeps only
                // entries whose flag was later set to true.
                patchInfo.m_bInstalled = false;
                supportedPatchList.Add(patchInfo);
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new list holding only the patches whose m_bInstalled flag is true, in the same
        /// order. The input list is not changed.
        /// </summary>
        public List<PatchInstaller> GetPatchesToInstall(List<PatchInstaller> patchList)
        {
            logger.Log(LogLevel.Info, "PatchManger:GetPatchesToInstall");
            List<PatchInstaller> patchToInstall = new List<PatchInstaller>();
            foreach (PatchInstaller patch in patchList)
            {
                if (true == patch.m_bInstalled)
                {
                    patchToInstall.Add(patch);
                }
            }
            return patchToInstall;
        }

        /// <summary>
        /// Keeps patches whose type equals sType exactly or is "Both". For example, sType "Driver"
        /// keeps types "Driver" and "Both" but not "driver".
        /// </summary>
        public List<PatchInstaller> GetPatchesByType(List<PatchInstaller> patchList, string sType)
        {
            logger.Log(LogLevel.Info, "Fun:GetPatchesByType");
            List<PatchInstaller> patchToInstall = new List<PatchInstaller>();
            foreach (PatchInstaller patch in patchList)
            {
                if ((sType.CompareTo(patch.m_sPatchType) == 0) ||
                    (patch.m_sPatchType.CompareTo("Both") == 0))
                {
                    patchToInstall.Add(patch);
                }
            }
            return patchToInstall;
        }

        /// <summary>
        /// Counts every child node, including comments and whitespace text nodes, not only Patch
        /// elements.
        /// </summary>
        static int CountNodes(XmlNode node)
        {
            int i = 0;
            foreach (XmlNode n in node.ChildNodes)
                i++;
            return i;
        }

        /// <summary>
        /// Reads an archived document whose root holds a csType section of Patch elements numbered
        /// 1, 2, 3 and so on. It appends one PatchInstaller per number found. Any exception ends
        /// the parsing silently, and the list keeps the patches added so far.
        /// </summary>
        public void ParseArchivedXMLForDevicePatchDetails(string strArchivedXMLPath, string csType,
            ref List<PatchInstaller> supportedPatchList)
        {
            logger.Log(LogLevel.Info, "Fun:ParseArchivedXMLForDevicePatchDetails");
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(strArchivedXMLPath);
                XmlElement root = xmlDoc.DocumentElement;
                if (root == null)
                {
                    return;
                }
                XmlNode node = root.SelectSingleNode(csType);
                if (node == null)
                {
                    return;
                }

                if (false == node.HasChildNodes)
                {
                    return;
                }
                // The child count limits the numbers tried. For example, three children numbered
                // 1, 2 and 4 lead to queries for 1, 2 and 3, so patch 4 is not read.
                int iNodesCount = CountNodes(node);
                int iIndex = 0;
                PatchInstaller patchInfo = null;
                while (iNodesCount > iIndex)
                {
                    string idValue = (iIndex + 1).ToString();
                    // The query is absolute from /DevicePatches, so patches are found only when
                    // the root element has that name, even though the section was found relative
                    // to whatever the root is.
                    string queryString = "/DevicePatches/" + csType +
                                         "/Patch[@Number='" +
                                         idValue + "']";
                    XmlNode patchNode = xmlDoc.SelectSingleNode(queryString);
                    if (patchNode == null)
                    {
                        iIndex++;
                        continue;
                    }
                    patchInfo = new PatchInstaller();

                    XmlNode pIdNode = patchNode.SelectSingleNode("ID");
                    if (pIdNode != null)
                    {
                        patchInfo.m_sPatchId = pIdNode.InnerText;
                    }

                    XmlNode pTitleNode = patchNode.SelectSingleNode("Title");
                    if (pTitleNode != null)
                    {
                        patchInfo.m_sPatchTitle = pTitleNode.InnerText;
                    }

                    XmlNode pRunLocationNode = patchNode.SelectSingleNode("RunLocation");
                    if (pRunLocationNode != null)
                    {
                        // A RunLocation that is not an integer throws here and ends the whole
                        // parse, not just this patch.
                        patchInfo.m_nRunLocation = int.Parse(pRunLocationNode.InnerText);
                    }

                    XmlNode pFileLocationNode = patchNode.SelectSingleNode("FileLocation");
                    if (pFileLocationNode != null)
                    {
                        patchInfo.m_FileLocation = pFileLocationNode.InnerText;
                    }

                    XmlNode pRebootNode = patchNode.SelectSingleNode("Reboot");
                    if (pRebootNode != null)
                    {
                        patchInfo.m_sReboot = pRebootNode.InnerText;
                    }

                    XmlNode pCommandlineNode = patchNode.SelectSingleNode("Commandline");
                    if (pCommandlineNode != null)
                    {
                        patchInfo.m_sCommandline = pCommandlineNode.InnerText;
                    }

                    XmlNode pTypeNode = patchNode.SelectSingleNode("Type");
                    if (pTypeNode != null)
                    {
                        patchInfo.m_sPatchType = pTypeNode.InnerText;
                    }

                    patchInfo.m_bInstalled = false;
                    supportedPatchList.Add(patchInfo);
                    iIndex++;
                } // while
            }
            catch (Exception e)
            {
                string strMessage = e.Message;
            }
        }

        /// <summary>
        /// Returns the label for the four listed DeviceType values and null for any other value.
        /// </summary>
        public string GetDeviceType(DeviceType deviceType)
        {
            logger.Log(LogLevel.Info, "Fun:GetDeviceType");
            string csDeviceType = null;
            switch (deviceType)
            {
                case DeviceType.Laserjet:
                    csDeviceType = "Laserjet";
                    break;
                case DeviceType.Karnak:
                    csDeviceType = "Karnak";
                    break;
                case DeviceType.Cue:
                    csDeviceType = "Cue";
                    break;
                case DeviceType.Scanjet:
                    csDeviceType = "Scanjet";
                    break;
            }
            return csDeviceType;
        }

        /// <summary>
        /// Compares dotted versions part by part, parsing each part as an int (non-numeric parts
        /// become 0). It returns false at the first position where Version is smaller, true at the
        /// first position where it is larger, and true when every compared part is equal. So it
        /// means Version &gt;= MinMaxversion over Version's parts.
        /// </summary>
        private bool VersionComparision(string Version, string MinMaxversion)
        {
            bool flag = true;
            try
            {
                string[] arrVersion = Version.Split('.');
                string[] arrMinMaxVersion = MinMaxversion.Split('.');
                string str1 = string.Empty;
                string str2 = string.Empty;
                int num1 = 0;
                int num2 = 0;
                int index = 0;
                int num3 = 0;
                while (index < arrVersion.Length)
                {
                    str1 = arrVersion[index];
                    str2 = arrMinMaxVersion[num3];
                    int.TryParse(str1, out num1);
                    int.TryParse(str2, out num2);
                    if (num1 < num2)
                    {
                        flag = false;
                        break;
                    }
                    if (num1 != num2)
                    {
                        flag = true;
                        break;
                    }
                    ++index;
                    ++num3;
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Logging the error message for exception of VersionComparison is {0}",
                    ex.Message);
                // Errors count as satisfied, so with a min bound a failed comparison passes, and
                // with a max bound it fails after the caller's negation.
                flag = true;
            }
            return flag;
        }
    }
}
