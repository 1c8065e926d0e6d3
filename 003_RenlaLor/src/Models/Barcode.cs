using System;

namespace RenlaLor.Models
{
    /// <summary>
    /// Barcode Model
    /// </summary>
    public class Barcode
    {
        /// <summary>
        /// Gets or sets the class data
        /// </summary>
        private string data;

        /// <summary>
        /// Gets or sets the class type
        /// </summary>
        private string type;

        /// <summary>
        /// Gets or sets the class info
        /// </summary>
        private string info;

        /// <summary>
        /// Gets or sets the data
        /// </summary>
        public string Data { get => data; set => data = value; }

        /// <summary>
        /// Gets or sets the type
        /// </summary>
        public string Type { get => type; set => type = value; }

        /// <summary>
        /// Gets the Info = data/type
        /// </summary>
        public string Info { get => data + " / " + type; }

        /// <summary>
        /// Initializes Barcode instance
        /// </summary>
        public Barcode() { }

        /// <summary>
        /// Initializes Barcode instance
        /// </summary>
        /// <param name="a_data">data received in string</param>
        /// <param name="a_type">type received in string</param>
        public Barcode(string a_data, string a_type)
        {
            //Assign Incoming string to created instance
            data = a_data;

            //Assign Incoming string to created instance
            type = a_type;
        }



    }
}
