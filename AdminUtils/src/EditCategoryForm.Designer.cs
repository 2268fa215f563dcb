namespace AdminUtils
{
    partial class EditCategoryForm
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

        private void InitializeComponent()
        {
            this.saveCatButton = new System.Windows.Forms.Button();
            this.catNameLabel = new System.Windows.Forms.Label();
            this.catNameTextBox = new System.Windows.Forms.TextBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.parentCategoryLabel = new System.Windows.Forms.Label();
            this.parentCategoriesList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // saveCatButton
            // 
            this.saveCatButton.Location = new System.Drawing.Point(231, 117);
            this.saveCatButton.Name = "saveCatButton";
            this.saveCatButton.Size = new System.Drawing.Size(75, 23);
            this.saveCatButton.TabIndex = 0;
            this.saveCatButton.Text = "Сохранить";
            this.saveCatButton.UseVisualStyleBackColor = true;
            this.saveCatButton.Click += new System.EventHandler(this.saveCatButton_Click);
            // 
            // catNameLabel
            // 
            this.catNameLabel.AutoSize = true;
            this.catNameLabel.Location = new System.Drawing.Point(22, 33);
            this.catNameLabel.Name = "catNameLabel";
            this.catNameLabel.Size = new System.Drawing.Size(83, 13);
            this.catNameLabel.TabIndex = 1;
            this.catNameLabel.Text = "Наименование";
            // 
            // catNameTextBox
            // 
            this.catNameTextBox.Location = new System.Drawing.Point(185, 30);
            this.catNameTextBox.MaxLength = 100;
            this.catNameTextBox.Name = "catNameTextBox";
            this.catNameTextBox.Size = new System.Drawing.Size(202, 20);
            this.catNameTextBox.TabIndex = 2;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(312, 117);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 3;
            this.closeButton.Text = "Отмена";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // parentCategoryLabel
            // 
            this.parentCategoryLabel.AutoSize = true;
            this.parentCategoryLabel.Location = new System.Drawing.Point(22, 68);
            this.parentCategoryLabel.Name = "parentCategoryLabel";
            this.parentCategoryLabel.Size = new System.Drawing.Size(134, 13);
            this.parentCategoryLabel.TabIndex = 4;
            this.parentCategoryLabel.Text = "Родительская категория";
            // 
            // parentCategoriesList
            // 
            this.parentCategoriesList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.parentCategoriesList.FormattingEnabled = true;
            this.parentCategoriesList.Location = new System.Drawing.Point(185, 60);
            this.parentCategoriesList.Margin = new System.Windows.Forms.Padding(0);
            this.parentCategoriesList.Name = "parentCategoriesList";
            this.parentCategoriesList.Size = new System.Drawing.Size(202, 21);
            this.parentCategoriesList.TabIndex = 22;
            // 
            // EditCategoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(399, 152);
            this.Controls.Add(this.parentCategoriesList);
            this.Controls.Add(this.parentCategoryLabel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.catNameTextBox);
            this.Controls.Add(this.catNameLabel);
            this.Controls.Add(this.saveCatButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditCategoryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Добавление категории";
            this.Shown += new System.EventHandler(this.EditCategoryForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button saveCatButton;
        private System.Windows.Forms.Label catNameLabel;
        private System.Windows.Forms.TextBox catNameTextBox;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Label parentCategoryLabel;
        private System.Windows.Forms.ComboBox parentCategoriesList;
    }
}
