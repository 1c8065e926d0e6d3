/*
 * Holds an item master record and reports changes through the inherited BaseDataObject. Every
 * property except CompanyId passes its backing field by reference to the inherited SetProperty, so
 * the field changes only through that helper. CompanyId instead writes its field and calls the
 * inherited OnPropertyChanged directly. Text fields start as string.Empty, flags as false, numbers
 * as zero and timestamps as DateTime.MinValue. No SQLite attributes are declared in this file.
 */
using System;
using System.ComponentModel;

namespace RenlaLor.Models
{
    /// <summary>
    /// Item adds no event or notifier of its own. Both SetProperty and OnPropertyChanged come from
    /// BaseDataObject.
    /// </summary>
    public class Item : BaseDataObject
    {
        #region Class properties
        /// <summary>
        /// Text is a separate field from Description and Desc2. Setting one does not fill the
        /// others.
        /// </summary>
        private string text = string.Empty;
        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        private string itemCode = string.Empty;
        public string ItemCode
        {
            get { return itemCode; }
            set { SetProperty(ref itemCode, value); }
        }

        /// <summary>
        /// DocKey is a long rather than an int, so it can hold values above 2,147,483,647.
        /// </summary>
        private long docKey;
        public long DocKey
        {
            get { return docKey; }
            set { SetProperty(ref docKey, value); }
        }

        /// <summary>
        /// CompanyId bypasses SetProperty. It assigns the field itself and then notifies, so
        /// whatever SetProperty does beyond storing the value does not apply to this property.
        /// </summary>
        private int companyId;
        public int CompanyId
        {
            get
            {
                return companyId;
            }

            set
            {
                companyId = value;
                this.OnPropertyChanged(nameof(CompanyId));
            }
        }


        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        private string desc2 = string.Empty;
        public string Desc2
        {
            get { return desc2; }
            set { SetProperty(ref desc2, value); }
        }

        private string furtherDescription = string.Empty;
        public string FurtherDescription
        {
            get { return furtherDescription; }
            set { SetProperty(ref furtherDescription, value); }
        }

        private string itemGroup = string.Empty;
        public string ItemGroup
        {
            get { return itemGroup; }
            set { SetProperty(ref itemGroup, value); }
        }

        private string itemType = string.Empty;
        public string ItemType
        {
            get { return itemType; }
            set { SetProperty(ref itemType, value); }
        }

        /// <summary>
        /// The assembly cost is a decimal that defaults to 0 and is stored as given.
        /// </summary>
        private decimal assemblyCost;
        public decimal AssemblyCost
        {
            get { return assemblyCost; }
            set { SetProperty(ref assemblyCost, value); }
        }

        /// <summary>
        /// LeadTime is free text, while LeadTimeDay further down is an int. They are separate
        /// fields, and nothing here keeps them in step.
        /// </summary>
        private string leadTime = string.Empty;
        public string LeadTime
        {
            get { return leadTime; }
            set { SetProperty(ref leadTime, value); }
        }

        /// <summary>
        /// StockControl, HasSerialNo and HasBatchNo are independent flags that all default to
        /// false. No setter makes one depend on another.
        /// </summary>
        private bool stockControl;
        public bool StockControl
        {
            get { return stockControl; }
            set { SetProperty(ref stockControl, value); }
        }

        private bool hasSerialNo;
        public bool HasSerialNo
        {
            get { return hasSerialNo; }
            set { SetProperty(ref hasSerialNo, value); }
        }

        private bool hasBatchNo;
        public bool HasBatchNo
        {
            get { return hasBatchNo; }
            set { SetProperty(ref hasBatchNo, value); }
        }

        /// <summary>
        /// DutyRate is held as a string, not a number. Any arithmetic on it needs parsing first,
        /// and decimal.Parse throws a FormatException on the default empty string.
        /// </summary>
        private string dutyRate = string.Empty;
        public string DutyRate
        {
            get { return dutyRate; }
            set { SetProperty(ref dutyRate, value); }
        }

        /// <summary>
        /// The sales tax type (Taxtype) and PurchaseTaxType are separate strings. Assigning one
        /// leaves the other as it was.
        /// </summary>
        private string taxtype = string.Empty;
        public string Taxtype
        {
            get { return taxtype; }
            set { SetProperty(ref taxtype, value); }
        }

        private string note = string.Empty;
        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value); }
        }

        private string imageFileName = string.Empty;
        public string ImageFileName
        {
            get { return imageFileName; }
            set { SetProperty(ref imageFileName, value); }
        }

        /// <summary>
        /// CostingMethod is a numeric code whose possible values are not defined in this class. It
        /// defaults to 0.
        /// </summary>
        private int costingMethod;
        public int CostingMethod
        {
            get { return costingMethod; }
            set { SetProperty(ref costingMethod, value); }
        }

        /// <summary>
        /// SalesUOM, PurchaseUOM, ReportUOM and BaseUOM are plain unit strings. Nothing here checks
        /// them against a list of units.
        /// </summary>
        private string salesUOM = string.Empty;
        public string SalesUOM
        {
            get { return salesUOM; }
            set { SetProperty(ref salesUOM, value); }
        }

        private string purchaseUOM = string.Empty;
        public string PurchaseUOM
        {
            get { return purchaseUOM; }
            set { SetProperty(ref purchaseUOM, value); }
        }

        private string reportUOM = string.Empty;
        public string ReportUOM
        {
            get { return reportUOM; }
            set { SetProperty(ref reportUOM, value); }
        }

        /// <summary>
        /// The two timestamps each pair with a user-id string, LastModifiedUserID and
        /// CreatedUserID. Nothing in this class fills either pair automatically.
        /// </summary>
        private DateTime lastModified;
        public DateTime LastModified
        {
            get { return lastModified; }
            set { SetProperty(ref lastModified, value); }
        }

        private string lastModifiedUserID = string.Empty;
        public string LastModifiedUserID
        {
            get { return lastModifiedUserID; }
            set { SetProperty(ref lastModifiedUserID, value); }
        }

        private DateTime createdTimeStamp;
        public DateTime CreatedTimeStamp
        {
            get { return createdTimeStamp; }
            set { SetProperty(ref createdTimeStamp, value); }
        }

        private string createdUserID = string.Empty;
        public string CreatedUserID
        {
            get { return createdUserID; }
            set { SetProperty(ref createdUserID, value); }
        }

        private bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            set { SetProperty(ref isActive, value); }
        }

        private DateTime lastUpdate;
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set { SetProperty(ref lastUpdate, value); }
        }

        /// <summary>
        /// Stored as text without any format check.
        /// </summary>
        private string snFormatName = string.Empty;
        public string SNFormatName
        {
            get { return snFormatName; }
            set { SetProperty(ref snFormatName, value); }
        }

        private bool isCalcBonusPoint;
        public bool IsCalcBonusPoint
        {
            get { return isCalcBonusPoint; }
            set { SetProperty(ref isCalcBonusPoint, value); }
        }

        /// <summary>
        /// MarkupRatio is stored as given. This class derives no price from it.
        /// </summary>
        private decimal markupRatio;
        public decimal MarkupRatio
        {
            get { return markupRatio; }
            set { SetProperty(ref markupRatio, value); }
        }

        private bool hasPromoter;
        public bool HasPromoter
        {
            get { return hasPromoter; }
            set { SetProperty(ref hasPromoter, value); }
        }

        private string globalCode = string.Empty;
        public string GlobalCode
        {
            get { return globalCode; }
            set { SetProperty(ref globalCode, value); }
        }

        private string itemBrand = string.Empty;
        public string ItemBrand
        {
            get { return itemBrand; }
            set { SetProperty(ref itemBrand, value); }
        }

        private string itemModel = string.Empty;
        public string ItemModel
        {
            get { return itemModel; }
            set { SetProperty(ref itemModel, value); }
        }

        private int leadTimeDay;
        public int LeadTimeDay
        {
            get { return leadTimeDay; }
            set { SetProperty(ref leadTimeDay, value); }
        }

        /// <summary>
        /// ExternalLink is stored as a plain string without any format check.
        /// </summary>
        private string externalLink = string.Empty;
        public string ExternalLink
        {
            get { return externalLink; }
            set { SetProperty(ref externalLink, value); }
        }

        /// <summary>
        /// Discontinued and IsActive are separate flags. Setting one does not change the other.
        /// </summary>
        private bool discontinued;
        public bool Discontinued
        {
            get { return discontinued; }
            set { SetProperty(ref discontinued, value); }
        }

        /// <summary>
        /// This flag is only stored here. No unit conversion happens in this class when it is true.
        /// </summary>
        private bool autoUOMConversion;
        public bool AutoUOMConversion
        {
            get { return autoUOMConversion; }
            set { SetProperty(ref autoUOMConversion, value); }
        }

        private string baseUOM = string.Empty;
        public string BaseUOM
        {
            get { return baseUOM; }
            set { SetProperty(ref baseUOM, value); }
        }

        private bool backOrderControl;
        public bool BackOrderControl
        {
            get { return backOrderControl; }
            set { SetProperty(ref backOrderControl, value); }
        }

        private string purchaseTaxType = string.Empty;
        public string PurchaseTaxType
        {
            get { return purchaseTaxType; }
            set { SetProperty(ref purchaseTaxType, value); }
        }

        #endregion
    }
}
