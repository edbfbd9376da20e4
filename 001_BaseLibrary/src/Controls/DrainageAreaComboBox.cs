/*
 * Drop-down list of drainage areas from the project database, always headed by the global entry
 * from the text resource. ReadDrainageAreas refills the list with the distinct non-blank area
 * values of tabHalGeometrie and selects the global entry. ReadLastUsedDrainageArea then selects
 * the value stored in tabParaHydraulik if the list contains it. A selection change raises
 * DrainageAreaChanged with the item's text, unless FireDrainageAreaChangedEvent is false.
 */
using System;
using BaseLibrary.Extensions;
using BaseLibrary.ProjectClasses;
using System.Data.Common;
using System.Windows.Forms;

namespace BaseLibrary.Controls
{
    /// <summary>
    /// ComboBox for selecting a drainage area of a <see cref="ProjectClasses.Project"/>.
    /// </summary>
    public class DrainageAreaComboBox : ComboBox
    {
        public bool FireDrainageAreaChangedEvent { get; set; }
        /// <summary>
        /// The empty delegate lets the handler raise the event without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler<DrainageEventArgs> DrainageAreaChanged = delegate { };
        public string SelectedDrainageArea
        {
            get
            {
                // Gives null when no item is selected, for example at index -1.
                return SelectedItem != null ? SelectedItem.ToString() : null;
            }
            set
            {
                // A null or unlisted value leaves the current selection unchanged.
                if (value == null || !Items.Contains(value)) return;
                SelectedItem = value;
            }
        }
        
        public DrainageAreaComboBox()
            : base()
        {
            FireDrainageAreaChangedEvent = true;
            // DropDownList blocks free text, so only listed entries can be selected.
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.Add(TextResource.GLOBAL_DRAINAGE_AREA);
            SelectedIndex = 0;
            // Subscribed after the initial selection, so construction raises no
            // DrainageAreaChanged.
            this.SelectedIndexChanged += DrainageAreaComboBox_SelectedIndexChanged;
        }

        void DrainageAreaComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (FireDrainageAreaChangedEvent)
                DrainageAreaChanged(this, new DrainageEventArgs(SelectedItem.ToString()));
        }

        /// <summary>
        /// Reads the distinct drainage areas from the db and fills the combo-box.
        /// </summary>
        /// <param name="project"></param>
        public void ReadDrainageAreas(Project project)
        {
            Items.Clear();
            Items.Add(TextResource.GLOBAL_DRAINAGE_AREA);

            // TRIM and LEN drop empty and whitespace-only names, and DISTINCT lists each area
            // once; without ORDER BY the rows keep whatever order the database returns.
            string areaSql = "SELECT DISTINCT Entwässerungsgebiet FROM tabHalGeometrie " +
                "WHERE LEN(TRIM(Entwässerungsgebiet)) <> 0 AND Entwässerungsgebiet IS NOT NULL;";
            using (DbCommand cmd = project.ProjectDb.CreateCommand(areaSql))
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    Items.Add(rdr.GetValue(0));
                }
            }

            // After a refill the global entry at index 0 is selected again.
            SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the drainage area the user last used in this <see cref="Project"/>.
        /// </summary>
        public void ReadLastUsedDrainageArea(Project project)
        {
            string lastAreaSql = "SELECT LetztesEntwäss FROM tabParaHydraulik;";

            using (DbCommand cmd = project.ProjectDb.CreateCommand(lastAreaSql))
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                // Without a stored row the current selection stays as it is.
                if (!rdr.HasRows) return;
                rdr.Read();
                // Goes through the SelectedDrainageArea setter, so a stored area that is not in
                // the list is ignored.
                SelectedDrainageArea = rdr.SafeToString(0);
            }
        }
    }
}
