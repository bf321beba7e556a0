using System.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;

namespace Brarovo.UI.Common.EditRecords
{
    /// <summary>
    /// Base of the records that editors bind to: reports property changes and lets a derived
    /// record report an error per property.
    /// </summary>
    public abstract class EditRecord : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void Changed(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Fills the info with the error of the property, if it has one.</summary>
        public abstract void GetPropertyError(string propertyName, ErrorInfo info);
    }
}
