/*
 * Observable record of one HTTP post. Every setter goes through SetProperty, so listeners see each
 * change. A new instance starts as Pending and is stamped with the local time.
 */
using System;
using System.Net.Http;
using Sylenix.CS.Models;
using QualaNor.Client.Shared.Enums;

namespace QualaNor.Client.Shared.Models
{
	public class PostInfo : NotifyPropertyChanged
	{
		DateTime timestamp;
		Uri postUri;
		object postContent;
		/// <summary>
		/// Holds the response object, but nothing here disposes it.
		/// </summary>
		HttpResponseMessage response;
		/// <summary>
		/// Null until a duration is assigned.
		/// </summary>
		TimeSpan? duration;
		Exception exception;
		string message;
		PostStatus status;

		public PostInfo()
		{
			// DateTime.Now gives local time, not UTC.
			timestamp = DateTime.Now;
			status = PostStatus.Pending;
		}

		public DateTime Timestamp
		{
			get => timestamp;
			set => SetProperty(ref timestamp, value);
		}

		public Uri PostUri
		{
			get => postUri;
			set => SetProperty(ref postUri, value);
		}

		public object PostContent
		{
			get => postContent;
			set => SetProperty(ref postContent, value);
		}

		public HttpResponseMessage Response
		{
			get => response;
			set => SetProperty(ref response, value);
		}

		public TimeSpan? Duration
		{
			get => duration;
			set => SetProperty(ref duration, value);
		}

		public Exception Exception
		{
			get => exception;
			set => SetProperty(ref exception, value);
		}

		public string Message
		{
			get => message;
			set => SetProperty(ref message, value);
		}

		public PostStatus Status
		{
			get => status;
			set => SetProperty(ref status, value);
		}
	}
}
