// Stand-in for the trading platform's grid-category attribute (not the platform itself): the property-grid category of a parameter.
using System.ComponentModel;

namespace NinjaTrader.Data
{
    /// <summary>The property-grid category a member is listed under.</summary>
    public class GridCategoryAttribute : CategoryAttribute
    {
        /// <summary>Creates the attribute with the category name.</summary>
        public GridCategoryAttribute(string category)
            : base(category)
        {
        }
    }
}
