/*
 * A Windows Forms admin screen for a spare-parts catalogue, built as a three-level chain. Choosing
 * a category node loads that category's products, and choosing a product loads its parts into the
 * grid. Each level is refilled by the one above it, so LoadCategories cascades all the way down to
 * the grid. The category buttons open dialogs or delete through the shared DbModel and then
 * rebuild the tree. Export and import act on the selected product through ExcelUtils, and the
 * search window drives selection back through the public Select methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Common;

namespace AdminUtils
{
    public partial class AdminForm : Form
    {
        /// <summary>
        /// Shared with ExcelUtils and with each category dialog this form opens, so they all work
        /// on one model.
        /// </summary>
        public Common.DbModel dbModel { get; set; }
        private ExcelUtils excelUtils;

        public AdminForm(Common.DbModel dbModelParam)
        {
            dbModel = dbModelParam;
            excelUtils = new ExcelUtils(dbModel);
            InitializeComponent();
        }

        /// <summary>
        /// ID of the product whose parts are shown, 0 when none.
        /// </summary>
        public int CurrentProduct
        {
            get
            {
                // SelectedValue is the ProductId column because ValueMember names it. It is null
                // when the list is empty or nothing is chosen, and that gives 0.
                return productsList.SelectedValue == null ? 0 : (int)productsList.SelectedValue;
            }
        }

        #region Загрузка данных
        private void LoadCategories()
        {
            categoriesTree.Nodes.Clear();
            ArrayList catList = dbModel.GetAllCategoriesList();
            // Nodes are built in a first pass keyed by id, so the second pass can attach each
            // child to its parent whatever order the rows come in. Name holds the id as text for
            // Nodes.Find in SelectCategory. Tag keeps the row for the edit and delete buttons.
            Dictionary<int, TreeNode> nodes = new Dictionary<int, TreeNode>();
            foreach (CategoryRow category in catList)
            {
                nodes[category.CategoryId] = new TreeNode(category.Name) { Name = category.CategoryId.ToString(), Tag = category };
            }
            // Parent 0 is the top level; a category whose parent is gone stays there too.
            foreach (CategoryRow category in catList)
            {
                TreeNode parentNode;
                if (nodes.TryGetValue((int)category.Parent, out parentNode))
                {
                    parentNode.Nodes.Add(nodes[category.CategoryId]);
                }
                else
                {
                    categoriesTree.Nodes.Add(nodes[category.CategoryId]);
                }
            }
            categoriesTree.ExpandAll();
            LoadProducts();
        }

        private void LoadProducts()
        {
            // With no node selected an empty list is bound, so SelectedValue becomes null and the
            // grid asks for product 0.
            productsList.DataSource = categoriesTree.SelectedNode == null ? new ArrayList() : dbModel.GetProductsList(((CategoryRow)categoriesTree.SelectedNode.Tag).CategoryId);
            LoadSpareParts();
        }

        private void LoadSpareParts()
        {
            // Binds the first table of the returned DataSet. Its part_id column is what
            // SelectSparePart matches.
            sparePartsBox.DataSource = dbModel.GetSparePartsList(CurrentProduct).Tables[0];
        }
        #endregion

        #region Выбор из окна поиска
        /// <summary>
        /// Call these in the order category, product, part. Selecting a node raises AfterSelect,
        /// which refills the product list, and setting SelectedValue raises SelectedIndexChanged,
        /// which refills the grid. An unknown category id changes nothing.
        /// </summary>
        public void SelectCategory(int categoryId)
        {
            TreeNode[] found = categoriesTree.Nodes.Find(categoryId.ToString(), true);
            if (found.Length > 0)
            {
                categoriesTree.SelectedNode = found[0];
            }
        }

        public void SelectProduct(int productId)
        {
            productsList.SelectedValue = productId;
        }

        public void SelectSparePart(int partId)
        {
            foreach (DataGridViewRow row in sparePartsBox.Rows)
            {
                // Every row is checked, so with duplicate ids the last match becomes current.
                // FullRowSelect makes setting CurrentCell select the whole row.
                if (Convert.ToInt32(row.Cells["part_id"].Value) == partId)
                {
                    sparePartsBox.CurrentCell = row.Cells[0];
                }
            }
        }

        public void FocusToSparePartBox()
        {
            sparePartsBox.Focus();
        }
        #endregion

        #region Обработчики событий
        private void AdminForm_Load(object sender, EventArgs e)
        {
            // Runs before the tree is built, because the tree reads each category's Parent. The
            // tests call it twice on one database, so repeated calls must work.
            dbModel.AlterTeldalixCategories();
            LoadCategories();
        }

        private void categoriesTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            LoadProducts();
        }

        private void productsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadSpareParts();
        }

        private void addCatButton_Click(object sender, EventArgs e)
        {
            EditCategoryForm editForm = new EditCategoryForm(dbModel);
            // The dialog is modal, so the tree is rebuilt only after it closes, whether or not
            // anything was saved.
            editForm.ShowDialog(this);
            LoadCategories();
        }

        private void editCatButton_Click(object sender, EventArgs e)
        {
            if (categoriesTree.SelectedNode == null) return;

            CategoryRow category = (CategoryRow)categoriesTree.SelectedNode.Tag;
            EditCategoryForm editForm = new EditCategoryForm(dbModel, category);
            editForm.Category = category;
            editForm.FormTitle = "Редактирование категории";
            editForm.ShowDialog(this);
            LoadCategories();
        }

        private void deleteCatButton_Click(object sender, EventArgs e)
        {
            if (categoriesTree.SelectedNode == null) return;

            CategoryRow category = (CategoryRow)categoriesTree.SelectedNode.Tag;
            // Only a Yes answer deletes. The tests show DeleteCategory also removes the category's
            // products and their parts.
            if (MessageBox.Show(this, "Удалить категорию \"" + category.Name + "\" с её продуктами и запчастями?", "Удаление категории", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                dbModel.DeleteCategory(category.CategoryId);
                LoadCategories();
            }
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            SearchResultsForm resultsForm = new SearchResultsForm();
            // MainForm lets the non-modal results window call back into the Select methods.
            resultsForm.Results = dbModel.GetSearchResults(searchTextBox.Text);
            resultsForm.MainForm = this;
            resultsForm.Show(this);
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            if (CurrentProduct == 0) return;

            if (saveExcelDialog.ShowDialog(this) == DialogResult.OK)
            {
                FileInfo file = new FileInfo(saveExcelDialog.FileName);
                // The check ignores case. Any other extension, including .xls from the dialog's
                // second filter, goes to SaveExcel.
                if (file.Extension.ToLower() == ".xlsx")
                {
                    excelUtils.SaveExcelX(file, CurrentProduct);
                }
                else
                {
                    excelUtils.SaveExcel(file, CurrentProduct);
                }
            }
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            if (CurrentProduct == 0) return;

            if (openExcelDialog.ShowDialog(this) == DialogResult.OK)
            {
                FileInfo file = new FileInfo(openExcelDialog.FileName);
                try
                {
                    if (file.Extension.ToLower() == ".xlsx")
                    {
                        excelUtils.ImportExcelX(file, CurrentProduct, 0, 0);
                    }
                    else
                    {
                        excelUtils.ImportExcel(file, CurrentProduct, 0, 0);
                    }
                }
                catch (Exception ex)
                {
                    // The import has already removed the parts it added.
                    MessageBox.Show(this, ex.Message, "Ошибка импорта", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Runs after success and after a caught failure alike, so the grid shows what is
                // in the database.
                LoadSpareParts();
            }
        }
        #endregion
    }
}
