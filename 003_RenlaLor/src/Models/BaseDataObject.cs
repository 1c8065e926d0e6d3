using RenlaLor.Helpers;
using System;

namespace RenlaLor.Models
{
    /// <summary>
    /// Base data object
    /// </summary>
    public class BaseDataObject : ObservableObject
    {
        public BaseDataObject()
        {
            // Every construction assigns a new random 36-character hyphenated GUID string. Loaded
            // data can replace it through the public setter.
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the date created
        /// </summary>
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the date updated
        /// </summary>
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Gets or sets the azure version
        /// </summary>
        public string AzureVersion { get; set; }
    }
}
