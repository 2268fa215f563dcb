/*
 * Value type holding one category's id, name and optional parent id.
 */
namespace Common
{
    public struct CategoryRow
    {
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public int? Parent { get; set; }
    }
}
