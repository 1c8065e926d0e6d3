using System.Collections.Generic;
using System.Collections.ObjectModel;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The side menu: who is signed in and the entries to open.
    /// </summary>
    public class MenuViewModel
    {
        public MenuViewModel(string userName, List<MainMenuModel> menuList)
        {
            UserName = userName;
            MenuList = new ObservableCollection<MainMenuModel>(menuList);
        }

        public string UserName { get; }

        public string FirstInitial => string.IsNullOrEmpty(UserName) ? string.Empty : UserName.Substring(0, 1).ToUpper();

        public ObservableCollection<MainMenuModel> MenuList { get; }
    }
}
