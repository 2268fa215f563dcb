/*
 * Dialog for adding or editing a category. The constructor loads candidate parents into a
 * drop-down with a leading "<нет>" entry of id 0. The Shown handler fills the name and selects the
 * current parent from the Category field, so Category should be assigned before the form is
 * displayed. Save then updates or adds through DbModel.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using Common;
using System.Collections.Generic;

namespace AdminUtils
{
    public partial class EditCategoryForm : Form
    {
        /// <summary>
        /// Its CategoryId chooses the save path: nonzero updates that row, while 0 adds a new one.
        /// </summary>
        public CategoryRow Category;
        public Common.DbModel dbModel { get; set; } 
        
        public EditCategoryForm(Common.DbModel dbModelParam, CategoryRow? category = null)
        {
            dbModel = dbModelParam;
            InitializeComponent();

            ArrayList catList = dbModel.GetAllCategoriesList(category?.CategoryId);
            // The placeholder sits at index 0 so a category can be saved with no parent.
            catList.Insert(0, new CategoryRow{ CategoryId = 0, Name = "<нет>"});

            if (catList.Count > 0)
            {
                parentCategoriesList.DataSource = catList;
                parentCategoriesList.DisplayMember = "Name";
                parentCategoriesList.ValueMember = "CategoryId";
            } else
            {
                parentCategoriesList.DataSource = null;
                parentCategoriesList.Items.Clear();
            }
        }

        public string FormTitle
        {
            set
            {
                Text = value;
            }
        }

        private void saveCatButton_Click(object sender, EventArgs e)
        {
            // With an empty name nothing is saved and the form stays open.
            if (catNameTextBox.Text != string.Empty)
            {
                int? parentId = ((CategoryRow)parentCategoriesList.SelectedItem).CategoryId;
                // The placeholder's id 0 becomes null. For example, choosing "<нет>" saves the
                // category with no parent.
                if (parentId == 0)
                {
                    parentId = null;
                }
                
                if (Category.CategoryId != 0) {
                    dbModel.UpdateCategory(Category.CategoryId, catNameTextBox.Text, parentId);
                }
                else
                {
                    dbModel.AddCategory(catNameTextBox.Text, parentId);
                }
                Close();
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void EditCategoryForm_Shown(object sender, EventArgs e)
        {
            catNameTextBox.Text = Category.Name;
            if (Category.Parent != null)
            {
                CategoryRow? parentCategory = dbModel.GetCategoryInfo((int)Category.Parent);
                if (parentCategory != null)
                {
                    // This works because ValueMember is CategoryId, which matches items by id.
                    parentCategoriesList.SelectedValue = parentCategory.Value.CategoryId;
                }
            }

            if (parentCategoriesList.DataSource == null)
            {
                parentCategoriesList.Items.Remove(Category);
            }

            catNameTextBox.Refresh();
        }
    }
}
