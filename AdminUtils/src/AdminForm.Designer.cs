namespace AdminUtils
{
    partial class AdminForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.categoriesTree = new System.Windows.Forms.TreeView();
            this.addCatButton = new System.Windows.Forms.Button();
            this.editCatButton = new System.Windows.Forms.Button();
            this.deleteCatButton = new System.Windows.Forms.Button();
            this.productsList = new System.Windows.Forms.ListBox();
            this.searchTextBox = new System.Windows.Forms.TextBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.sparePartsBox = new System.Windows.Forms.DataGridView();
            this.exportButton = new System.Windows.Forms.Button();
            this.importButton = new System.Windows.Forms.Button();
            this.saveExcelDialog = new System.Windows.Forms.SaveFileDialog();
            this.openExcelDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.sparePartsBox)).BeginInit();
            this.SuspendLayout();
            // 
            // categoriesTree
            // 
            this.categoriesTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.categoriesTree.HideSelection = false;
            this.categoriesTree.Location = new System.Drawing.Point(12, 12);
            this.categoriesTree.Name = "categoriesTree";
            this.categoriesTree.Size = new System.Drawing.Size(240, 497);
            this.categoriesTree.TabIndex = 0;
            this.categoriesTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.categoriesTree_AfterSelect);
            // 
            // addCatButton
            // 
            this.addCatButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addCatButton.Location = new System.Drawing.Point(12, 515);
            this.addCatButton.Name = "addCatButton";
            this.addCatButton.Size = new System.Drawing.Size(75, 23);
            this.addCatButton.TabIndex = 1;
            this.addCatButton.Text = "Добавить";
            this.addCatButton.UseVisualStyleBackColor = true;
            this.addCatButton.Click += new System.EventHandler(this.addCatButton_Click);
            // 
            // editCatButton
            // 
            this.editCatButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.editCatButton.Location = new System.Drawing.Point(93, 515);
            this.editCatButton.Name = "editCatButton";
            this.editCatButton.Size = new System.Drawing.Size(78, 23);
            this.editCatButton.TabIndex = 2;
            this.editCatButton.Text = "Изменить";
            this.editCatButton.UseVisualStyleBackColor = true;
            this.editCatButton.Click += new System.EventHandler(this.editCatButton_Click);
            // 
            // deleteCatButton
            // 
            this.deleteCatButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteCatButton.Location = new System.Drawing.Point(177, 515);
            this.deleteCatButton.Name = "deleteCatButton";
            this.deleteCatButton.Size = new System.Drawing.Size(75, 23);
            this.deleteCatButton.TabIndex = 3;
            this.deleteCatButton.Text = "Удалить";
            this.deleteCatButton.UseVisualStyleBackColor = true;
            this.deleteCatButton.Click += new System.EventHandler(this.deleteCatButton_Click);
            // 
            // productsList
            // 
            this.productsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.productsList.DisplayMember = "Name";
            this.productsList.FormattingEnabled = true;
            this.productsList.IntegralHeight = false;
            this.productsList.Location = new System.Drawing.Point(258, 12);
            this.productsList.Name = "productsList";
            this.productsList.Size = new System.Drawing.Size(220, 526);
            this.productsList.TabIndex = 4;
            this.productsList.ValueMember = "ProductId";
            this.productsList.SelectedIndexChanged += new System.EventHandler(this.productsList_SelectedIndexChanged);
            // 
            // searchTextBox
            // 
            this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.searchTextBox.Location = new System.Drawing.Point(484, 14);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(407, 20);
            this.searchTextBox.TabIndex = 5;
            // 
            // searchButton
            // 
            this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchButton.Location = new System.Drawing.Point(897, 12);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(75, 23);
            this.searchButton.TabIndex = 6;
            this.searchButton.Text = "Найти";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // sparePartsBox
            // 
            this.sparePartsBox.AllowUserToAddRows = false;
            this.sparePartsBox.AllowUserToDeleteRows = false;
            this.sparePartsBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sparePartsBox.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sparePartsBox.Location = new System.Drawing.Point(484, 41);
            this.sparePartsBox.MultiSelect = false;
            this.sparePartsBox.Name = "sparePartsBox";
            this.sparePartsBox.ReadOnly = true;
            this.sparePartsBox.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sparePartsBox.Size = new System.Drawing.Size(488, 468);
            this.sparePartsBox.TabIndex = 7;
            // 
            // exportButton
            // 
            this.exportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.exportButton.Location = new System.Drawing.Point(766, 515);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(100, 23);
            this.exportButton.TabIndex = 8;
            this.exportButton.Text = "Экспорт в Excel";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // importButton
            // 
            this.importButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.importButton.Location = new System.Drawing.Point(872, 515);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(100, 23);
            this.importButton.TabIndex = 9;
            this.importButton.Text = "Импорт из Excel";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // saveExcelDialog
            // 
            this.saveExcelDialog.Filter = "Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls";
            this.saveExcelDialog.Title = "Экспорт запчастей";
            // 
            // openExcelDialog
            // 
            this.openExcelDialog.Filter = "Excel (*.xlsx;*.xls)|*.xlsx;*.xls";
            this.openExcelDialog.Title = "Импорт запчастей";
            // 
            // AdminForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 550);
            this.Controls.Add(this.importButton);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.sparePartsBox);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.searchTextBox);
            this.Controls.Add(this.productsList);
            this.Controls.Add(this.deleteCatButton);
            this.Controls.Add(this.editCatButton);
            this.Controls.Add(this.addCatButton);
            this.Controls.Add(this.categoriesTree);
            this.Name = "AdminForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Каталог запчастей: администрирование";
            this.Load += new System.EventHandler(this.AdminForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sparePartsBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TreeView categoriesTree;
        private System.Windows.Forms.Button addCatButton;
        private System.Windows.Forms.Button editCatButton;
        private System.Windows.Forms.Button deleteCatButton;
        private System.Windows.Forms.ListBox productsList;
        private System.Windows.Forms.TextBox searchTextBox;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.DataGridView sparePartsBox;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button importButton;
        private System.Windows.Forms.SaveFileDialog saveExcelDialog;
        private System.Windows.Forms.OpenFileDialog openExcelDialog;
    }
}
