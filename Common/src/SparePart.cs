/*
 * Value type holding one spare part record: ids, text fields, integers X and Y, and a price.
 */
namespace Common
{
    /// <summary>
    /// Being a struct, each assignment copies every field.
    /// </summary>
    public struct SparePart
    {
        public int PartId { get; set; }
        public int ProductId { get; set; }
        public string Articul { get; set; }
        public string Title { get; set; }
        public int Number { get; set; }
        public string PictureNumber { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public string Norma { get; set; }
        /// <summary>
        /// Decimal keeps the price exact in base ten, unlike double.
        /// </summary>
        public decimal Price { get; set; }
        public string Class { get; set; }
        public string Comment { get; set; }
    }

}
