/*
 * xUnit tests of DbModel run against a database from TestDb. They cover the category tree and its
 * queries, cascading deletes of categories and products, part editing, comments and ordering,
 * search, login, stored user data, and the schema change that adds a parent column. Each test
 * opens its own DbModel. Tests that need a prepared or reopened file take a path from TestDb.Copy
 * first.
 */
using System.Collections;
using System.Data;
using System.Linq;
using Common;
using Xunit;

namespace Tests
{
    public class DbModelTests
    {
        /// <summary>
        /// Single fails the test when the name is missing or appears twice, so category names
        /// within a test must be unique.
        /// </summary>
        static int IdOf(ArrayList categories, string name)
        {
            return categories.Cast<CategoryRow>().Single(c => c.Name == name).CategoryId;
        }

        [Fact]
        public void CategoriesFormATree()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddCategory("Root", null);
                int root = IdOf(db.GetAllCategoriesList(), "Root");
                db.AddCategory("Child", root);
                int child = IdOf(db.GetAllCategoriesList(), "Child");
                db.AddCategory("Grandchild", child);
                db.AddCategory("Other", null);

                // Given an id, GetAllCategoriesList leaves out only that category and keeps its
                // descendants. GetCategoriesList(null) gives the top-level categories in name
                // order.
                Assert.Equal(new[] { "Child", "Grandchild", "Other" }, db.GetAllCategoriesList(root).Cast<CategoryRow>().Select(c => c.Name));
                Assert.Equal(new[] { "Other", "Root" }, db.GetCategoriesList(null).Cast<CategoryRow>().Select(c => c.Name));

                // The subtree holds root's descendants but not root itself, sorted here because
                // its order is not asserted. A child directly under root reports Parent 0, while
                // the grandchild keeps its parent's real id.
                var subtree = db.GetCategoriesList(root).Cast<CategoryRow>().OrderBy(c => c.Name).ToList();
                Assert.Equal(new[] { "Child", "Grandchild" }, subtree.Select(c => c.Name));
                Assert.Equal(0, subtree[0].Parent);
                Assert.Equal(child, subtree[1].Parent);
                // With a second id, Child drops out of root's subtree but its descendant
                // Grandchild stays.
                Assert.Equal(new[] { "Grandchild" }, db.GetCategoriesList(root, child).Cast<CategoryRow>().Select(c => c.Name));

                // A null parent moves the category to the top level, where it then reports parent
                // 0.
                db.UpdateCategory(child, "Moved", null);
                Assert.Equal(0, db.GetCategoryInfo(child).Value.Parent);
                Assert.Equal(new[] { "Moved", "Other", "Root" }, db.GetCategoriesList(null).Cast<CategoryRow>().Select(c => c.Name));
            }
        }

        [Fact]
        public void DeleteCategoryRemovesItsProductsAndParts()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddCategory("Gone", null);
                db.AddCategory("Kept", null);
                int gone = IdOf(db.GetAllCategoriesList(), "Gone");
                int kept = IdOf(db.GetAllCategoriesList(), "Kept");
                db.AddProduct(gone, "P1", "", "", "");
                db.AddProduct(kept, "P2", "", "", "");
                int p1 = ((ProductRow)db.GetProductsList(gone)[0]).ProductId;
                int p2 = ((ProductRow)db.GetProductsList(kept)[0]).ProductId;
                int part1 = db.AddPart(p1, "t1", "a1", 1, "1", 0, 0, "", "", 0, "", "");
                int part2 = db.AddPart(p2, "t2", "a2", 1, "1", 0, 0, "", "", 0, "", "");

                // The product and part under Kept show that the delete reaches only the deleted
                // category's own product and part.
                db.DeleteCategory(gone);

                Assert.Null(db.GetCategoryInfo(gone));
                Assert.Empty(db.GetProductsList(gone));
                Assert.Null(db.GetPartInfo(part1));
                Assert.NotNull(db.GetProductInfo(p2));
                Assert.NotNull(db.GetPartInfo(part2));
            }
        }

        [Fact]
        public void ProductsAreAddedUpdatedAndDeletedWithTheirParts()
        {
            using (DbModel db = TestDb.Open())
            {
                // Categories 3 and 4 are used here without being created first.
                db.AddProduct(new ProductRow { CategoryId = 3, Name = "Конвейер", Description = "d", Image = "i.png", Articul = "K-1" });
                ProductRow product = (ProductRow)db.GetProductsList(3)[0];
                Assert.True(db.ProductExists(product.ProductId, "Конвейер"));
                Assert.False(db.ProductExists(product.ProductId, "Другой"));

                product.Name = "Новый";
                product.CategoryId = 4;
                // The update also moves the product to category 4, which leaves category 3 empty.
                db.UpdateProduct(product);
                ProductRow info = db.GetProductInfo(product.ProductId).Value;
                Assert.Equal(new object[] { "Новый", 4, "d", "i.png", "K-1" }, new object[] { info.Name, info.CategoryId, info.Description, info.Image, info.Articul });
                Assert.Empty(db.GetProductsList(3));

                int part = db.AddPart(product.ProductId, "t", "a", 1, "1", 0, 0, "", "", 0, "", "");
                // Deleting a product takes its parts with it.
                db.DeleteProduct(product.ProductId);
                Assert.Null(db.GetProductInfo(product.ProductId));
                Assert.Null(db.GetPartInfo(part));
            }
        }

        [Fact]
        public void PartsAreAddedUpdatedAndCommented()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddProduct(1, "Насос", "", "", "");
                int product = ((ProductRow)db.GetProductsList(1)[0]).ProductId;
                // AddPart returns the new part's id, and the rest of the test works from it.
                int first = db.AddPart(product, "Вал", "007", 2, "10", 5, 6, "desc", "1.5", 12.5m, "A", "");
                int second = db.AddPart(product, "Ось", "008", 1, "9", 0, 0, "", "", 0, "", "");
                Assert.NotEqual(first, second);

                SparePart part = db.GetPartInfo(first).Value;
                Assert.Equal("Насос", part.ProductName);
                Assert.Equal(new object[] { "Вал", "007", 2, "10", 5, 6, "desc", "1.5", 12.5m, "A" },
                    new object[] { part.Title, part.Articul, part.Number, part.PictureNumber, part.X, part.Y, part.Description, part.Norma, part.Price, part.Class });

                part.Title = "Вал 2";
                part.Number = 3;
                db.UpdatePart(part);
                // Parts are matched by article here, so only the 007 part changes and the 008 part
                // keeps its empty description.
                db.UpdatePartData("007", "new desc", "2", 7m, "B");
                part = db.GetPartInfo(first).Value;
                Assert.Equal(new object[] { "Вал 2", 3, "new desc", "2", 7m, "B" }, new object[] { part.Title, part.Number, part.Description, part.Norma, part.Price, part.Class });
                Assert.Equal("", db.GetPartInfo(second).Value.Description);

                db.UpdatePartComment(first, "проверить");
                Assert.Equal("проверить", db.GetPartInfo(first).Value.Comment);
                // A removed comment reads back as an empty string, not null.
                db.DeletePartComment(first);
                Assert.Equal("", db.GetPartInfo(first).Value.Comment);

                // Ordered by picture number as a number: 9 before 10.
                Assert.Equal(new[] { second, first }, db.GetPartsList(product).Cast<SparePart>().Select(p => p.PartId));
                // The DataSet form used by the admin grid keeps the same order.
                Assert.Equal(new[] { second, first }, db.GetSparePartsList(product).Tables[0].Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r["part_id"])));

                db.DeletePart(second);
                Assert.Null(db.GetPartInfo(second));
            }
        }

        [Fact]
        public void SearchFindsPartsByArticleAndTitle()
        {
            using (DbModel db = TestDb.Open())
            {
                db.AddProduct(2, "Насос", "", "", "");
                int product = ((ProductRow)db.GetProductsList(2)[0]).ProductId;
                int part = db.AddPart(product, "Подшипник", "XZ-42", 1, "1", 0, 0, "", "", 0, "", "");
                db.AddPart(product, "Вал", "B-1", 1, "1", 0, 0, "", "", 0, "", "");

                // One string matches inside the article and the other inside the title, so both
                // fields are searched by substring.
                foreach (string text in new[] { "Z-4", "шипн" })
                {
                    DataRow found = Assert.Single(db.GetSearchResults(text).Tables[0].Rows.Cast<DataRow>());
                    // The columns are part id, product id and category id as 64-bit integers, then
                    // article, title and product name.
                    Assert.Equal(new object[] { (long)part, (long)product, 2L, "XZ-42", "Подшипник", "Насос" }, found.ItemArray);
                }
                Assert.Empty(db.GetSearchResults("нет такого").Tables[0].Rows);
            }
        }

        [Fact]
        public void LoginChecksTheStoredMd5()
        {
            string path = TestDb.Copy();
            // MD5 of "secret".
            TestDb.Exec(path, "INSERT INTO teldalix_users(username, password) VALUES('admin', '5ebe2294ecd0e0f08eab7690d2a6ee69')");
            using (DbModel db = TestDb.Open(path))
            {
                // The password check is case-sensitive, and an unknown user fails.
                Assert.True(db.Login("admin", "secret"));
                Assert.False(db.Login("admin", "Secret"));
                Assert.False(db.Login("guest", "secret"));
            }
        }

        [Fact]
        public void UserDataIsSavedAndReadBack()
        {
            string path = TestDb.Copy();
            using (DbModel db = TestDb.Open(path))
            {
                // Writing and reading through separate DbModel instances on one file shows the
                // data is stored in the database.
                db.SaveUserData(new UserData { ContactName = "Иванов", Company = "ООО Ромашка" });
            }
            using (DbModel db = TestDb.Open(path))
            {
                UserData data = db.GetUserData();
                Assert.Equal("Иванов", data.ContactName);
                Assert.Equal("ООО Ромашка", data.Company);
            }
        }

        [Fact]
        public void AlterTeldalixCategoriesAddsTheParentColumn()
        {
            string path = TestDb.Copy();
            // Recreates the categories table with only an id and a name.
            TestDb.Exec(path, "DROP TABLE teldalix_categories; CREATE TABLE teldalix_categories(category_id INTEGER PRIMARY KEY, name TEXT)");
            using (DbModel db = TestDb.Open(path))
            {
                db.AlterTeldalixCategories();
                // The second call must not fail now that the column exists.
                db.AlterTeldalixCategories();
                db.AddCategory("Root", null);
                db.AddCategory("Child", IdOf(db.GetAllCategoriesList(), "Root"));
                // Parents are stored after the change, so Child is not top-level.
                Assert.Equal(new[] { "Root" }, db.GetCategoriesList(null).Cast<CategoryRow>().Select(c => c.Name));
            }
        }
    }
}
