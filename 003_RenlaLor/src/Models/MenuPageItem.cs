/*
 * Plain menu entry holding an id, title, icon, text colour and target Type, with no change
 * notification.
 */
using System;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    public class MenuPageItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Color TextColor { get; set; }
        public Type TargetType { get; set; }
    }

}
