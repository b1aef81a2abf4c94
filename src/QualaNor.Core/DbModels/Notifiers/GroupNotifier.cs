/*
 * Notifier for group targets whose Send throws NotImplementedException on every call; because the
 * method is not async, the exception reaches the caller at call time rather than inside a returned
 * task.
 */
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifiers.Abstractions;
using QualaNor.Core.DbModels.NotificationTargets;
using System;
using Sylenix.Logging;

namespace QualaNor.Core.DbModels.Notifiers
{
	public class GroupNotifier : Notifier
	{
		override public Task<bool> Send(NotificationTarget target, Notification notification)
		{
			throw new NotImplementedException($"The {GetType().Name}.{nameof(Send)} method has not been implemented.");
		}
	}
}
