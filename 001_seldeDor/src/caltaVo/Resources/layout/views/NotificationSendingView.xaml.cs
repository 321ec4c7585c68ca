/*
 * A Xamarin.Forms view for composing a push notification and sending it through the cloud service.
 * The notification has a title, a message, a termination date and time, and one or more target
 * groups. The view is its own binding context, so each property setter raises PropertyChanged for
 * the XAML. The title and message setters, together with checkbox changes on the items, keep three
 * flags that decide whether the send button is enabled. Sending runs on a background task and
 * reports its outcome in a result popup on the main thread. ClearAll resets the inputs at
 * construction, on cancel and after a successful send.
 */
using System;
using caltaVo.Resources.layout.views.custom;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationSendingView : ContentView
    {
        /// <summary>
        /// Text shown in the result popup once a send attempt has finished.
        /// </summary>
        private string resultMessage = string.Empty;
        private string notificationMessage = string.Empty;
        private string notificationTitle = string.Empty;

        private bool isSending;
        private bool isResultMessageVisible;

        /// <summary>
        /// Only the title setter, the message setter and the item-change handler in the constructor
        /// set these flags, and ActivateSendButton reads all three.
        /// </summary>
        private bool IsTitleOK;
        private bool isMessageOK;
        private bool isGroupOK;


        private TimeSpan timePickerTime;
        private DateTime datePickerDate;

        /// <summary>
        /// Rows filled by AddItem; the constructor subscribes to its ItemPropertyChanged event to
        /// follow checkbox changes.
        /// </summary>
        public ObservableCollectionEx<PushSelectionItem> Items { get; internal set; } = new ObservableCollectionEx<PushSelectionItem>();

        public bool IsSending
        {
            get
            {
                return isSending;
            }
            set
            {
                isSending = value;
                OnPropertyChanged("IsSending");
            }
        }

        public bool IsResultMessageVisible
        {
            get
            {
                return isResultMessageVisible;
            }
            set
            {
                isResultMessageVisible = value;
                OnPropertyChanged("IsResultMessageVisible");
            }
        }

        /// <summary>
        /// When the color changes, the callback copies it onto every existing item; items added
        /// later get the current color inside AddItem.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(NotificationSendingView), Color.White, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            NotificationSendingView view = (NotificationSendingView)bindable;
            view.ChangeItemColor();
        });

        /// <summary>
        /// Changing this value also runs ChangeItemColor, which reapplies the current TextColor to
        /// each item.
        /// </summary>
        public static BindableProperty IsTerminationVisibleProperty = BindableProperty.Create("IsTerminationVisible", typeof(bool), typeof(NotificationSendingView), false, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            NotificationSendingView view = (NotificationSendingView)bindable;
            view.ChangeItemColor();
        });
        public bool IsTerminationVisible
        {
            get { return (bool)GetValue(IsTerminationVisibleProperty); }
            set { SetValue(IsTerminationVisibleProperty, value); }
        }
        public string ResultMessage
        {
            get
            {
                return resultMessage;
            }
            set
            {
                resultMessage = value;
                OnPropertyChanged("ResultMessage");
            }
        }

        public string NotificationTitle
        {
            get { return notificationTitle; }
            set
            {
                notificationTitle = value;
                // Null and empty both count as a missing title, so clearing the field disables the
                // send button.
                if (string.IsNullOrEmpty(value))
                {
                    IsTitleOK = false;
                }
                else
                {
                    IsTitleOK = true;
                }
                // The button state is updated before listeners are notified of the new title.
                ActivateSendButton();
                OnPropertyChanged("NotificationTitle");
            }
        }
        public string NotificationMessage
        {
            get { return notificationMessage; }
            set
            {
                notificationMessage = value;
                if (string.IsNullOrEmpty(value))
                {
                    isMessageOK = false;
                }
                else
                {
                    isMessageOK = true;
                }
                ActivateSendButton();
                OnPropertyChanged("NotificationMessage");
            }
        }

        public TimeSpan TimePickerTime
        {
            get { return timePickerTime; }
            set
            {
                timePickerTime = value;
                OnPropertyChanged("TimePickerTime");
            }
        }

        public DateTime DatePickerDate
        {
            get { return datePickerDate; }
            set
            {
                datePickerDate = value;
                OnPropertyChanged("DatePickerDate");
            }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public NotificationSendingView()
        {
            // The binding context is set before InitializeComponent, so bindings declared in the
            // XAML resolve against this view's own properties.
            BindingContext = this;
            InitializeComponent();
            Items.ItemPropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "PushItem")
                {
                    // Only PushItem changes are evaluated. With two rows checked, unchecking one
                    // keeps isGroupOK true; unchecking the second sets it false and disables the
                    // button.
                    if (Items.Where(x => x.PushItem).Count() > 0)
                    {
                        isGroupOK = true;
                    }
                    else
                    {
                        isGroupOK = false;
                    }
                    ActivateSendButton();
                }
            };
            // Sets the initial defaults: empty texts, no groups checked, today's date and the
            // current time of day.
            ClearAll();
        }

        private void Button_SendNotification_Clicked(object sender, EventArgs e)
        {
            // Raises the busy state before the background task starts.
            IsSending = true;
            // The request runs on a thread-pool thread so the UI can show the busy grid; the
            // error label and the result handling go back to the main thread.
            Task.Run(() =>
            {
                // The topic names of the checked rows become the request's target groups.
                List<string> groupList = Items.Where(x => x.PushItem).Select(x => x.Item.PushTopicName).ToList();

                MainThread.BeginInvokeOnMainThread(() => XAML_ErrorLabel.IsVisible = false);

                ZalnolixTemplate_Error error = null;
                // The date picker supplies a date at midnight and the time picker adds the time of
                // day. For example, today 00:00 plus 14:30 gives 14:30 today.
                JSON_BaseResponse<JSON_Empty> response = CaltaVo.Cloud.SendNotification(CaltaVo.CurrentUser, new JSON.JSON_NotificationRequest()
                {
                    Message = NotificationMessage,
                    Title = NotificationTitle,
                    TerminationDate = DatePickerDate + TimePickerTime,
                    Groups = groupList
                }, out error);

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // A non-null error means the request itself failed and its message is shown.
                    // Otherwise the result code selects a resource text, and only OK clears the
                    // form.
                    if (error == null)
                    {
                        if (response.ResultCode == RestServiceResultCode.OK)
                        {
                            ResultMessage = AppResources.Notification_Result;
                            ClearAll();
                        }
                        else if (response.ResultCode == RestServiceResultCode.AuthenticationFailed)
                        {
                            ResultMessage = AppResources.Notification_ErrorAuthentification;
                        }
                        else
                        {
                            ResultMessage = AppResources.Notification_ErrorGeneral;
                        }
                    }
                    else
                    {
                        ResultMessage = error.Message;
                    }

                    // The popup is shown and the busy state is dropped on every path, whether the
                    // send succeeded or failed.
                    IsResultMessageVisible = true;
                    IsSending = false;
                });
            });
        }

        /// <summary>
        /// Dismisses the result popup without touching the form.
        /// </summary>
        private void XAML_ResultPopup_ButtonOKClicked(object sender, EventArgs e)
        {
            IsResultMessageVisible = false;
        }

        private void XAML_ButtonChancel_Clicked(object sender, EventArgs e)
        {
            ClearAll();
        }

        private void XAML_ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Each tap toggles the row's checkbox. That change goes through PushItem, so the group
            // flag and the send button are re-evaluated.
            if (e.Item != null)
            {
                ListView lv = sender as ListView;
                PushSelectionItem item = e.Item as PushSelectionItem;
                item.PushItem = !item.PushItem;
                // Clears the list's selection highlight after the toggle.
                lv.SelectedItem = null;
            }
        }

        /// <summary>
        /// Title, message and checkbox resets are posted to the main thread, while the date and
        /// time defaults are assigned directly on the calling thread.
        /// </summary>
        public void ClearAll()
        {
            // Title, message and checkbox resets run on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                NotificationTitle = string.Empty;
                NotificationMessage = string.Empty;
                isSending = false;

                // Each reset goes through the PushItem property, which is the same property the
                // constructor's handler watches.
                foreach (PushSelectionItem item in Items)
                {
                    item.PushItem = false;
                }
            });

            // Defaults are today's date and the current time of day, so a new notification starts
            // with its termination set to now.
            DatePickerDate = DateTime.Today;
            TimePickerTime = DateTime.Now.TimeOfDay;
        }

        private void ActivateSendButton()
        {
            // All three conditions are needed: a non-empty title, a non-empty message and at least
            // one checked group.
            if (isGroupOK && isMessageOK && IsTitleOK)
            {
                XAML_ButtonSend.IsEnabled = true;
            }
            else
            {
                XAML_ButtonSend.IsEnabled = false;
            }
        }

        public void AddItem(ZalnolixPushItem item)
        {
            // Null items are ignored. New rows start unchecked and take the view's current
            // TextColor.
            if (item != null)
            {
                Items.Add(new PushSelectionItem()
                {
                    Name = item.Name,
                    PushItem = false,
                    Item = item,
                    TextColor = TextColor
                });
            }
        }

        private void ChangeItemColor()
        {
            // Copies the view's current TextColor onto each item in the collection.
            foreach (PushSelectionItem item in Items)
            {
                item.TextColor = TextColor;
            }
        }
    }
}
