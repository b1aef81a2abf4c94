using System;
using Sylenix.CS.Models;
using BraviTra.Core.SignalR;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.ViewModels
{
    /// <summary>
    /// A team row stands for one issued record: its user, sensor, activity and issue result follow
    /// the record's, and its live readings come through the real-time client.
    /// </summary>
    public partial class TeamRowViewModel
    {
        public TeamRowViewModel(RealTimeClient realTimeClient, IssueReturnRecord record)
            : base(record.DateIssued ?? DateTimeOffset.UtcNow)
        {
            this.realTimeClient = realTimeClient;
            Record = record;

            Init();

            Record.AttachPropertyChanged<IssueReturnRecord>(m => m.Activity, OnRecordActivityChanged, true);
            Record.AttachPropertyChanged<IssueReturnRecord>(m => m.Sensor, OnRecordSensorChanged, true);
            Record.AttachPropertyChanged<IssueReturnRecord>(m => m.User, OnRecordUserChanged, true);
            Record.AttachPropertyChanged<IssueReturnRecord>(m => m.IssueResult, OnRecordIssueResultChanged, true);
        }

        public IssueReturnRecord Record { get; }
    }
}
