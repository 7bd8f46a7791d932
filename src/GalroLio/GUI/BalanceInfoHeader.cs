/*
 * Fills the financial panel header with the company's brand and name, plus a date line built from
 * the localized financials title and the day formatted by ToDateString.
 */
using TMPro;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class BalanceInfoHeader : MonoBehaviour
    {
        [SerializeField] private CompanyBrandDisplay _logo;
        [SerializeField] private TMP_Text _companyName;
        [SerializeField] private TMP_Text _date;

        public void SetCompanyInfo(CompanyModel company)
        {
            _logo.SetCompanyBrand(company.Logo, company.LogoColor, company.Shape, company.ShapeColor);
            _companyName.text = company.Name;
        }

        public void SetDate(uint day)
        {
            _date.text = $"{Localizer.Instance["TITLE_Financials"]} {day.ToDateString()}";
        }
    }
}
