/*
 * Result of a login attempt: cookies for later requests, a location, a success flag and a message.
 */
using System;
using System.Net;

namespace QualaNor.Client.Shared.Models
{
	public class LoginResponse
	{
		public CookieContainer CookieContainer { get; set; }
		public Uri Location { get; set; }
		public bool Successful { get; set; }
		public string Message { get; set; }
	}
}
