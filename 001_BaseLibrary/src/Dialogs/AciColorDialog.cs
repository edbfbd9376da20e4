/*
 * A modal picker for ACI palette colours. The constructor loads every colour from AciColorManager
 * and selects the caller's colour. The paint handler draws one cell per palette entry and outlines
 * the selected one in black. A click is mapped to a list index by GetPaletteIndexAt and passed to
 * SelectColor, which updates the preview and label and repaints the grid. After closing,
 * GetSelectedColor returns the last colour selected, whichever button closed the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BaseLibrary.Drawing;

namespace BaseLibrary.Dialogs
{
    /// <summary>
    /// Lets the user pick a colour of the ACI palette. The palette is drawn as a grid of 16
    /// columns; a click selects a colour.
    /// </summary>
    public class AciColorDialog : Form
    {
        private const int Columns = 16;
        private const int CellSize = 18;

        private readonly List<AciColor> palette;
        private AciColor selectedColor;

        public AciColorDialog(AciColor initialColor)
        {
            InitializeComponent();
            // Sorting by ColorIndex makes list position i the same as grid cell i; painting and
            // hit testing both depend on this order.
            palette = new AciColorManager().GetAllAciColors().Values.OrderBy(c => c.ColorIndex).ToList();
            // This must run after InitializeComponent, because SelectColor writes to panelPreview
            // and labelSelectedColor.
            SelectColor(initialColor);
        }

        public AciColor GetSelectedColor()
        {
            return selectedColor;
        }

        private void SelectColor(AciColor color)
        {
            selectedColor = color;
            panelPreview.BackColor = color.ToColor();
            labelSelectedColor.Text = string.Format("{0} ({1}, {2}, {3})", color.ColorIndex, color.R, color.G, color.B);
            panelPalette.Invalidate();
        }

        private int GetPaletteIndexAt(Point location)
        {
            // Example: a click at (40, 20) gives column 2 and row 1, so index 1 * 16 + 2 = 18.
            int column = location.X / CellSize;
            int row = location.Y / CellSize;
            int index = row * Columns + column;
            // The column check stops a click right of the 16th column from wrapping into the next
            // row. Clicks past the last entry return -1, which the click handler ignores.
            return column < Columns && index < palette.Count ? index : -1;
        }

        private void panelPalette_Paint(object sender, PaintEventArgs e)
        {
            for (int i = 0; i < palette.Count; i++)
            {
                // The fill covers 17 x 17 pixels, and DrawRectangle draws one pixel wider, so each
                // outline spans exactly its 18-pixel cell.
                Rectangle cell = new Rectangle((i % Columns) * CellSize, (i / Columns) * CellSize, CellSize - 1, CellSize - 1);
                using (Brush brush = new SolidBrush(palette[i].ToColor()))
                {
                    e.Graphics.FillRectangle(brush, cell);
                }
                // The highlight compares ColorIndex rather than references, so the caller's
                // initial colour finds its palette entry.
                Pen pen = palette[i].ColorIndex == selectedColor.ColorIndex ? Pens.Black : Pens.Gray;
                e.Graphics.DrawRectangle(pen, cell);
            }
        }

        private void panelPalette_MouseClick(object sender, MouseEventArgs e)
        {
            int index = GetPaletteIndexAt(e.Location);
            if (index >= 0)
            {
                SelectColor(palette[index]);
            }
        }

        private Panel panelPalette;
        private Panel panelPreview;
        private Label labelSelectedColor;
        private Button buttonOK;
        private Button buttonCancel;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AciColorDialog));
            this.panelPalette = new System.Windows.Forms.Panel();
            this.panelPreview = new System.Windows.Forms.Panel();
            this.labelSelectedColor = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panelPalette
            // 
            resources.ApplyResources(this.panelPalette, "panelPalette");
            this.panelPalette.Name = "panelPalette";
            this.panelPalette.Paint += new System.Windows.Forms.PaintEventHandler(this.panelPalette_Paint);
            this.panelPalette.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelPalette_MouseClick);
            // 
            // panelPreview
            // 
            resources.ApplyResources(this.panelPreview, "panelPreview");
            this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPreview.Name = "panelPreview";
            // 
            // labelSelectedColor
            // 
            resources.ApplyResources(this.labelSelectedColor, "labelSelectedColor");
            this.labelSelectedColor.Name = "labelSelectedColor";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // AciColorDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelPalette);
            this.Controls.Add(this.panelPreview);
            this.Controls.Add(this.labelSelectedColor);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AciColorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
