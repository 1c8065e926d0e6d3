/*
 * Stores, for each item code and unit of measure, that unit's prices, costs, stock levels, bonus
 * points and weight and volume as a SQLite-net row, and reports changes to bindings. Every
 * property follows one pattern: the setter writes its private field and then raises
 * PropertyChanged with the property's name, whether or not the value changed. Id is an
 * auto-increment primary key. CompanyId, ItemCode and UOM carry no key, index or foreign-key
 * attribute, so nothing at this level prevents two rows for the same item and unit. Decimals start
 * at zero, strings at string.Empty and timestamps at DateTime.MinValue.
 */
using System;
using System.ComponentModel;
using SQLite;

namespace RenlaLor.Models
{
    /// <summary>
    /// The table name is set explicitly, so the SQLite table stays ItemUOM however the class itself
    /// is named.
    /// </summary>
    [Table("ItemUOM")]
    public class ItemUOM : INotifyPropertyChanged
    {
        #region Class properties
        /// <summary>
        /// Stays 0 on a new object until SQLite-net fills in the key on insert. Other rows refer to
        /// this one only through the values they store.
        /// </summary>
        private int _id;
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
                this.OnPropertyChanged(nameof(Id));
            }
        }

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

        /// <summary>
        /// Unlike OrderId in DeliveryOrderItems, ItemCode carries no ForeignKey attribute, so
        /// SQLiteNetExtensions defines no relationship from this column.
        /// </summary>
        private string itemCode = string.Empty;
        public string ItemCode
        {
            get
            {
                return itemCode;
            }
            set
            {
                itemCode = value;
                this.OnPropertyChanged(nameof(ItemCode));
            }
        }

        /// <summary>
        /// The unit name is an empty string by default. Nothing here compares it with the unit
        /// strings held on Item.
        /// </summary>
        private string uom = string.Empty;
        public string UOM
        {
            get
            {
                return uom;
            }
            set
            {
                uom = value;
                this.OnPropertyChanged(nameof(UOM));
            }
        }

        /// <summary>
        /// Shelf is free text and is not validated.
        /// </summary>
        private string shelf = string.Empty;
        public string Shelf
        {
            get
            {
                return shelf;
            }
            set
            {
                shelf = value;
                this.OnPropertyChanged(nameof(Shelf));
            }
        }

        /// <summary>
        /// Rate is stored exactly as assigned. This class does no unit conversion or price
        /// calculation with it.
        /// </summary>
        private decimal rate;
        public decimal Rate
        {
            get
            {
                return rate;
            }

            set
            {
                rate = value;
                this.OnPropertyChanged(nameof(Rate));
            }
        }

        /// <summary>
        /// Cost, RealCost and MostRecentCost are three separate figures. Assigning Cost leaves the
        /// other two unchanged, and none is derived from another here.
        /// </summary>
        private decimal cost;
        public decimal Cost
        {
            get
            {
                return cost;
            }

            set
            {
                cost = value;
                this.OnPropertyChanged(nameof(Cost));
            }
        }

        private decimal realCost;
        public decimal RealCost
        {
            get
            {
                return realCost;
            }

            set
            {
                realCost = value;
                this.OnPropertyChanged(nameof(RealCost));
            }
        }


        private decimal mostRecentCost;
        public decimal MostRecentCost
        {
            get
            {
                return mostRecentCost;
            }

            set
            {
                mostRecentCost = value;
                this.OnPropertyChanged(nameof(MostRecentCost));
            }
        }

        /// <summary>
        /// The minimum and maximum sale prices form an independent pair. Setting MinSalePrice to 10
        /// and MaxSalePrice to 5 is accepted, because neither setter compares them.
        /// </summary>
        private decimal minSalePrice;
        public decimal MinSalePrice
        {
            get
            {
                return minSalePrice;
            }

            set
            {
                minSalePrice = value;
                this.OnPropertyChanged(nameof(MinSalePrice));
            }
        }

        private decimal maxSalePrice;
        public decimal MaxSalePrice
        {
            get
            {
                return maxSalePrice;
            }

            set
            {
                maxSalePrice = value;
                this.OnPropertyChanged(nameof(MaxSalePrice));
            }
        }

        /// <summary>
        /// The purchase-price limits follow the same rule as the sale limits. Each is stored as
        /// given, with no ordering check between them.
        /// </summary>
        private decimal minPurchasePrice;
        public decimal MinPurchasePrice
        {
            get
            {
                return minPurchasePrice;
            }

            set
            {
                minPurchasePrice = value;
                this.OnPropertyChanged(nameof(MinPurchasePrice));
            }
        }

        private decimal maxPurchasePrice;
        public decimal MaxPurchasePrice
        {
            get
            {
                return maxPurchasePrice;
            }

            set
            {
                maxPurchasePrice = value;
                this.OnPropertyChanged(nameof(MaxPurchasePrice));
            }
        }

        /// <summary>
        /// MinQty and MaxQty are kept without any range check. A zero in either is simply the
        /// default value.
        /// </summary>
        private decimal minQty;
        public decimal MinQty
        {
            get
            {
                return minQty;
            }

            set
            {
                minQty = value;
                this.OnPropertyChanged(nameof(MinQty));
            }
        }

        private decimal maxQty;
        public decimal MaxQty
        {
            get
            {
                return maxQty;
            }

            set
            {
                maxQty = value;
                this.OnPropertyChanged(nameof(MaxQty));
            }
        }

        /// <summary>
        /// LastModified, CreatedTimeStamp and LastUpdate all start at DateTime.MinValue. No setter
        /// in this class updates them when other fields change.
        /// </summary>
        private DateTime lastModified;
        public DateTime LastModified
        {
            get
            {
                return lastModified;
            }

            set
            {
                lastModified = value;
                this.OnPropertyChanged(nameof(LastModified));
            }
        }

        private DateTime createdTimeStamp;
        public DateTime CreatedTimeStamp
        {
            get
            {
                return createdTimeStamp;
            }

            set
            {
                createdTimeStamp = value;
                this.OnPropertyChanged(nameof(CreatedTimeStamp));
            }
        }

        /// <summary>
        /// A bool defaults to false, so a new row reads as not active until IsActive is assigned.
        /// </summary>
        private bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
                this.OnPropertyChanged(nameof(IsActive));
            }
        }

        private DateTime lastUpdate;
        public DateTime LastUpdate
        {
            get
            {
                return lastUpdate;
            }

            set
            {
                lastUpdate = value;
                this.OnPropertyChanged(nameof(LastUpdate));
            }
        }

        /// <summary>
        /// NormalLevel, ReorderLevel and ReorderQty are stored stock thresholds. Nothing in this
        /// class compares them with a quantity on hand.
        /// </summary>
        private decimal normalLevel;
        public decimal NormalLevel
        {
            get
            {
                return normalLevel;
            }

            set
            {
                normalLevel = value;
                this.OnPropertyChanged(nameof(NormalLevel));
            }
        }

        private decimal reorderLevel;
        public decimal ReorderLevel
        {
            get
            {
                return reorderLevel;
            }

            set
            {
                reorderLevel = value;
                this.OnPropertyChanged(nameof(ReorderLevel));
            }
        }

        private decimal reorderQty;
        public decimal ReorderQty
        {
            get
            {
                return reorderQty;
            }

            set
            {
                reorderQty = value;
                this.OnPropertyChanged(nameof(ReorderQty));
            }
        }

        /// <summary>
        /// FocLevel and FocQty form another level-and-quantity pair, like ReorderLevel and
        /// ReorderQty, and are stored exactly as given.
        /// </summary>
        private decimal focLevel;
        public decimal FocLevel
        {
            get
            {
                return focLevel;
            }

            set
            {
                focLevel = value;
                this.OnPropertyChanged(nameof(FocLevel));
            }
        }

        private decimal focQty;
        public decimal FocQty
        {
            get
            {
                return focQty;
            }

            set
            {
                focQty = value;
                this.OnPropertyChanged(nameof(FocQty));
            }
        }

        /// <summary>
        /// BonusPointQty, BonusPoint and the later RedeemBonusPoint are independent decimals. No
        /// points are calculated from a quantity in this class.
        /// </summary>
        private decimal bonusPointQty;
        public decimal BonusPointQty
        {
            get
            {
                return bonusPointQty;
            }

            set
            {
                bonusPointQty = value;
                this.OnPropertyChanged(nameof(BonusPointQty));
            }
        }

        private decimal bonusPoint;
        public decimal BonusPoint
        {
            get
            {
                return bonusPoint;
            }

            set
            {
                bonusPoint = value;
                this.OnPropertyChanged(nameof(BonusPoint));
            }
        }

        /// <summary>
        /// Weight is a bare number whose unit is held separately in WeightUom, so a Weight of 2.5
        /// is only meaningful when read with that string.
        /// </summary>
        private decimal weight;
        public decimal Weight
        {
            get
            {
                return weight;
            }

            set
            {
                weight = value;
                this.OnPropertyChanged(nameof(Weight));
            }
        }

        private string weightUom = string.Empty;
        public string WeightUom
        {
            get
            {
                return weightUom;
            }

            set
            {
                weightUom = value;
                this.OnPropertyChanged(nameof(WeightUom));
            }
        }

        /// <summary>
        /// Volume pairs with VolumeUom in the same way that Weight pairs with WeightUom. Neither
        /// value is converted here.
        /// </summary>
        private decimal volume;
        public decimal Volume
        {
            get
            {
                return volume;
            }

            set
            {
                volume = value;
                this.OnPropertyChanged(nameof(Volume));
            }
        }

        private string volumeUom = string.Empty;
        public string VolumeUom
        {
            get
            {
                return volumeUom;
            }

            set
            {
                volumeUom = value;
                this.OnPropertyChanged(nameof(VolumeUom));
            }
        }

        /// <summary>
        /// A decimal that defaults to zero. No other field in this class is derived from it.
        /// </summary>
        private decimal csgnQty;
        public decimal CSGNQty
        {
            get
            {
                return csgnQty;
            }

            set
            {
                csgnQty = value;
                this.OnPropertyChanged(nameof(CSGNQty));
            }
        }

        /// <summary>
        /// Price through Price6 are six independent decimal columns. Each setter changes only its
        /// own field, and no price is derived from another here.
        /// </summary>
        private decimal price;
        public decimal Price
        {
            get
            {
                return price;
            }

            set
            {
                price = value;
                this.OnPropertyChanged(nameof(Price));
            }
        }

        private decimal price2;
        public decimal Price2
        {
            get
            {
                return price2;
            }

            set
            {
                price2 = value;
                this.OnPropertyChanged(nameof(Price2));
            }
        }

        private decimal price3;
        public decimal Price3
        {
            get
            {
                return price3;
            }

            set
            {
                price3 = value;
                this.OnPropertyChanged(nameof(Price3));
            }
        }

        private decimal price4;
        public decimal Price4
        {
            get
            {
                return price4;
            }

            set
            {
                price4 = value;
                this.OnPropertyChanged(nameof(Price4));
            }
        }

        private decimal price5;
        public decimal Price5
        {
            get
            {
                return price5;
            }

            set
            {
                price5 = value;
                this.OnPropertyChanged(nameof(Price5));
            }
        }

        private decimal price6;
        public decimal Price6
        {
            get
            {
                return price6;
            }

            set
            {
                price6 = value;
                this.OnPropertyChanged(nameof(Price6));
            }
        }

        /// <summary>
        /// MarkupRatio through MarkupRatio6 sit alongside Price through Price6, but nothing in this
        /// class computes a price from a ratio or the reverse. Both sets are stored exactly as
        /// assigned.
        /// </summary>
        private decimal markupRatio;
        public decimal MarkupRatio
        {
            get
            {
                return markupRatio;
            }

            set
            {
                markupRatio = value;
                this.OnPropertyChanged(nameof(MarkupRatio));
            }
        }

        private decimal markupRatio2;
        public decimal MarkupRatio2
        {
            get
            {
                return markupRatio2;
            }

            set
            {
                markupRatio2 = value;
                this.OnPropertyChanged(nameof(MarkupRatio2));
            }
        }

        private decimal markupRatio3;
        public decimal MarkupRatio3
        {
            get
            {
                return markupRatio3;
            }

            set
            {
                markupRatio3 = value;
                this.OnPropertyChanged(nameof(MarkupRatio3));
            }
        }

        private decimal markupRatio4;
        public decimal MarkupRatio4
        {
            get
            {
                return markupRatio4;
            }

            set
            {
                markupRatio4 = value;
                this.OnPropertyChanged(nameof(MarkupRatio4));
            }
        }

        private decimal markupRatio5;
        public decimal MarkupRatio5
        {
            get
            {
                return markupRatio5;
            }

            set
            {
                markupRatio5 = value;
                this.OnPropertyChanged(nameof(MarkupRatio5));
            }
        }

        private decimal markupRatio6;
        public decimal MarkupRatio6
        {
            get
            {
                return markupRatio6;
            }

            set
            {
                markupRatio6 = value;
                this.OnPropertyChanged(nameof(MarkupRatio6));
            }
        }

        /// <summary>
        /// MarkupRatioMinPrice and MarkupRatioMaxPrice are kept without any check against
        /// MinSalePrice, MaxSalePrice or each other.
        /// </summary>
        private decimal markupRatioMinPrice;
        public decimal MarkupRatioMinPrice
        {
            get
            {
                return markupRatioMinPrice;
            }

            set
            {
                markupRatioMinPrice = value;
                this.OnPropertyChanged(nameof(MarkupRatioMinPrice));
            }
        }

        private decimal markupRatioMaxPrice;
        public decimal MarkupRatioMaxPrice
        {
            get
            {
                return markupRatioMaxPrice;
            }

            set
            {
                markupRatioMaxPrice = value;
                this.OnPropertyChanged(nameof(MarkupRatioMaxPrice));
            }
        }

        /// <summary>
        /// Stored separately from BonusPoint. Changing either leaves the other as it was.
        /// </summary>
        private decimal redeemBonusPoint;
        public decimal RedeemBonusPoint
        {
            get
            {
                return redeemBonusPoint;
            }

            set
            {
                redeemBonusPoint = value;
                this.OnPropertyChanged(nameof(RedeemBonusPoint));
            }
        }

        /// <summary>
        /// The barcode is held per unit row. No uniqueness is enforced here, so two rows may share
        /// one barcode, or both may be left empty.
        /// </summary>
        private string barcode = string.Empty;
        public string Barcode
        {
            get
            {
                return barcode;
            }

            set
            {
                barcode = value;
                this.OnPropertyChanged(nameof(Barcode));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event for every assignment, including ones that repeat the current value. The
        /// null-conditional call means nothing happens when there are no subscribers, so rows can
        /// be filled before any binding attaches.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
