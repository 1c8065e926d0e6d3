using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RestSharp;
using RenlaLor.API;
using RenlaLor.CustomRenderer;
using RenlaLor.EventManager;
using RenlaLor.Helpers;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using static RenlaLor.API.SerialNoWOEntity;

namespace RenlaLor.Views
{
    public partial class SerialQueryPopupPage : PopupPage
    {
        string currentSearchText;

        CustomEntry UserEntry;
        StackLayout ItemDetailSection;
        Label ItemSerial;
        Label ActiveStatus;
        Label ItemLocationCode;
        Label ItemLocationDesc;
        Label ItemSkuCode;
        Label ItemSkuDesc;
        Label NoNetworkLabel;
        Label NoResultLabel;
        Label EmptyListLabel;
        ListView serialTransactionList;

        public SerialQueryPopupPage()
        {
            InitializeComponent();
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 50,
                DurationOut = 100,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };
            // UserEntry is only assigned inside InitializeComponent, so that call must stay ahead
            // of this line.
            UserEntry.Focus();
        }

        /// <summary>
        /// Builds the whole view in code and registers the named controls in a name scope so
        /// FindByName can reach them later.
        /// </summary>
        void InitializeComponent()
        {
            HasKeyboardOffset = false;
            Animation = new ScaleAnimation
            {
                DurationIn = 50,
                DurationOut = 100,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8
            };

            var scanImage = new Image { Source = "Scan.png", HeightRequest = 70, WidthRequest = 70 };
            scanImage.SetDynamicResource(IconTintColorEffect.TintColorProperty, "NormalButton");

            var titleLabel = new Label { FontSize = 14, HorizontalOptions = LayoutOptions.CenterAndExpand };
            titleLabel.SetDynamicResource(Label.TextProperty, "SerialQueryText");

            UserEntry = new CustomEntry
            {
                FontSize = 16,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                MaxLength = 24,
                IsReadOnly = false
            };
            UserEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
            UserEntry.SetDynamicResource(Entry.PlaceholderProperty, "InputPlaceholderText");
            UserEntry.Focused += EntryFocused;
            UserEntry.Unfocused += EntryUnfocused;

            var searchFrame = new Frame
            {
                Style = (Style)Application.Current.Resources["SearchBarStyle"],
                Padding = new Thickness(5, 0),
                Content = UserEntry
            };

            var confirmIcon = new Image { Source = "Enter.png", HeightRequest = 30, WidthRequest = 30 };
            confirmIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "ButtonIcon");

            var confirmTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            confirmTap.Tapped += ConfirmTapped;

            var confirmFrame = new Frame
            {
                Margin = new Thickness(0, 6, 10, 6),
                Padding = new Thickness(10, 0),
                CornerRadius = 10,
                Content = confirmIcon
            };
            confirmFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "InfoButton");
            confirmFrame.GestureRecognizers.Add(confirmTap);

            var searchRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { searchFrame, confirmFrame }
            };

            ItemSerial = new Label { FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand };
            ActiveStatus = new Label { FontSize = 11 };

            var serialFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(10, 0),
                Content = new StackLayout { Spacing = 0, Children = { ItemSerial, ActiveStatus } }
            };

            ItemLocationCode = new Label { FontSize = 14 };
            ItemLocationDesc = new Label { FontSize = 12 };
            ItemSkuCode = new Label { Text = "-", FontSize = 14 };
            ItemSkuDesc = new Label { Text = "-", FontSize = 12 };

            ItemDetailSection = new StackLayout
            {
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                IsVisible = false,
                Children =
                {
                    serialFrame,
                    new StackLayout
                    {
                        Spacing = 5,
                        Children =
                        {
                            CreateCard("Location.png", ItemLocationCode, ItemLocationDesc),
                            CreateCard("Box.png", ItemSkuCode, ItemSkuDesc)
                        }
                    }
                }
            };

            NoNetworkLabel = CreateMessageLabel("NetworkErrorText", false);
            NoResultLabel = CreateMessageLabel("NoResultText", false);
            EmptyListLabel = CreateMessageLabel("NoValidText", true);

            var detailTab = CreateTabItem(new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { ItemDetailSection, NoNetworkLabel, NoResultLabel, EmptyListLabel }
            });
            detailTab.SetDynamicResource(TabViewItem.TextProperty, "DetailText");

            serialTransactionList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsPullToRefreshEnabled = false,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };

            var transactionTab = CreateTabItem(new StackLayout
            {
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Children = { serialTransactionList }
            });
            transactionTab.Text = "Transaction";

            var tabView = new TabView
            {
                TabStripPlacement = TabStripPlacement.Top,
                IsTabTransitionEnabled = false,
                TabContentBackgroundColor = Color.Transparent,
                TabContentHeight = 20,
                TabStripHeight = 40,
                TabIndicatorHeight = 5,
                Margin = new Thickness(10, 5),
                IsSwipeEnabled = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tabView.SetDynamicResource(TabView.TabStripBackgroundColorProperty, "TabStrip");
            tabView.SetDynamicResource(TabView.TabIndicatorColorProperty, "TabIndicator");
            tabView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TabBackground");
            tabView.TabItems.Add(detailTab);
            tabView.TabItems.Add(transactionTab);

            var cancelButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 35,
                CornerRadius = 10,
                Margin = new Thickness(10, 0),
                Padding = new Thickness(0),
                FontFamily = "Inter-SemiBold"
            };
            cancelButton.SetDynamicResource(Button.TextProperty, "CancelText");
            cancelButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "NormalButton");
            cancelButton.SetDynamicResource(Button.TextColorProperty, "NormalButtonLabel");
            cancelButton.Clicked += Cancel_Clicked;

            var popupFrame = new Frame
            {
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20, 0, 10),
                Content = new ScrollView
                {
                    BackgroundColor = Color.Transparent,
                    Content = new StackLayout
                    {
                        Spacing = 5,
                        Children = { scanImage, titleLabel, searchRow, tabView, cancelButton }
                    }
                }
            };
            popupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopupBackground");

            Content = new StackLayout
            {
                Margin = new Thickness(20, 50),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { popupFrame }
            };

            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            var scope = (Xamarin.Forms.Internals.INameScope)nameScope;
            scope.RegisterName("UserEntry", UserEntry);
            scope.RegisterName("ItemDetailSection", ItemDetailSection);
            scope.RegisterName("ItemSerial", ItemSerial);
            scope.RegisterName("ActiveStatus", ActiveStatus);
            scope.RegisterName("ItemLocationCode", ItemLocationCode);
            scope.RegisterName("ItemLocationDesc", ItemLocationDesc);
            scope.RegisterName("ItemSkuCode", ItemSkuCode);
            scope.RegisterName("ItemSkuDesc", ItemSkuDesc);
            scope.RegisterName("NoNetworkLabel", NoNetworkLabel);
            scope.RegisterName("NoResultLabel", NoResultLabel);
            scope.RegisterName("EmptyListLabel", EmptyListLabel);
            scope.RegisterName("serialTransactionList", serialTransactionList);
        }

        /// <summary>
        /// Icon spans both rows of a 20-wide first column, with the title in row 0 and the subtitle
        /// in row 1 of the second column. The subtitle colour is applied to the passed label
        /// itself.
        /// </summary>
        Frame CreateCard(string iconFile, Label titleLabel, Label subtitleLabel)
        {
            var icon = new Image { Source = iconFile, Margin = new Thickness(0, 5), HeightRequest = 20 };
            icon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "Icon");
            subtitleLabel.SetDynamicResource(Label.TextColorProperty, "Subtitle");

            var grid = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 20 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            grid.Children.Add(icon, 0, 0);
            Grid.SetRowSpan(icon, 2);
            grid.Children.Add(titleLabel, 1, 0);
            grid.Children.Add(subtitleLabel, 1, 1);

            var card = new Frame { CornerRadius = 10, Padding = new Thickness(5), Content = grid };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackground");
            return card;
        }

        /// <summary>
        /// Text and colour come from dynamic resources, so they follow resource changes at runtime.
        /// </summary>
        Label CreateMessageLabel(string textKey, bool isVisible)
        {
            var label = new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = isVisible
            };
            label.SetDynamicResource(Label.TextProperty, textKey);
            label.SetDynamicResource(Label.TextColorProperty, "Subtitle");
            return label;
        }

        TabViewItem CreateTabItem(View content)
        {
            var item = new TabViewItem
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 12,
                Content = content
            };
            item.SetDynamicResource(TabViewItem.TextColorProperty, "TabText");
            item.SetDynamicResource(TabViewItem.TextColorSelectedProperty, "TabSelectedText");
            return item;
        }

        /// <summary>
        /// Builds the starting filter from the session mode; for modes not listed the result is an
        /// empty string.
        /// </summary>
        string initOdataFilter()
        {
            string initFilter = "";
            var Session = SessionApp.Session;

            switch (Session.phoneMode)
            {
                case "TransferOrderScan":
                    initFilter = "LocationCode=" + Session.fromLocationCode;
                    break;

                case "CountItemLocation":
                    initFilter = "LocationCode=" + Session.binContent.binCode;
                    break;

                case "CheckInboundSignUpTag":
                    // Quotes in the order number are doubled for the OData literal; a null order
                    // number gives an empty literal through the null-conditional.
                    initFilter = $"filter=customOrderNo eq '{Session.customOrderReference.customOrderNo?.Replace("'", "''")}'";
                    break;

                case "CheckInboundSignOut":
                    initFilter = "$filter=customerGRN/customerId eq 'C0889'";
                    break;

                default:
                    break;
            }
            return initFilter;
        }

        void ConfirmTapped(object sender, EventArgs e)
        {
            switch (SessionApp.Session.phoneMode)
            {
                case "TransferOrderScan":
                    // The page that opened this popup is read as the second-to-top entry of the
                    // popup stack, so the cast holds only while this popup is on top and a
                    // TransferOrderPage sits directly beneath it.
                    TransferOrderPage fromSerialPage = (TransferOrderPage)PopupNavigation.Instance.PopupStack[PopupNavigation.Instance.PopupStack.Count - 2];
                    // The loading overlay shown here is not hidden in this method; hiding it
                    // depends on pickBin or later code.
                    UserDialogs.Instance.ShowLoading("Loading...", MaskType.Gradient);
                    fromSerialPage.pickBin();
                    ClosePage();
                    break;

                case "CountItemLocation":
                    // Same stack position rule as above, but the page beneath must be a
                    // CountingItemLocationPage.
                    CountingItemLocationPage confirmReceivedBinPage = (CountingItemLocationPage)PopupNavigation.Instance.PopupStack[PopupNavigation.Instance.PopupStack.Count - 2];
                    confirmReceivedBinPage.pickBin();
                    ClosePage();
                    break;

                default:
                    break;
            }
        }

        void Cancel_Clicked(object sender, EventArgs e)
        {
            OnBackPagePop();
        }

        /// <summary>
        /// An empty entry still queries, with an empty contains() filter; any other length goes
        /// through the delayed search instead.
        /// </summary>
        void Search_Text(object sender, TextChangedEventArgs e)
        {
            switch (e.NewTextValue.Length)
            {
                case 0:
                    currentSearchText = $"filter=contains(no,'{e.NewTextValue}')";
                    queryWhseEntry(currentSearchText);
                    break;

                default:
                    searchBarEvent(UserEntry.Text);
                    break;
            }
        }

        void queryWhseEntry(string customFilter)
        {

            SerialNoWOEntity whseEntry = new SerialNoWOEntity();
            whseEntry.driver_queryBinContent<SerialNoWODto>(customFilter, "", "", new SerialNoWOEntity.SerialNoWOListCallBack(this, "OnQueryCompleted"), useCache: false, showLoading: false);
        }

        async void searchBarEvent(string text)
        {
            // Each keystroke starts its own delayed query after half a second with the text it was
            // given, so fast typing sends one request per change and replies can arrive out of
            // order.
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(0.5));
            // The length is never negative, so every delayed call queries; a null text would throw
            // on Length before this test.
            if (text.Length >= 0)
            {
                // Single quotes are doubled so the serial stays inside the quoted OData string
                // literal; "AB'1" becomes contains(no,'AB''1').
                var safeText = text.Replace("'", "''");
                currentSearchText = $"filter=contains(no,'{safeText}')";
                queryWhseEntry(currentSearchText);
            }
        }

        /// <summary>
        /// Runs as the query callback, named by string in queryWhseEntry, so renaming this method
        /// breaks the callback.
        /// </summary>
        public void OnQueryCompleted(List<SerialNoWODto> retSerialNoWOs)
        {
            // Zero rows and one row each update the screen; one row is also saved through saveWO.
            // More than one row only shows an error alert.
            switch (retSerialNoWOs.Count)
            {
                case 0:
                    BackgroundColor = Color.DodgerBlue;
                    Animation = null;
                    BackgroundColor = Color.Transparent;
                    // Lookup goes through the name scope set up in InitializeComponent; the
                    // registered name must match this string.
                    var myLabel = this.FindByName<Label>("ItemLocationDesc");
                    myLabel.Text = "WO Serial not found!";
                    RefreshListings(retSerialNoWOs);
                    NoResultLabel.IsEnabled = true;
                    NoResultLabel.IsVisible = true;
                    break;
                case 1:
                    BackgroundColor = Color.DodgerBlue;
                    Animation = null;
                    BackgroundColor = Color.Transparent;
                    var LocationLabel = this.FindByName<Label>("ItemLocationDesc");
                    LocationLabel.Text = "WO Serial found!";
                    SerialNoWOEntity wo = new SerialNoWOEntity();
                    wo.saveWO(retSerialNoWOs[0]);
                    RefreshListings(retSerialNoWOs);
                    NoResultLabel.IsVisible = true;
                    NoResultLabel.IsEnabled = true;
                    break;
                default:
                    DisplayAlert("Error", "Error Detected Please Contact Support", "Ok");
                    break;
            }

            // This runs after every branch, so the no-result label ends up hidden and the detail
            // section shown, even when nothing was found.
            NoResultLabel.IsVisible = false;
            NoResultLabel.IsEnabled = false;
            this.FindByName<StackLayout>("ItemDetailSection").IsVisible = true;
        }

        public void RefreshListings(List<SerialNoWODto> retSerialNoWOs)
        {
            this.FindByName<ListView>("serialTransactionList").ItemsSource = retSerialNoWOs;
        }

        void OnBackPagePop()
        {
            ClosePage();
        }

        void EntryFocused(object sender, FocusEventArgs e)
        {
        }

        void EntryUnfocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// Only a response whose status is OK shows the network message and closes the popup half a
        /// second later; any other status leaves the page unchanged.
        /// </summary>
        public async void OnGetFailed(RestResponse response, StringBuilder responseObject)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                NoResultLabel.IsEnabled = false;
                NoResultLabel.IsVisible = false;
                NoNetworkLabel.IsVisible = true;
                NoNetworkLabel.IsEnabled = true;
                this.FindByName<StackLayout>("ItemDetailSection").IsVisible = false;
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(500));
                ClosePage();
            }
        }

        public class WOSerialList
        {
            public List<SerialNoWODto> value { get; set; }
        }

        /// <summary>
        /// Outside the listed modes the input list itself is returned, not a copy.
        /// </summary>
        public List<SerialNoWODto> filterSerialList(List<SerialNoWODto> list)
        {
            List<SerialNoWODto> filteredList = new List<SerialNoWODto>();
            switch (SessionApp.Session.phoneMode)
            {
                case "CheckOutbound":
                    filteredList = list.FindAll(str => str.ObjectType == "Sales Shipment");
                    break;
                case "CheckInboundSignIn":
                    filteredList = list.FindAll(str => str.ObjectType == "Transfer Receipt");
                    break;
                case "CheckInboundSignUp":
                    filteredList = list.FindAll(str => str.ObjectType == "Transfer Receipt");
                    break;
                default:
                    filteredList = list;
                    break;
            }
            return filteredList;
        }
    }
}
