/*
 * Builds the list of files a user chooses to send for a project: the project database, the
 * reference and address databases it names, a drawing beside it, and any extra files or folders.
 * The constructor finds these paths, and SetProjectFile shows each one in a read-only box whose
 * check box is locked on for mandatory files and disabled when no file was found. Extra entries
 * pass through AddAdditionalFile, which drops duplicates, missing paths and the project paths
 * themselves. After the dialog closes, GetCompleteFileList or the Send and Path properties give
 * the caller the result.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BaseLibrary.Database;
using BaseLibrary.Extensions;

namespace BaseLibrary.Dialogs
{
    using DialogResources = BaseLibrary.DialogResources.SendProjectToSupportDialog;

    internal partial class SendProjectToSupportDialog : Form
    {
        /// <summary>
        /// Each flag reads its check box directly; a file that was not found has its box unchecked
        /// and disabled, so its flag is false.
        /// </summary>
        public bool SendProjectDb { get { return checkBoxProjectDb.Checked; } }
        public bool SendRefDb { get { return checkBoxRefDb.Checked; } }
        public bool SendAdrDb { get { return checkBoxAdrDb.Checked; } }
        public bool SendDWG { get { return checkBoxDWG.Checked; } }
        public bool SendAdditionalFiles { get { return listBoxAdditionalFiles.Items.Count > 0; } }

        public string ProjectDbPath { get { return textBoxProjectDb.Text; } }
        public string RefDbPath { get { return textBoxRefDb.Text; } }
        public string AdrDbPath { get { return textBoxAdrDb.Text; } }
        public string DWGPath { get { return textBoxDWG.Text; } }
        /// <summary>
        /// Builds a new list from the list box entries on each call, so changing the returned list
        /// does not change the dialog.
        /// </summary>
        public List<string> AdditionalFiles
        {
            get
            {
                List<string> additionalFiles = new List<string>();
                foreach (string file in this.listBoxAdditionalFiles.Items)
                    additionalFiles.Add(file);
                return additionalFiles;
            }
        }
        
        /// <summary>
        /// Preselects the drawing but not the address database, and adds no extra files.
        /// </summary>
        public SendProjectToSupportDialog(string projectDbPath) :
            this(projectDbPath, false, true, Enumerable.Empty<string>()) { }
        
        public SendProjectToSupportDialog(string projectDbPath, bool preSelectAdrDb, bool preSelectDWG, IEnumerable<string> additionalFiles)
        {
            InitializeComponent();

            if (!File.Exists(projectDbPath))
                throw new FileNotFoundException(String.Format("Couldn't find project file '{0}'", projectDbPath), projectDbPath);

            // Maps a path that does not exist, including null from GetDependencyDatabasePath, to
            // an empty string, which SetProjectFile treats as not found.
            Func<string, string> ExistingPath = (filePath) => { return (File.Exists(filePath) ? filePath : ""); };

            string refDbPath = "";
            string adrDbPath = "";
            string dwgPath = "";

            string projectDbExtension = Path.GetExtension(projectDbPath);
            // Only .rdb and .rdbs projects are queried for dependency databases; .fdb and .fdbs
            // get just the drawing, and any other extension finds nothing beyond the project file.
            if (projectDbExtension.Equals(".rdb", StringComparison.CurrentCultureIgnoreCase)
                || projectDbExtension.Equals(".rdbs", StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    // Any failure while opening or reading the database is swallowed by the empty
                    // catch, leaving both dependency paths empty so the dialog still opens.
                    using (var dbCon = DatabaseConnectionFactory.Create(projectDbPath))
                    {
                        dbCon.Open();
                        if (dbCon.GetTableNames().Contains("tabParaProjekt"))
                        {
                            using (DbDataReader dataReader = dbCon.ExecuteReader("SELECT Referenzdatenbank, Adressdatenbank FROM tabParaProjekt;"))
                            {
                                // Only the first row of tabParaProjekt is read.
                                if (dataReader.Read())
                                {
                                    refDbPath = ExistingPath(GetDependencyDatabasePath(projectDbPath, dataReader.SafeToString("Referenzdatenbank")));
                                    adrDbPath = ExistingPath(GetDependencyDatabasePath(projectDbPath, dataReader.SafeToString("Adressdatenbank")));
                                }
                            }
                        }
                    }
                }
                catch { }
            
                // The drawing is looked for beside the project with the same base name; e.g. a.rdb
                // gives a.dwg.
                dwgPath = ExistingPath(Path.ChangeExtension(projectDbPath, ".dwg"));
            }
            else if (projectDbExtension.Equals(".fdb", StringComparison.CurrentCultureIgnoreCase)
                || projectDbExtension.Equals(".fdbs", StringComparison.CurrentCultureIgnoreCase))
            {
                dwgPath = ExistingPath(Path.ChangeExtension(projectDbPath, ".dwg"));
            }

            // The project and reference databases are mandatory, so their boxes are ticked and
            // locked when found. These calls must come before the extra files are added, because
            // AddAdditionalFile compares against the paths now in the text boxes.
            SetProjectFile(checkBoxProjectDb, textBoxProjectDb, projectDbPath, true, true);
            SetProjectFile(checkBoxRefDb, textBoxRefDb, refDbPath, true, true);
            SetProjectFile(checkBoxAdrDb, textBoxAdrDb, adrDbPath, false, preSelectAdrDb);
            SetProjectFile(checkBoxDWG, textBoxDWG, dwgPath, false, preSelectDWG);

            foreach (string additionalFile in additionalFiles)
                AddAdditionalFile(additionalFile);

            // Wires the two split button menu entries, labelled from the dialog resources, to the
            // file and folder handlers.
            splitButtonAdd.AddItem(DialogResources.ADD_FILES, buttonAddFile_Click);
            splitButtonAdd.AddItem(DialogResources.ADD_DIRECTORY, buttonAddDirectory_Click);
        }

        private void buttonAddFile_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                // The picker starts in the project's folder and allows several files at once.
                ofd.InitialDirectory = Path.GetDirectoryName(this.ProjectDbPath);
                ofd.Multiselect = true;
                
                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                foreach (string fileName in ofd.FileNames)
                    AddAdditionalFile(fileName);
            }
        }

        private void buttonAddDirectory_Click(object sender, EventArgs e)
        {
            using (var fbd = new FolderBrowserDialog())
            {
                string initialDirectory = Path.GetDirectoryName(this.ProjectDbPath);
                fbd.SelectedPath = initialDirectory;
                fbd.ShowNewFolderButton = false;

                if (fbd.ShowDialog() != DialogResult.OK)
                    return;

                // Choosing the project's own folder is ignored, while its subfolders can still be
                // added.
                if (fbd.SelectedPath.Equals(initialDirectory, StringComparison.CurrentCultureIgnoreCase))
                    return;

                AddAdditionalFile(fbd.SelectedPath);
            }
        }
        
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (this.listBoxAdditionalFiles.SelectedIndices.Count == 0)
                return;
            
            int[] selectedIndices = new int[this.listBoxAdditionalFiles.SelectedIndices.Count];
            for (int i=0; i<this.listBoxAdditionalFiles.SelectedIndices.Count; i++)
                selectedIndices[i] = this.listBoxAdditionalFiles.SelectedIndices[i];
            // Indices are removed from highest to lowest so each removal leaves the remaining
            // indices valid; e.g. with selections 1 and 3, removing 1 first would shift the old
            // item 3 to index 2 and remove the wrong entry.
            Array.Sort(selectedIndices, (int x, int y) => { return y.CompareTo(x); });
            
            foreach (int index in selectedIndices)
                this.listBoxAdditionalFiles.Items.RemoveAt(index);
        }



        private void SetProjectFile(CheckBox cb, TextBox tb, string path, bool isFileMandatory, bool isFileSelectedByDefault)
        {
            // An empty or whitespace path means the file was not found, so the box is unticked and
            // disabled and the path is cleared.
            if (String.IsNullOrWhiteSpace(path))
            {
                cb.Checked = false;
                cb.Enabled = false;
                tb.Text = "";
                return;
            }

            // A mandatory file is always ticked and cannot be unticked; an optional one takes the
            // caller's preselection and stays editable.
            cb.Checked = (isFileMandatory ? true : isFileSelectedByDefault);
            cb.Enabled = !isFileMandatory;
            tb.Text = path;
        }
        
        private void AddAdditionalFile(string additionalFile)
        {
            // All comparisons ignore case under the current culture, so a path that differs only
            // in case counts as the same entry.
            if (additionalFile.Equals(this.ProjectDbPath, StringComparison.CurrentCultureIgnoreCase))
                return;
            if (additionalFile.Equals(this.RefDbPath, StringComparison.CurrentCultureIgnoreCase))
                return;
            if (additionalFile.Equals(this.AdrDbPath, StringComparison.CurrentCultureIgnoreCase))
                return;
            if (additionalFile.Equals(this.DWGPath, StringComparison.CurrentCultureIgnoreCase))
                return;

            foreach (string existingItem in this.listBoxAdditionalFiles.Items)
            {
                if (existingItem.Equals(additionalFile, StringComparison.CurrentCultureIgnoreCase))
                    return;
            }

            // Paths that exist as neither a file nor a folder are dropped without notice.
            if (File.Exists(additionalFile) || Directory.Exists(additionalFile))
                this.listBoxAdditionalFiles.Items.Add(additionalFile);
        }
        
        /// <summary>
        /// Entries come in a fixed order: project, reference, address, drawing, then the extras in
        /// list order.
        /// </summary>
        public List<string> GetCompleteFileList()
        {
            List<string> result = new List<string>();
            
            if (this.SendProjectDb)
                result.Add(this.ProjectDbPath);
            if (this.SendRefDb)
                result.Add(this.RefDbPath);
            if (this.SendAdrDb)
                result.Add(this.AdrDbPath);
            if (this.SendDWG)
                result.Add(this.DWGPath);
            if (this.SendAdditionalFiles)
                result.AddRange(this.AdditionalFiles);

            return result;
        }

        private string GetDependencyDatabasePath(string projectDbPath, string dependencyDbPath)
        {
            // The stored path is used if it exists; otherwise the same file name is tried in the
            // project's folder, e.g. a missing stored D:\old\ref.rdb with project C:\p\a.rdb gives
            // C:\p\ref.rdb. If neither exists, the result is null.
            if (File.Exists(dependencyDbPath))
                return dependencyDbPath;
            
            dependencyDbPath = Path.Combine(Path.GetDirectoryName(projectDbPath), Path.GetFileName(dependencyDbPath));
            if (File.Exists(dependencyDbPath))
                return dependencyDbPath;

            return null;
        }
    }
}
