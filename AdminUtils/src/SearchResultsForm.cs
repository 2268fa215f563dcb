/*
 * Shows the first table of a search result set in a read-only grid and uses it to drive the main
 * admin form. On load the grid is bound, its id columns are hidden and the display columns are
 * sized. If the main form has a current product, the first matching part is selected there.
 * Double-clicking a row pushes that row's category, product and part to the main form. Both
 * Results and MainForm must be set before the form loads.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace AdminUtils
{
    public class SearchResultsForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button closeButton;
        private DataGridView resultsView;
        /// <summary>
        /// Load binds Tables[0] and expects columns part_id, product_id, category_id, Артикул,
        /// Наименование and Продукт.
        /// </summary>
        public DataSet Results;
        /// <summary>
        /// Read during Load for CurrentProduct, and used on double-click to select items.
        /// </summary>
        public AdminForm MainForm;

        public SearchResultsForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.closeButton = new Button();
            this.resultsView = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.resultsView)).BeginInit();
            this.SuspendLayout();
            // 
            // closeButton
            // 
            this.closeButton.Location = new Point(427, 263);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Закрыть";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // resultsView
            // 
            this.resultsView.AllowUserToAddRows = false;
            this.resultsView.AllowUserToDeleteRows = false;
            this.resultsView.BackgroundColor = SystemColors.Control;
            this.resultsView.BorderStyle = BorderStyle.None;
            this.resultsView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.resultsView.Location = new Point(12, 12);
            this.resultsView.MultiSelect = false;
            this.resultsView.Name = "resultsView";
            this.resultsView.ReadOnly = true;
            this.resultsView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.resultsView.Size = new Size(490, 245);
            this.resultsView.TabIndex = 1;
            this.resultsView.DoubleClick += new EventHandler(this.resultsView_DoubleClick);
            // 
            // SearchResultsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(514, 298);
            this.Controls.Add(this.resultsView);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchResultsForm";
            this.Opacity = 0.9;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Результаты поиска";
            this.Load += new EventHandler(this.SearchResultsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.resultsView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SearchResultsForm_Load(object sender, EventArgs e)
        {
            this.resultsView.DataSource = this.Results.Tables[0];
            if (this.resultsView.Columns != null)
            {
                this.resultsView.Columns["part_id"].Visible = false;
                this.resultsView.Columns["product_id"].Visible = false;
                this.resultsView.Columns["category_id"].Visible = false;
                this.resultsView.Columns[0].Width = 40;
                this.resultsView.Columns["Артикул"].Width = 148;
                this.resultsView.Columns["Наименование"].Width = 148;
                this.resultsView.Columns["Продукт"].Width = 148;
                // Zero means no current product. Otherwise rows are scanned in table order and the
                // first match wins. For example, CurrentProduct 5 selects the part of the first
                // row whose product_id is 5, then the loop stops.
                if (this.MainForm.CurrentProduct != 0)
                {
                    DataTableReader reader = this.Results.Tables[0].CreateDataReader();
                    while (reader.Read())
                    {
                        if (this.MainForm.CurrentProduct == Convert.ToInt32(reader["product_id"]))
                        {
                            this.MainForm.SelectSparePart(Convert.ToInt32(reader["part_id"]));
                            this.MainForm.FocusToSparePartBox();
                            break;
                        }
                    }
                    reader.Close();
                }
            }
        }

        private void resultsView_DoubleClick(object sender, EventArgs e)
        {
            // Does nothing when no row is selected.
            if (this.resultsView.SelectedRows.Count == 0)
            {
                return;
            }
            int part_id = Convert.ToInt32(this.resultsView.SelectedRows[0].Cells["part_id"].Value);
            int product_id = Convert.ToInt32(this.resultsView.SelectedRows[0].Cells["product_id"].Value);
            int category_id = Convert.ToInt32(this.resultsView.SelectedRows[0].Cells["category_id"].Value);
            // Selection goes category, then product, then part, and only then moves focus to the
            // spare part box.
            this.MainForm.SelectCategory(category_id);
            this.MainForm.SelectProduct(product_id);
            this.MainForm.SelectSparePart(part_id);
            this.MainForm.FocusToSparePartBox();
        }
    }
}
