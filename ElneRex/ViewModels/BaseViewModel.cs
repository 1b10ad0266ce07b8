/*
 * Base class giving view models the INotifyPropertyChanged event that data binding subscribes to.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ElneRex.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public BaseViewModel()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
