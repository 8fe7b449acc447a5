/*
 * Exports sketch geometry from a SolidWorks model to an IGES or DXF file, and picks the output
 * file name either through a save dialog or automatically. Each constructor does all the work: it
 * fills the fields from the document's path, settles on a file name, then hands the document to
 * IgsDocument or DxfDocument to write. The name gets a revision suffix through
 * ContainsRevisionLevel and NextLevel, and the suffix is stepped forward until no existing file
 * has that name. The dialog path reads the last used extension from the registry to preselect a
 * filter, and it writes the chosen type back after a successful export.
 */
using Microsoft.Win32;
using SolidWorks.Interop.sldworks;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using PelroVan.Addin.swPwrPak.netDxf;
using PelroVan.Addin.swPwrPak.netIgs;

namespace PelroVan.Addin.swPwrPak
{
    public class SketchExport
    {
        private ISldWorks swApplication;
        private IMathUtility swMath;
        private IModelDoc2 swDoc;
        private string PartName;
        /// <summary>
        /// Holds the part's folder in the dialog constructor but the full file path in the
        /// automatic one, which is why GetAutoFileNameAndType calls GetDirectoryName on it again.
        /// </summary>
        private string PartPath;
        private bool AutoName;
        private bool UseSubDirectories;
        private double UnitScaleFactor;
        private string ExportFileName;
        private PwrPk.SketchExportFileType FileType;

        /// <summary>
        /// Interactive export. It throws when the dialog is cancelled or when the writer sets its
        /// error flag; either exception skips SetSavedFileType, so the registry keeps the old type
        /// after a failed or cancelled export.
        /// </summary>
        internal SketchExport(ISldWorks swApp, IModelDoc2 swModel, double UnitScale, PwrPk.SketchExportFileType fileType)
        {
            this.swApplication = swApp;
            this.swDoc = swModel;
            this.swMath = this.swApplication.IGetMathUtility();
            this.PartName = Path.GetFileNameWithoutExtension(this.swDoc.GetPathName());
            this.PartPath = Path.GetDirectoryName(this.swDoc.GetPathName());
            this.UnitScaleFactor = UnitScale;
            this.ExportFileName = "";
            this.FileType = fileType;
            // Must run before the switch because it can replace FileType with the type implied by
            // the extension the user typed, so the fileType argument is only a starting value.
            this.GetFileNameAndType();
            switch (this.FileType)
            {
                case PwrPk.SketchExportFileType.IGES:
                    IgsDocument igsDoc = new IgsDocument(this.swApplication, this.swDoc, this.PartName);
                    igsDoc.Write(this.ExportFileName);
                    if (igsDoc.ExportErrorFlag)
                    {
                        throw new Exception(igsDoc.GetErrorMessages());
                    }
                    break;
                case PwrPk.SketchExportFileType.DXF:
                    DxfDocument dxfDoc = new DxfDocument(this.swApplication, this.swDoc, this.PartName);
                    dxfDoc.Save(this.ExportFileName, netDxf.Header.DxfVersion.AutoCad2007);
                    if (dxfDoc.ExportErrorFlag)
                    {
                        throw new Exception(dxfDoc.GetErrorMessages());
                    }
                    break;
            }
            this.SetSavedFileType(this.FileType);
            
        }
        /// <summary>
        /// Unattended export. It shows no dialog, doesn't check the writers' error flags and
        /// doesn't update the saved file type in the registry.
        /// </summary>
        internal SketchExport(ISldWorks swApp, IModelDoc2 swModel, double UnitScale, bool Auto, PwrPk.SketchExportFileType fileType, bool UseSubdir)
        {
            this.swApplication = swApp;
            this.swDoc = swModel;
            this.swMath = this.swApplication.IGetMathUtility();
            this.PartName = Path.GetFileNameWithoutExtension(this.swDoc.GetPathName());
            this.AutoName = Auto;
            this.UseSubDirectories = UseSubdir;
            this.PartPath = this.swDoc.GetPathName();
            this.UnitScaleFactor = UnitScale;
            this.ExportFileName = "";
            this.FileType = fileType;
            GetAutoFileNameAndType();
            switch (this.FileType)
            {
                case PwrPk.SketchExportFileType.IGES:
                    IgsDocument igsDoc = new IgsDocument(this.swApplication, this.swDoc, this.PartName);
                    igsDoc.Write(ExportFileName);
                    break;
                case PwrPk.SketchExportFileType.DXF:
                    DxfDocument dxfDoc = new DxfDocument(this.swApplication, this.swDoc, this.PartName);
                    dxfDoc.Save(ExportFileName, netDxf.Header.DxfVersion.AutoCad2007);
                    break;
            }
        }

        /// <summary>
        /// Builds a suggested name and folder, then shows a SaveFileDialog. Folder choice: the
        /// export output folder under the part's folder if it exists, otherwise the part's folder;
        /// then a subfolder whose name contains the part name, if one is found there.
        /// </summary>
        private void GetFileNameAndType()
        {
            string pathName;
            string directories;
            string PartName;
            string PartsFile;
            string filter;
            SaveFileDialog dialog = new SaveFileDialog();
            // An empty part name means the model has no saved path, so a default name is used and
            // no revision suffix is added.
            if (this.PartName == "")
            {
                PartName = PwrPk.DefaultSketchFileName;
                directories = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            }
            else
            {
                PartName = this.PartName;
                pathName = this.PartPath;
                if (Directory.Exists(pathName + PwrPk.ExportOutputDirectory))
                {
                    directories = pathName + PwrPk.ExportOutputDirectory;
                }
                else
                {
                    directories = pathName + @"\";
                }
                PartsFile = GetDirectories(PartName, directories);
                if (PartsFile != "")
                {
                    directories = PartsFile;
                }
                // Names with no revision marker get the base level appended, so every suggested
                // name carries a level that the loop below can advance.
                if (!this.ContainsRevisionLevel(PartName))
                {
                    PartName = this.NextLevel(PartName);
                }
            }
            filter = this.GetSavedFileType();
            pathName = directories + PartName + PwrPk.SketchExportMarker + filter;
            // Steps the level until the name is free. When the level text matched by
            // GetLevelTextRE is "Rev1" and that file exists, the next try uses "Rev1a", then
            // "Rev1b", and so on.
            while (File.Exists(pathName))
            {
                PartName = this.NextLevel(PartName);
                pathName = directories + PartName + PwrPk.SketchExportMarker + filter;
            }
            dialog.InitialDirectory = directories;
            dialog.Filter = "IGES Files (*.igs)|*.igs|DXF Files (*.dxf)|*.dxf|All Files (*.*)|*.*";
            // FilterIndex is 1-based and follows the filter string: 1 is IGES and 2 is DXF, so any
            // saved value other than the IGES extension preselects DXF.
            dialog.FilterIndex = filter==PwrPk.DefaultIGSExtension?1:2;
            dialog.RestoreDirectory = true;
            // The suggested name has no extension. DefaultExt, or the filter the user picks,
            // supplies it.
            dialog.FileName = PartName + PwrPk.SketchExportMarker;
            dialog.ValidateNames = true;
            dialog.OverwritePrompt = true;
            dialog.DefaultExt = filter;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.ExportFileName = dialog.FileName;
                // The chosen extension decides the format. ".dxf" in any case gives DXF; anything
                // else, including "All Files" names, is exported as IGES.
                filter = Path.GetExtension(this.ExportFileName);
                this.FileType = string.Equals(filter, PwrPk.DefaultDXFExtension, StringComparison.OrdinalIgnoreCase) ? PwrPk.SketchExportFileType.DXF : PwrPk.SketchExportFileType.IGES;
            }
            else
            {
                // A cancel is turned into an exception, so the calling constructor writes nothing.
                throw new Exception("Save was cancelled!");
            }
            
        }

        /// <summary>
        /// Builds the name without asking the user. It creates the export folder and, when
        /// subdirectories are on, either reuses a matching subfolder or creates one. If the part
        /// name is empty, ExportFileName is left as it was.
        /// </summary>
        private void GetAutoFileNameAndType()
        {
            if (this.PartName != "")
            {
                string exportPath;
                string directories;
                string exportFileName;
                string extension;
                string PartName = this.PartName;
                exportPath = Path.GetDirectoryName(this.PartPath) + PwrPk.ExportOutputDirectory;
                if (!Directory.Exists(exportPath))
                {
                    Directory.CreateDirectory(exportPath);
                }
                if (this.UseSubDirectories)
                {
                    directories = GetDirectories(PartName, exportPath);
                    if (directories != "")
                    {
                        exportPath = directories;
                    }
                    else
                    {
                        // The new subfolder's name is the part name with every match of
                        // GetPartNameRE removed.
                        string dirName = Regex.Replace(PartName, PwrPk.GetPartNameRE, "");
                        exportPath = exportPath + dirName + @"\";
                        Directory.CreateDirectory(exportPath);
                    }
                }
                if (!this.ContainsRevisionLevel(PartName))
                {
                    PartName = this.NextLevel(PartName);
                }
                // The extension comes only from the FileType passed in, so DXF gets the DXF
                // extension and any other type gets the IGES extension.
                extension = this.FileType == PwrPk.SketchExportFileType.DXF ? PwrPk.DefaultDXFExtension : PwrPk.DefaultIGSExtension;
                exportFileName = exportPath + PartName + PwrPk.SketchExportMarker + extension;
                while (File.Exists(exportFileName))
                {
                    PartName = this.NextLevel(PartName);
                    exportFileName = exportPath + PartName + PwrPk.SketchExportMarker + extension;
                }
                this.ExportFileName = exportFileName;
            }

        }
        /// <summary>
        /// Returns the first subfolder of PartPath whose own name contains the part name, with a
        /// trailing backslash. It returns "" when there is none, when the name is empty, or when
        /// the folder cannot be read, and callers then keep the parent folder.
        /// </summary>
        private string GetDirectories(string PartName, string PartPath)
        {
            try
            {
                if (PartName != "")
                {
                    string[] directories = Directory.GetDirectories(PartPath);
                    if (directories.Length == 0)
                    {
                        return "";
                    }
                    else
                    {
                        // Any extension is dropped from the part name before matching. The test is
                        // a case-sensitive Contains against the folder's own name only, and the
                        // first match in the order Directory.GetDirectories returns wins.
                        PartName = Path.GetFileNameWithoutExtension(PartName);
                        foreach (string dir in directories)
                        {
                            if (Path.GetFileName(dir).Contains(PartName))
                            {
                                return dir + @"\";
                            }
                        }
                    }
                }
                return "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// True when a separator (-, ., _ or space) is followed by "PRev" and one digit, or by
        /// "Rev" and one or more digits. For example, "Bracket-Rev2" and "Plate_PRev1b" match, but
        /// "BracketRev2" and "Bracket-rev2" don't, because the match is case-sensitive.
        /// </summary>
        private bool ContainsRevisionLevel(string PartName)
        {
            try
            {
                if (PartName != "" && Regex.Match(PartName, @"[-._ ]PRev\d{1}\w{0,}?|[-._ ]Rev\d{1,}\w{0,}").Success)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Advances the revision text matched by GetLevelTextRE, or appends BaseLevelText when
        /// nothing matches. All matches in the name are replaced by the same new text. If an
        /// exception occurs, the name comes back unchanged.
        /// </summary>
        private string NextLevel(string FileName)
        {
            try
            {
                string NextRevision = "";
                Match Rev = Regex.Match(FileName, PwrPk.GetLevelTextRE);
                if (!Rev.Success)
                {
                    return FileName + PwrPk.BaseLevelText;
                }
                else
                {
                    string revision = Rev.Value;
                    char Letter = revision[revision.Length - 1];
                    // A trailing digit gets a first letter: "Rev2" becomes "Rev2a".
                    if (Char.IsDigit(Letter))
                    {
                        NextRevision = revision + "a";
                    }
                    else if (Char.IsLetter(Letter))
                    {
                        // A trailing z or Z doesn't wrap to the next character. It is replaced by
                        // a doubled letter, so "Rev2z" becomes "Rev2aa" and "Rev2Z" becomes
                        // "Rev2AA".
                        if (Letter == 'z')
                        {
                            NextRevision = revision.Substring(0, revision.Length - 1) + "aa";
                        }
                        else if (Letter == 'Z')
                        {
                            NextRevision = revision.Substring(0, revision.Length - 1) + "AA";
                        }
                        else
                        {
                            // Any other letter moves to the next character code: "Rev2b" becomes
                            // "Rev2c".
                            NextRevision = revision.Substring(0, revision.Length - 1) + string.Format("{0}", (char)(Letter + 1));
                        }
                    }
                    else
                    {
                        // When the match ends in neither a digit nor a letter, the matched text is
                        // reset to the base level.
                        NextRevision = PwrPk.BaseLevelText;
                    }
                    FileName = Regex.Replace(FileName, PwrPk.GetLevelTextRE, NextRevision);
                    return FileName;
                }
            }
            catch
            {
                return FileName;
            }
        }
        /// <summary>
        /// Reads the last used extension from HKEY_CURRENT_USER\SOFTWARE\PwrPk. A missing key or
        /// value gives ".igs", and on an error the message is shown and ".igs" is kept.
        /// </summary>
        private string GetSavedFileType()
        {
            string filter = PwrPk.DefaultIGSExtension;
            try
            {
                // The key path is the "HKEY_CURRENT_USER" root name joined directly to
                // RegistryKey. A value that isn't a string fails the cast, and the catch below
                // leaves the IGES default in place.
                filter = (string)Registry.GetValue(Registry.CurrentUser.ToString() + PwrPk.RegistryKey, PwrPk.RegistryValueNameExportType, PwrPk.DefaultIGSExtension);
                if (filter == null)
                {
                    filter = PwrPk.DefaultIGSExtension;
                }
            }
            catch (NullReferenceException Ne)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + Ne.Message);
                MessageBox.Show(string.Format("There was a problem unregistering this dll: \n\"{0}\"", Ne.Message));
            }
            catch (Exception Ex)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + Ex.Message);
                MessageBox.Show(string.Format("There was a problem unregistering this dll: \n\"{0}\"", Ex.Message));
            }
            return filter;
        }
        /// <summary>
        /// Stores the DXF extension for DXF and the IGES extension for any other type, under the
        /// same key and value name that GetSavedFileType reads. Registry.SetValue creates the key
        /// if it is missing.
        /// </summary>
        private void SetSavedFileType(PwrPk.SketchExportFileType ext)
        {
            string file = ext == PwrPk.SketchExportFileType.DXF ? PwrPk.DefaultDXFExtension : PwrPk.DefaultIGSExtension;
            // Errors are shown and logged but not rethrown, so an export that has already been
            // written still completes.
            try
            {
                Registry.SetValue(Registry.CurrentUser.ToString() + PwrPk.RegistryKey, PwrPk.RegistryValueNameExportType, file);
            }
            catch (NullReferenceException Ne)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + Ne.Message);
                MessageBox.Show(string.Format("There was a problem unregistering this dll: \n\"{0}\"", Ne.Message));
            }
            catch (Exception Ex)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + Ex.Message);
                MessageBox.Show(string.Format("There was a problem unregistering this dll: \n\"{0}\"", Ex.Message));
            }
        }
    }
}
