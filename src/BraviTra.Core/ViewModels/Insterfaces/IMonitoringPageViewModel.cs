/*
 * Monitoring page state with change notification: whether the grid is empty, the loading flags,
 * and the highest alarm state.
 */
using System.ComponentModel;
using BraviTra.Core.ViewModels.Abstractions;

namespace BraviTra.Core.ViewModels.Insterfaces;

public interface IMonitoringPageViewModel : INotifyPropertyChanged
{
    bool IsGridEmpty { get; }

    bool IsLoading { get; }

    bool IsLoaded { get; }

    AlarmState MaxAlarmState { get; }
}
