namespace RenlaLor.Models
{
    /// <summary>
    /// BreakModel class
    /// DateCreated: 2020-11-17 03:21:52
    /// </summary>
    public class BreakModel
    {
        /// <summary>
        /// Gets or sets the unit no
        /// </summary>
        public int UnitNo { get; set; }

        /// <summary>
        /// Gets or sets the package no
        /// </summary>
        public int PackageNo { get; set; }

        /// <summary>
        /// Gets or sets the remaining qty
        /// </summary>
        public int RemainingQty { get; set; }
    }
}
