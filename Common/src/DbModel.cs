/*
 * Keeps a working copy of a SQLite catalogue database in memory and serves the app's category,
 * product, spare part, login and user-data queries from it. Changes go to the file-backed
 * connection, and the whole file database is then copied into a fresh in-memory connection so
 * later reads see them. Every method that writes through conn ends by calling LoadDbIntoMemory.
 * The part search is the only read that goes to the file connection instead of the copy. Callers
 * get results as ArrayLists of row objects, single nullable rows, booleans or DataSets.
 */
namespace Common
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.Data;
    using System.IO;
    using System.Data.SQLite;
    using System.Linq;
    using System.Text;
    using System.Reflection;

    /// <summary>
    /// Owns two open connections for its whole lifetime. Dispose closes both, so one instance
    /// should be disposed exactly once after its last query.
    /// </summary>
    public class DbModel : IDisposable
    {
        #region Variables
        /// <summary>
        /// File-backed connection, opened in the constructor. All INSERT, UPDATE, DELETE and ALTER
        /// statements and the part search run on it.
        /// </summary>
        protected SQLiteConnection conn;
        /// <summary>
        /// In-memory copy of the file database that most read methods query. LoadDbIntoMemory
        /// replaces this object on each reload, so a command or reader taken from an earlier
        /// instance must not be kept across a write.
        /// </summary>
        protected SQLiteConnection memoryConn;
        #endregion

        #region Сохранение БД в память
        /// <summary>
        /// Сохранение БД в память
        /// </summary>
        private void LoadDbIntoMemory()
        {
            // The old in-memory connection is closed and disposed before it is replaced. This call
            // therefore needs memoryConn to be non-null, which is why the constructor opens one
            // before the first load.
            memoryConn.Close();
            memoryConn.Dispose();
            // Each connection to ":memory:" gets its own private, empty database. Opening a new
            // one drops everything held by the previous copy, and the backup below then refills it
            // from the file.
            memoryConn = new SQLiteConnection("Data Source=:memory:");
            memoryConn.Open();
            // Copies the "main" database of conn into the "main" database of the new memory
            // connection. A page count of -1 copies all pages in one step, with no progress
            // callback and no retry delay. Schema and data are both copied, so columns added by
            // AlterTeldalixCategories also appear here.
            conn.BackupDatabase(memoryConn, "main", "main", -1, null, 0);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Reads the connection string named TeldalixDb from the application configuration. If that
        /// entry is absent, the indexer returns null and reading ConnectionString throws before the
        /// other constructor runs.
        /// </summary>
        public DbModel():
            this(ConfigurationManager.ConnectionStrings["TeldalixDb"].ConnectionString)
        {
        }

        public DbModel(string connString)
        {
            // Given a non-empty string, the constructor checks that the file it names exists and
            // substitutes a default path if not. A null or empty string is passed to
            // SQLiteConnection as is.
            string connectionString = connString;
            if (!string.IsNullOrEmpty(connectionString))
            {
                // The file path is taken by removing the exact lowercase text "data source=". For
                // example, "data source=C:\\db\\x.sqlite" is checked as "C:\\db\\x.sqlite". A
                // prefix written in another case stays in the string, the check fails, and the
                // default path is used.
                if (!File.Exists(connectionString.Replace("data source=", "")))
                {
                    // Default path: the DB subfolder next to the executing assembly, file
                    // teldalix.sqlite. For example, an assembly in C:\\App gives "data
                    // source=C:\\App\\DB\\teldalix.sqlite".
                    connectionString = "data source=" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DB\\teldalix.sqlite";
                }
            }
            conn = new SQLiteConnection(connectionString);
            // The file connection must be open before LoadDbIntoMemory, because the backup reads
            // from it.
            conn.Open();

            // Opened only so that LoadDbIntoMemory has a connection to close. The load then
            // replaces it with a fresh one holding the copied data.
            memoryConn = new SQLiteConnection("Data Source=:memory:");
            memoryConn.Open();
            LoadDbIntoMemory();

        }
        #endregion

        #region Работа с категориями
        #region Запрос на все категории
        /// <summary>
        /// Returns a CategoryRow for every category, sorted by name. If excludeCategory is given,
        /// that one id is left out. Reads the in-memory copy.
        /// </summary>
        public ArrayList GetAllCategoriesList(int? excludeCategory = null)
        {
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                string cond = "";
                // The id is written straight into the SQL text. Because it is an int?, only digits
                // and an optional minus sign can appear. For example, 5 gives " where category_id
                // <> 5".
                if (excludeCategory != null) cond = " where category_id <> " + excludeCategory;

                // ifnull maps a NULL parent to 0, so top-level categories come back with Parent =
                // 0 and Convert.ToInt32 never sees DBNull.
                cmd.CommandText = "SELECT category_id, name, ifnull(parent, 0) as parent FROM teldalix_categories " + cond + " ORDER BY name ASC";

                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                // The whole result is first loaded into the DataSet and then walked with a
                // DataTableReader, so the SQLite command is no longer in use while the list is
                // built.
                DataTableReader reader = ds.CreateDataReader();
                var arList = new ArrayList();

                while (reader.Read())
                    arList.Add(new CategoryRow() { CategoryId = Convert.ToInt32(reader["category_id"]), Name = reader["name"].ToString(), Parent = Convert.ToInt32(reader["parent"]) });

                reader.Close();
                return arList;
            }
        }
        #endregion

        #region Получить список категорий (продуктов)
        /// <param name="parent">Категория или null для получения всех категорий</param>
        /// <param name="excludeCategory">Категория, при запросе на получение которой необходимо исключить из списка. Используется при необходимости исключить категорию с айдишником excludeCategory из выборки, при запросе категорий по аргументу parent</param>
        public ArrayList GetCategoriesList(int? parent, int? excludeCategory = null)
        {
            // With parent null, returns only top-level categories sorted by name. With a parent
            // id, returns every descendant of that category at any depth, unsorted. Direct
            // children are reported with Parent = 0, so the subtree looks like a separate tree
            // rooted at the requested category.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                string cond = "";
                // This starts with "and" because both query branches already have a WHERE clause
                // it is appended to.
                if (excludeCategory != null) cond = " and category_id <> " + excludeCategory;

                if (parent != null)
                {
                    // Recursive walk: the seed holds every category with subtree_root set to its
                    // own parent. Each step adds the children of a row and keeps that row's
                    // subtree_root. Take 1 (no parent), 2 (parent 1) and 3 (parent 2). The seed
                    // gives (2, root 1) and (3, root 2), and recursion adds (3, root 1). Filtering
                    // root = 1 yields 2 with parent 0 and 3 with parent 2. The CTE declares four
                    // columns for c1.* plus one, so the table must have exactly category_id, name,
                    // parent, in that order.
                    cmd.CommandText = @"with recursive subcategories(category_id, name, parent, subtree_root) as (
                            select c1.*, c1.parent as subtree_root from teldalix_categories c1
                            union all
                            select c2.*, sc.subtree_root from teldalix_categories c2 inner join subcategories sc on sc.category_id = c2.parent
                        )

                        select category_id, name, case when ifnull(parent, 0) = @parent then 0 else ifnull(parent, 0) end as parent from subcategories where subtree_root = @parent " + cond;
                    // One parameter serves both places @parent appears: the subtree_root filter
                    // and the CASE that turns the requested parent into 0.
                    cmd.Parameters.Add(new SQLiteParameter("@parent", parent));
                }
                else
                {
                    // Top-level means parent is NULL or an empty string. Other values, including 0
                    // stored as a number, are treated as having a parent.
                    cmd.CommandText = "SELECT category_id, name, ifnull(parent, 0) as parent FROM teldalix_categories where (parent is null or parent like '') " + cond + " ORDER BY name ASC";
                }

                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                DataTableReader reader = ds.CreateDataReader();
                var arList = new ArrayList();

                while (reader.Read())
                    arList.Add(new CategoryRow() { CategoryId = Convert.ToInt32(reader["category_id"]), Name = reader["name"].ToString(), Parent = Convert.ToInt32(reader["parent"]) });

                reader.Close();
                return arList;
            }
        }
        #endregion

        #region Удаление категории

        /// <summary>
        /// Удаляет категорию.
        /// </summary>
        /// <param name="id">ID категории</param>
        public void DeleteCategory(int id)
        {
            // Removes the category row, then the spare parts and products that point at it, all on
            // the file connection, then reloads the copy. Only rows whose category_id equals id
            // are affected.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM teldalix_categories WHERE category_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();

                // Spare parts are deleted before products because this subquery finds them through
                // teldalix_products. If the products went first, the subquery would match nothing
                // and their parts would remain.
                cmd.CommandText = "DELETE FROM teldalix_spare_parts WHERE product_id IN (SELECT product_id FROM teldalix_products WHERE category_id = @id)";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM teldalix_products WHERE category_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
            // Without this reload, reads from the in-memory copy would still return the deleted
            // rows.
            LoadDbIntoMemory();
        }

        #endregion

        #region Добавление категории

        /// <summary>
        /// Добавляет категорию.
        /// </summary>
        /// <param name="name">Название</param>
        public void AddCategory(string name, int? parent)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // A null parent is stored as NULL. The read methods report it as 0, and
                // GetCategoriesList(null) lists it among the top-level categories.
                cmd.CommandText = "INSERT INTO teldalix_categories(name, parent) VALUES(@name, @parent)";
                cmd.Parameters.Add(new SQLiteParameter("@name", name));
                cmd.Parameters.Add(new SQLiteParameter("@parent", parent));
                cmd.ExecuteNonQuery();
            }
            LoadDbIntoMemory();
        }

        #endregion

        #region Изменение категории

        /// <summary>
        /// Сохраняет категорию
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">Название</param>
        /// <param name="parent">Родитель</param>
        public void UpdateCategory(int id, string name, int? parent)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // Overwrites both name and parent. Passing null for parent makes the category
                // top-level.
                cmd.CommandText = "UPDATE teldalix_categories SET name = @name, parent = @parent WHERE category_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@name", name));
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.Parameters.Add(new SQLiteParameter("@parent", parent));
                cmd.ExecuteNonQuery();
            }
            LoadDbIntoMemory();
        }

        #endregion

        #region Получить данные наименования конвейера

        /// <summary>
        /// Получение данных наименования конвейера
        /// </summary>
        /// <param name="categoryId">ID категории</param>
        /// <returns>Поля категории: name, parent</returns>
        public CategoryRow? GetCategoryInfo(int categoryId)
        {
            // Returns the category with its NULL parent mapped to 0, or null when no row has that
            // id.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT category_id, name, ifnull(parent, 0) as parent FROM teldalix_categories WHERE category_id = @category_id";
                cmd.Parameters.Add(new SQLiteParameter("@category_id", categoryId));
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        var r = new CategoryRow() { CategoryId = Convert.ToInt32(dr["category_id"]), Name = Convert.ToString(dr["name"]) };
                        r.Parent = Convert.ToInt32(dr["parent"]);
                        return r;
                    }
                }
            }

            return null;
        }

        #endregion
        #endregion

        #region Работа с продуктами
        /// <summary>
        /// True only when a product with this id also has exactly this name. A wrong name gives
        /// false even if the id exists.
        /// </summary>
        public bool ProductExists(int productId, string name)
        {
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT product_id FROM teldalix_products WHERE product_id = @product_id and name = @name";
                cmd.Parameters.Add(new SQLiteParameter("@product_id", productId));
                cmd.Parameters.Add(new SQLiteParameter("@name", name));
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    return dr.Read();
                }
            }
        }
        /// <summary>
        /// Same check as ProductExists, for categories: both id and name must match one row.
        /// </summary>
        public bool CategoryExists(int categoryId, string name)
        {
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM teldalix_categories WHERE category_id = @category_id and name = @name";
                cmd.Parameters.Add(new SQLiteParameter("@category_id", categoryId));
                cmd.Parameters.Add(new SQLiteParameter("@name", name));
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    return dr.Read();
                }
            }
        }
        #region Данные продукта

        /// <summary>
        /// Возвращает данные продукта
        /// </summary>
        /// <param name="productId">ID продукта</param>
        public ProductRow? GetProductInfo(int productId)
        {
            // Returns null when the id is not found. Convert.ToString turns a NULL text column
            // into an empty string. A NULL in product_id or category_id would make Convert.ToInt32
            // throw instead.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM teldalix_products WHERE product_id = @product_id";
                cmd.Parameters.Add(new SQLiteParameter("@product_id", productId));
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        return new ProductRow()
                        {
                            ProductId = Convert.ToInt32(dr["product_id"]),
                            Image = Convert.ToString(dr["image"]),
                            Description = Convert.ToString(dr["description"]),
                            CategoryId = Convert.ToInt32(dr["category_id"]),
                            Name = Convert.ToString(dr["name"]),
                            Articul = Convert.ToString(dr["articul"])
                        };
                        
                    }
                }
            }

            return null;
        }

        #endregion

        #region Получить список продуктов

        /// <summary>
        /// Получить список продуктов по категории
        /// </summary>
        /// <param name="categoryId">Категория для выборки.</param>
        public ArrayList GetProductsList(int categoryId)
        {
            // Returns the products of one category sorted by name, as ProductRow items, from the
            // in-memory copy. Products in subcategories are not included.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM teldalix_products WHERE category_id = @category_id ORDER BY name ASC";
                cmd.Parameters.Add(new SQLiteParameter("@category_id", categoryId));
                SQLiteDataReader dr = cmd.ExecuteReader();
                ArrayList arList = new ArrayList();

                while (dr.Read())
                    arList.Add(new ProductRow()
                    {
                        ProductId = Convert.ToInt32(dr["product_id"]),
                        CategoryId = Convert.ToInt32(dr["category_id"]),
                        Name = dr["name"].ToString(),
                        Description = dr["description"].ToString(),
                        Image = dr["image"].ToString(),
                        Articul = Convert.ToString(dr["articul"]),
                    });
                dr.Close();
                return arList;
            }
        }

        #endregion

        #region Удаление продукта

        /// <summary>
        /// Удаляет конвейр
        /// </summary>
        /// <param name="id">ID продукта</param>
        public void DeleteProduct(int id)
        {
            // Deletes the product and then its spare parts. The order does not matter here because
            // the second statement matches on product_id directly rather than through
            // teldalix_products.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM teldalix_products WHERE product_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM teldalix_spare_parts WHERE product_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
            LoadDbIntoMemory();
        }

        #endregion

        #region Добавление продукта

        /// <summary>
        /// Добавляет продукт.
        /// </summary>
        public void AddProduct(int categoryId, string name, string description, string image, string articul)
        {
            // Inserts on the file connection and reloads the copy. The new product id is not
            // returned, so a caller that needs it has to look it up.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO teldalix_products(category_id, name, description, image, articul) VALUES(@category_id, @name, @description, @image, @articul)";
                cmd.Parameters.Add(new SQLiteParameter("@category_id", categoryId));
                cmd.Parameters.Add(new SQLiteParameter("@name", name));
                cmd.Parameters.Add(new SQLiteParameter("@description", description));
                cmd.Parameters.Add(new SQLiteParameter("@image", image));
                cmd.Parameters.Add(new SQLiteParameter("@articul", articul));
                cmd.ExecuteNonQuery();
            }

            LoadDbIntoMemory();
        }
        /// <summary>
        /// Convenience overload that unpacks a ProductRow. Its ProductId is ignored because the
        /// database assigns a new one.
        /// </summary>
        public void AddProduct(ProductRow product)
        {
            AddProduct(product.CategoryId, product.Name, product.Description, product.Image, product.Articul);
        }
        #endregion

        #region Изменение продукта

        /// <summary>
        /// Сохраняет продукт
        /// </summary>
        /// <param name="id">ID</param>
        public void UpdateProduct(int id, int categoryId, string name, string description, string image, string articul)
        {
            // Overwrites every column of the product, including category_id, so passing a
            // different categoryId moves the product to that category.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "UPDATE teldalix_products SET category_id = @category_id, name = @name, description = @description, image = @image, articul = @articul WHERE product_id = @product_id";
                cmd.Parameters.Add(new SQLiteParameter("@product_id", id));
                cmd.Parameters.Add(new SQLiteParameter("@category_id", categoryId));
                cmd.Parameters.Add(new SQLiteParameter("@name", name));
                cmd.Parameters.Add(new SQLiteParameter("@description", description));
                cmd.Parameters.Add(new SQLiteParameter("@image", image));
                cmd.Parameters.Add(new SQLiteParameter("@articul", articul));
                cmd.ExecuteNonQuery();
            }

            LoadDbIntoMemory();
        }

        /// <summary>
        /// Unpacks a ProductRow. ProductId picks the row to update, and the other fields replace
        /// its values.
        /// </summary>
        public void UpdateProduct(ProductRow product)
        {
            UpdateProduct(product.ProductId, product.CategoryId, product.Name, product.Description, product.Image, product.Articul);
        }

        #endregion

        #endregion

        #region Работа с деталями

        #region Данные детали

        /// <summary>
        /// Возвращает данные детали
        /// </summary>
        /// <param name="partId">ID детали</param>
        public SparePart? GetPartInfo(int partId)
        {
            // Reads one spare part joined with its product's name. Because of the LEFT JOIN, a
            // part whose product row is missing still comes back, with ProductName set to an empty
            // string from the NULL.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                StringBuilder strFields = new StringBuilder();
                strFields.Append("SELECT sp.part_id, sp.product_id, sp.articul, sp.number, sp.picture_number, sp.x, sp.y, sp.title, sp.description, sp.norma, sp.price, sp.class, sp.comment, p.name AS product_name ");
                strFields.Append("FROM teldalix_spare_parts AS sp ");
                strFields.Append("LEFT JOIN teldalix_products AS p ON p.product_id = sp.product_id ");
                strFields.Append("WHERE part_id = @part_id");

                cmd.CommandText = strFields.ToString();
                cmd.Parameters.Add(new SQLiteParameter("@part_id", partId));
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    // The optional text columns and price are checked for DBNull explicitly,
                    // giving "" and 0. The integer columns are converted directly, so a NULL in
                    // number, x or y throws.
                    if (dr.Read())
                        return new SparePart()
                        {
                            ProductId = Convert.ToInt32(dr["product_id"]),
                            PartId = Convert.ToInt32(dr["part_id"]),                        
                            Title = Convert.ToString(dr["title"]),
                            Number = Convert.ToInt32(dr["number"]),
                            Articul = Convert.ToString(dr["articul"]),
                            PictureNumber = Convert.ToString(dr["picture_number"]),
                            X = Convert.ToInt32(dr["x"]),
                            Y = Convert.ToInt32(dr["y"]),
                            ProductName = Convert.ToString(dr["product_name"]),
                            Description = dr["description"] == DBNull.Value ? "" : Convert.ToString(dr["description"]),
                            Norma = dr["norma"] == DBNull.Value ? "" : Convert.ToString(dr["norma"]),
                            Class = dr["class"] == DBNull.Value ? "" : Convert.ToString(dr["class"]),
                            Price = dr["price"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["price"]),
                            Comment = dr["comment"] == DBNull.Value ? "" : Convert.ToString(dr["comment"])
                        };
                }
            }

            return null;
        }

        #endregion
        #region Получить список деталей

        /// <summary>
        /// Получение списка деталей
        /// </summary>
        /// <param name="productId">ID продукта</param>
        public ArrayList GetPartsList(int productId)
        {
            // Lists the parts of one product from the in-memory copy, without the product name.
            // Sorting casts picture_number to an integer, so "2" comes before "10". Text with no
            // leading digits sorts as 0, and "12a" sorts as 12.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT part_id, product_id, articul, number, picture_number, x, y, title, description, norma, price, class, comment FROM teldalix_spare_parts WHERE product_id = @product_id ORDER BY CAST(picture_number AS INTEGER) ASC";
                cmd.Parameters.Add(new SQLiteParameter("@product_id", productId));
                SQLiteDataReader dr = cmd.ExecuteReader();
                ArrayList arList = new ArrayList();

                while (dr.Read())
                {
                    // ProductName is not set here because this query does not join
                    // teldalix_products. Callers that need it should use GetPartInfo.
                    arList.Add(new SparePart()
                    {
                        ProductId = Convert.ToInt32(dr["product_id"]),
                        PartId = Convert.ToInt32(dr["part_id"]),
                        Title = Convert.ToString(dr["title"]),
                        Number = Convert.ToInt32(dr["number"]),
                        Articul = Convert.ToString(dr["articul"]),
                        PictureNumber = Convert.ToString(dr["picture_number"]),
                        X = Convert.ToInt32(dr["x"]),
                        Y = Convert.ToInt32(dr["y"]),
                        Description = dr["description"] == DBNull.Value ? "" : Convert.ToString(dr["description"]),
                        Norma = dr["norma"] == DBNull.Value ? "" : Convert.ToString(dr["norma"]),
                        Class = dr["class"] == DBNull.Value ? "" : Convert.ToString(dr["class"]),
                        Price = dr["price"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["price"]),
                        Comment = dr["comment"] == DBNull.Value ? "" : Convert.ToString(dr["comment"])
                    });
                }

                dr.Close();

                return arList;
            }
        }

        #endregion

        #region Удаление детали

        /// <summary>
        /// Удаляет деталь
        /// </summary>
        /// <param name="id">ID детали</param>
        public void DeletePart(int id)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // Removes exactly one part by its id. Other parts with the same articul are
                // untouched.
                cmd.CommandText = "DELETE FROM teldalix_spare_parts WHERE part_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }

            LoadDbIntoMemory();
        }

        #endregion

        #region Добавление детали
        /// <summary>
        /// Добавляет деталь
        /// </summary>
        /// <returns>part id</returns>
        public int AddPart(int productId, string title, string articul, int number, string pictureNumber, int x, int y, string description, string norma, decimal price, string _class, string comment)
        {
            // Inserts the part on the file connection, reloads the in-memory copy and returns the
            // new row id. The order matters: the reload happens before the id is read, and the id
            // is read from conn, not from the copy.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO teldalix_spare_parts(" +
                    "product_id, " +
                    "title, " +
                    "articul, " +
                    "number, " +
                    "picture_number, " +
                    "x, " +
                    "y, " +
                    "description, " +
                    "norma, " +
                    "price, " +
                    "class, " +
                    "comment) " +
                    
                    "VALUES(" +
                    "@product_id, " +                    
                    "@title, " +
                    "@articul, " +
                    "@number, " +
                    "@picture_number, " +
                    "@x, " +
                    "@y, " +
                    "@description, " +
                    "@norma, " +
                    "@price, " +
                    "@class, " +
                    "@comment)";

                cmd.Parameters.Add(new SQLiteParameter("@product_id", productId));
                cmd.Parameters.Add(new SQLiteParameter("@title", title));
                cmd.Parameters.Add(new SQLiteParameter("@articul", articul));
                cmd.Parameters.Add(new SQLiteParameter("@number", number));
                cmd.Parameters.Add(new SQLiteParameter("@picture_number", pictureNumber));
                cmd.Parameters.Add(new SQLiteParameter("@x", x));
                cmd.Parameters.Add(new SQLiteParameter("@y", y));
                cmd.Parameters.Add(new SQLiteParameter("@description", description));
                cmd.Parameters.Add(new SQLiteParameter("@norma", norma));
                cmd.Parameters.Add(new SQLiteParameter("@price", price));                
                cmd.Parameters.Add(new SQLiteParameter("@class", _class));
                cmd.Parameters.Add(new SQLiteParameter("@comment", comment));
                cmd.ExecuteNonQuery();
                // Refreshes the copy inside the using block, so the new part is readable from
                // memoryConn before this method returns.
                LoadDbIntoMemory();

                using (SQLiteCommand c = conn.CreateCommand())
                {
                    // last_insert_rowid is tracked per connection, so it has to be asked on conn,
                    // the connection that ran the INSERT. int.Parse of the scalar's text gives the
                    // part id, which is an Int32 like the other ids in this class.
                    c.CommandText = "select last_insert_rowid()";
                    return int.Parse(c.ExecuteScalar().ToString());
                }
            }
        }
        /// <summary>
        /// Unpacks a SparePart for the full AddPart. Its PartId and ProductName are not used.
        /// </summary>
        public int AddPart(SparePart item)
        {
            return AddPart(item.ProductId, item.Title, item.Articul, item.Number, item.PictureNumber, item.X, item.Y, item.Description, item.Norma, item.Price, item.Class, item.Comment);
        }
        #endregion

        #region Изменение детали
        /// <summary>
        /// Сохраняет деталь
        /// </summary>
        /// <param name="id">Деталь</param>
        /// <param name="title">Название</param>
        public void UpdatePart(int id, string title, string articul, int number, string pictureNumber, int x, int y, string description, string norma, decimal price, string _class, string comment)
        {
            // Rewrites every editable column of one part chosen by part_id. product_id is not in
            // the SET list, so a part cannot be moved to another product this way.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = 
                    "UPDATE teldalix_spare_parts SET " +
                    "title = @title, " +
                    "articul = @articul, " +
                    "number = @number, " +
                    "picture_number = @picture_number, " +
                    "x = @x, " +
                    "y = @y, " +
                    "description = @description, " +
                    "norma = @norma, " +
                    "price = @price, " +
                    "class = @class, " +
                    "comment = @comment " +
                    "WHERE part_id = @id";
                
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.Parameters.Add(new SQLiteParameter("@title", title));
                cmd.Parameters.Add(new SQLiteParameter("@articul", articul));
                cmd.Parameters.Add(new SQLiteParameter("@number", number));
                cmd.Parameters.Add(new SQLiteParameter("@picture_number", pictureNumber));
                cmd.Parameters.Add(new SQLiteParameter("@x", x));
                cmd.Parameters.Add(new SQLiteParameter("@y", y));
                cmd.Parameters.Add(new SQLiteParameter("@description", description));
                cmd.Parameters.Add(new SQLiteParameter("@norma", norma));
                cmd.Parameters.Add(new SQLiteParameter("@price", price));
                cmd.Parameters.Add(new SQLiteParameter("@class", _class));
                cmd.Parameters.Add(new SQLiteParameter("@comment", comment));
                cmd.ExecuteNonQuery();
                LoadDbIntoMemory();
            }
        }
        /// <summary>
        /// Unpacks a SparePart. PartId picks the row, and ProductId and ProductName are not
        /// written.
        /// </summary>
        public void UpdatePart(SparePart item)
        {
            UpdatePart(item.PartId, item.Title, item.Articul, item.Number, item.PictureNumber, item.X, item.Y, item.Description, item.Norma, item.Price, item.Class, item.Comment);
        }
        #region Изменение данных для выбранной детали
        /// <summary>
        /// Updates spare part data
        /// </summary>
        /// <param name="articul">part articul</param>
        public void UpdatePartData(string articul, string description, string norma, decimal price, string _class)
        {
            // Matches on articul, not part_id. It sets description, norma, price and class on all
            // parts with that articul, across every product, and leaves title, number, position
            // and comment unchanged.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText =
                    "UPDATE teldalix_spare_parts SET " +
                    "description = @description, " +
                    "norma = @norma, " +
                    "price = @price, " +
                    "class = @class " +                    
                    "WHERE articul = @articul";

                cmd.Parameters.Add(new SQLiteParameter("@articul", articul));
                cmd.Parameters.Add(new SQLiteParameter("@description", description));
                cmd.Parameters.Add(new SQLiteParameter("@norma", norma));
                cmd.Parameters.Add(new SQLiteParameter("@price", price));
                cmd.Parameters.Add(new SQLiteParameter("@class", _class));
                cmd.ExecuteNonQuery();
                LoadDbIntoMemory();
            }
        }
        #endregion    
        #region Изменение комментария к детали
        /// <summary>
        /// Изменение комментария
        /// </summary>
        /// <param name="id">ID детали</param>
        /// <param name="comment">Комментарий</param>
        public void UpdatePartComment(int id, string comment)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // Replaces only the comment of one part. An empty string is stored as text, unlike
                // DeletePartComment, which stores NULL.
                cmd.CommandText = "UPDATE teldalix_spare_parts SET comment = @comment WHERE part_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.Parameters.Add(new SQLiteParameter("@comment", comment));
                cmd.ExecuteNonQuery();
                LoadDbIntoMemory();
            }
        }
        #endregion
        #region Удаление комментария
        /// <summary>
        /// Удаление комментария
        /// </summary>
        /// <param name="id">part id</param>
        public void DeletePartComment(int id)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // Stores NULL. GetPartInfo and GetPartsList map that back to an empty Comment.
                cmd.CommandText = "UPDATE teldalix_spare_parts SET comment = NULL WHERE part_id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
                LoadDbIntoMemory();
            }
        }
        #endregion
        #endregion

        #endregion

        #region Поиск по детали
        /// <summary>
        /// Finds parts whose articul or title contains searchText and returns them in a DataSet
        /// with the product name and ids. The display columns are aliased with their column
        /// headers. This query runs on the file connection, not the in-memory copy.
        /// </summary>
        public DataSet GetSearchResults(string searchText)
        {
            DataSet ds = null;
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT sp.part_id, p.product_id, p.category_id, sp.articul AS [Артикул], sp.title AS [Наименование], p.name AS [Продукт] FROM teldalix_spare_parts AS sp LEFT JOIN teldalix_products AS p ON p.product_id = sp.product_id WHERE sp.articul LIKE @search OR sp.title LIKE @search";
                // The text is wrapped as "%text%", so a "%" or "_" typed by the user acts as a
                // wildcard. An empty or null searchText gives "%%", which matches every part with
                // a non-NULL articul or title.
                cmd.Parameters.Add(new SQLiteParameter("@search", "%" + searchText + "%"));
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                da.Fill(ds);
            }

            return ds;
        }

        #endregion

        /// <summary>
        /// Same rows and order as GetPartsList, returned as a DataSet for binding, with
        /// picture_number as the first column. Reads the in-memory copy.
        /// </summary>
        public DataSet GetSparePartsList(int productId)
        {
            DataSet ds = null;
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT picture_number, part_id, product_id, articul, title, number, x, y, description, norma, price, class, comment FROM teldalix_spare_parts WHERE product_id = @product_id ORDER BY CAST(picture_number AS INTEGER) ASC";
                cmd.Parameters.Add(new SQLiteParameter("product_id", productId));
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                da.Fill(ds);
            }
            return ds;
        }

        #region Вход в приложение
        /// <summary>
        /// Вход в приложение
        /// </summary>
        /// <param name="username">Логин</param>
        /// <param name="password">Пароль</param>
        public bool Login(string username, string password){
            // Hashes the given password with Utils.GetMd5Hash and counts users whose username and
            // stored password both equal the inputs. Any count above zero is treated as a
            // successful login.
            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM teldalix_users WHERE username = @username AND password = @password";
                cmd.Parameters.Add(new SQLiteParameter("@username", username));
                cmd.Parameters.Add(new SQLiteParameter("@password", Utils.GetMd5Hash(password)));
                int res = Convert.ToInt32(cmd.ExecuteScalar());
                if (res == 0) return false;
                else return true;
            }
        }
        #endregion

        #region Информация о пользователе
        /// <summary>
        /// Returns the contact name and company from the first row of teldalix_user_data. If the
        /// table is empty, it returns a new UserData with its default values.
        /// </summary>
        public UserData GetUserData()
        {
            UserData res = new UserData();

            using (SQLiteCommand cmd = memoryConn.CreateCommand())
            {
                cmd.CommandText = "SELECT contact_name, company FROM teldalix_user_data";
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        return new UserData()
                        {
                            ContactName = Convert.ToString(dr["contact_name"]),
                            Company = Convert.ToString(dr["company"])
                        };
                    
                    }
                }
            }

            return res;
        }

        #endregion

        #region Сохранение информации о пользователе
        /// <summary>
        /// Save User information
        /// </summary>
        /// <param name="data">User information</param>
        public void SaveUserData(UserData data)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // This UPDATE has no WHERE clause, so it changes every row of teldalix_user_data.
                // If the table has no rows, nothing is saved and no error is raised.
                cmd.CommandText = "UPDATE teldalix_user_data SET contact_name = @name, company = @company";
                cmd.Parameters.Add(new SQLiteParameter("@name", data.ContactName));
                cmd.Parameters.Add(new SQLiteParameter("@company", data.Company));
                cmd.ExecuteNonQuery();

                LoadDbIntoMemory();
            }
        }
        #endregion

        #region Closing and disposing connection
        /// <summary>
        /// Reloads the copy, then closes and disposes the in-memory connection before the file
        /// connection. After this, any method call on the instance fails because both connections
        /// are closed.
        /// </summary>
        public void Dispose()
        {
            LoadDbIntoMemory();
            memoryConn.Close();
            memoryConn.Dispose();
            conn.Close();
            conn.Dispose();
        }
        #endregion

        /// <summary>
        /// Makes sure teldalix_categories has a parent column, which GetCategoriesList and the
        /// category write methods depend on. It lists the table's columns and adds parent as
        /// NUMERIC only if none has that name, so calling it again does nothing.
        /// </summary>
        public void AlterTeldalixCategories()
        {
            DataSet ds = null;
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA table_info(teldalix_categories)";
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                da.Fill(ds);
            }

            DataTableReader r = ds.CreateDataReader();
            bool exists = false;
            // Stops reading as soon as a column named exactly "parent" is seen. The comparison is
            // case-sensitive.
            while (r.Read() && !exists)
            {
                if (r["name"].ToString() == "parent") exists = true;
            }
            r.Close();

            if (!exists)
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    // Existing rows get NULL in the new column, which the read methods report as a
                    // parent of 0, making them top-level.
                    cmd.CommandText = "alter table teldalix_categories add parent NUMERIC";
                    cmd.ExecuteNonQuery();
                }
            }

            // Reloads so the in-memory copy gets the new column as well. Without this, queries on
            // memoryConn that name parent would fail until the next write.
            LoadDbIntoMemory();
        }
    }
}
