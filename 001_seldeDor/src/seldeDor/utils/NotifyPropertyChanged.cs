using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace seldeDor.utils
{
    /// <summary>
    /// Base for view models: raises PropertyChanged and keeps property values by name, so a
    /// property can be written as { get => Get&lt;T&gt;(); set => Set(value); }.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gives default(T) while the property has never been set.
        /// </summary>
        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            if (values.TryGetValue(propertyName, out object value) && value is T typed)
                return typed;
            return default(T);
        }

        protected void Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            values[propertyName] = value;
            OnPropertyChanged(propertyName);
        }
    }
}
