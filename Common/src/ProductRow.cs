/*
 * Value type holding one product record with its ids, text fields and an index.
 */
using System;

namespace Common
{
    public struct ProductRow
    {
        public int ProductId { get; set; }
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Articul { get; set; }
        /// <summary>
        /// Reads as zero when never set.
        /// </summary>
        public int Index { get; set; }
    }
    
}
