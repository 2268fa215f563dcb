/*
 * Pairs a column name and database name with an optional number.
 */
namespace Common
{
    public class ColumnNameNumber
    {
        public string ColumnName { get; set; }
        public int? Number { get; set; }
        public string DatabaseName { get; set; }
    }
}
