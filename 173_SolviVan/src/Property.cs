/*
 * Holds one value with its display text and description, marked serializable.
 */
using System;

namespace SolviVan
{
    [Serializable()]
    public class Property
    {
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public string Description { get; set; }
    }
}
