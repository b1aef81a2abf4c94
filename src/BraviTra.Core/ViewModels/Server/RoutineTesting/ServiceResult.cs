/*
 * A routine test result that also records an optional user id, which is null when no user is
 * linked.
 */
using Sylenix.CS.Models;

using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting
{
    public class ServiceResult : Abstractions.RoutineTestResult
    {
        public ServiceResult() : base()
        {
        }


        private Guid? userId;
        public Guid? UserId
        {
            get => userId;
            set => SetProperty(ref userId, value);
        }
    }
}
