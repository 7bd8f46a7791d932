using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI.StatisticsData
{
    public class FunctionSharesData
    {
        /// <summary>
        /// Entries are looked up by product id through a linear scan.
        /// </summary>
        public List<FunctionShareEntry> products;

        /// <summary>
        /// Asume the list is short and iterate.
        /// </summary>
        /// <param name="productID"></param>
        /// <returns>null if not found</returns>
        public FunctionShareEntry GetShareByID(uint productID)
        {
            // The first entry with a matching id wins; with no match, or an empty list, the result
            // is null.
            for (int i = 0; i < products.Count; i++)
            {
                if (products[i].id == productID)
                    return products[i];
            }

            return null;
        }
    }

    //has to be reference type, as we often need it
    public class FunctionShareEntry
    {
        public uint id;
        public int marketshare;
    }
}
