/*
 * Drives the category editor, the admin window and the search results window against a fresh copy
 * of the database for each test. Controls are found by name, filled in and clicked as a user
 * would. Each test seeds rows through DbModel, shows a form, pumps the message loop, then checks
 * both the controls and the stored rows.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AdminUtils;
using Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The forms run for real under the README's xvfb-run; controls are found by their Designer names.
    /// </summary>
    public class FormsTests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            // The search goes through nested containers, and Single throws if the name is missing
            // or repeated, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        static void Show(Form form)
        {
            form.Show();
            // DoEvents processes the queued window messages, so handlers raised by showing the
            // form run before any assertion.
            Application.DoEvents();
        }

        static int CategoryId(DbModel db, string name)
        {
            // Single needs exactly one category with this name, so every test gives its categories
            // distinct names.
            return db.GetAllCategoriesList().Cast<CategoryRow>().Single(c => c.Name == name).CategoryId;
        }

        [Fact]
        public void EditCategoryFormAddsAndUpdates()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddCategory("Root", null);
                int root = CategoryId(db, "Root");

                var form = new EditCategoryForm(db);
                Show(form);
                // Saving with an empty name must add no row and leave the form open, which the
                // next two assertions check.
                Find<Button>(form, "saveCatButton").PerformClick();
                Assert.Single(db.GetAllCategoriesList());
                Assert.True(form.Visible);

                Find<TextBox>(form, "catNameTextBox").Text = "Child";
                // Setting the selected value to the root's id picks the parent, and a successful
                // save hides the form.
                Find<ComboBox>(form, "parentCategoriesList").SelectedValue = root;
                Find<Button>(form, "saveCatButton").PerformClick();
                Assert.False(form.Visible);
                CategoryRow child = db.GetCategoryInfo(CategoryId(db, "Child")).Value;
                Assert.Equal(root, child.Parent);

                form = new EditCategoryForm(db, child);
                form.Category = child;
                Show(form);
                // The edit form must preselect the stored parent, and renaming must keep that
                // parent and add no row, so the count stays at two.
                Assert.Equal(root, Find<ComboBox>(form, "parentCategoriesList").SelectedValue);
                Find<TextBox>(form, "catNameTextBox").Text = "Renamed";
                Find<Button>(form, "saveCatButton").PerformClick();
                Assert.Equal("Renamed", db.GetCategoryInfo(child.CategoryId).Value.Name);
                Assert.Equal(root, db.GetCategoryInfo(child.CategoryId).Value.Parent);
                Assert.Equal(2, db.GetAllCategoriesList().Count);
            }
        }

        [Fact]
        public void AdminFormListsProductsAndParts()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddCategory("Root", null);
                db.AddCategory("Sub", CategoryId(db, "Root"));
                int sub = CategoryId(db, "Sub");
                db.AddProduct(sub, "P1", "", "", "");
                db.AddProduct(sub, "P2", "", "", "");
                // Index 1 is taken to be P2, so the test relies on products being listed in the
                // order they were added.
                int p2 = ((ProductRow)db.GetProductsList(sub)[1]).ProductId;
                // AddPart returns the new part's id, which the grid's part_id column is later
                // compared against.
                int part = db.AddPart(p2, "Вал", "A-1", 1, "1", 0, 0, "", "", 0, "", "");

                var admin = new AdminForm(db);
                Show(admin);
                TreeView tree = Find<TreeView>(admin, "categoriesTree");
                // Tree nodes are keyed by the category id as a string, so Find with sub.ToString()
                // locates the Sub node.
                tree.SelectedNode = tree.Nodes.Find(sub.ToString(), true).Single();
                ListBox products = Find<ListBox>(admin, "productsList");
                Assert.Equal(new[] { "P1", "P2" }, products.Items.Cast<ProductRow>().Select(p => p.Name));

                products.SelectedIndex = 1;
                Assert.Equal(p2, admin.CurrentProduct);
                DataGridView grid = Find<DataGridView>(admin, "sparePartsBox");
                // The grid must hold exactly the one part of P2, read back from its part_id
                // column.
                Assert.Equal(new[] { part }, grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToInt32(r.Cells["part_id"].Value)));
                admin.Close();
            }
        }

        [Fact]
        public void SearchResultsLeadToThePart()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddCategory("A", null);
                db.AddCategory("Насосы", null);
                int pumps = CategoryId(db, "Насосы");
                db.AddProduct(pumps, "Насос", "", "", "");
                int product = ((ProductRow)db.GetProductsList(pumps)[0]).ProductId;
                // With two parts in the product, the selected grid row shows which part the search
                // chose.
                int other = db.AddPart(product, "Вал", "B-1", 1, "1", 0, 0, "", "", 0, "", "");
                int part = db.AddPart(product, "Подшипник", "XZ-42", 1, "2", 0, 0, "", "", 0, "", "");

                var admin = new AdminForm(db);
                Show(admin);
                Find<TextBox>(admin, "searchTextBox").Text = "XZ-42";
                Find<Button>(admin, "searchButton").PerformClick();
                // The search opens the results as a window owned by the admin form, and Single
                // requires exactly one such window.
                var results = (SearchResultsForm)admin.OwnedForms.Single();
                Application.DoEvents();
                DataGridView resultsView = Find<DataGridView>(results, "resultsView");
                resultsView.CurrentCell = resultsView.Rows[0].Cells["Артикул"];
                // OnDoubleClick is protected, so reflection raises DoubleClick on the grid with
                // the first row current, which must move the admin form to that part's category,
                // product and row.
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(resultsView, new object[] { EventArgs.Empty });

                DataGridView grid = Find<DataGridView>(admin, "sparePartsBox");
                // Exactly one grid row may be selected, otherwise Single throws.
                Func<int> selectedPart = () => Convert.ToInt32(grid.SelectedRows.Cast<DataGridViewRow>().Single().Cells["part_id"].Value);
                Assert.Equal(pumps.ToString(), Find<TreeView>(admin, "categoriesTree").SelectedNode.Name);
                Assert.Equal(product, admin.CurrentProduct);
                Assert.Equal(part, selectedPart());
                results.Close();

                // Opened while the part's product is shown, the results select the part at once.
                admin.SelectSparePart(other);
                // Selecting the other part first ensures that the later check reflects the
                // search's own selection.
                Assert.Equal(other, selectedPart());
                Find<Button>(admin, "searchButton").PerformClick();
                Application.DoEvents();
                Assert.Equal(part, selectedPart());
                admin.Close();
            }
        }
    }
}
