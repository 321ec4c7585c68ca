/*
 * Keeps a user's login state as two independent flags plus a user name, and raises PropertyChanged
 * after each setter stores its value so bound listeners can reread it. Setting one flag never
 * changes the other, so callers must keep the two consistent.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace seldeDor.Connection.Cloud
{
    /// <summary>
    /// Internal class to support loggin
    /// </summary>
    public class LogInProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event field is null, so the call is skipped instead of
            // throwing.
            if (PropertyChanged == null) { }
            else PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private bool isUserLoggedIn;
        public bool IsUserLoggedIn
        {
            get
            {
                return isUserLoggedIn;
            }
            set
            {
                isUserLoggedIn = value;
                // Raised on every assignment, even when the new value equals the old one.
                OnPropertyChanged("IsUserLoggedIn");
            }
        }

        private bool isUserLoggedOut;
        public bool IsUserLoggedOut
        {
            get
            {
                return isUserLoggedOut;
            }
            set
            {
                isUserLoggedOut = value;
                OnPropertyChanged("IsUserLoggedOut");
            }
        }

        private string username;
        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
                OnPropertyChanged("UserName");
            }
        }
    }
}
