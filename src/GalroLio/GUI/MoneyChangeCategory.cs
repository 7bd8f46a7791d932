/*
 * Categories of money change. Count comes last, so its value, 6, equals the number of real
 * categories.
 */
using FlatBuffers;
using GalroLio.Backend;
using GalroLio.Console;
using GalroLio.GoodCompanion;
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public enum MoneyChangeCategory
    {
        Wages,
        MaterialPurchases,
        ModuleSales,
        ProductSales,
        FacilityPurchases,
        Upkeep,

        Count
    }
}
