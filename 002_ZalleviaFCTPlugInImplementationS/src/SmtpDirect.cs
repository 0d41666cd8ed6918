using System;
using System.Web.Mail;

namespace SMTP
{
	/// <summary>
	/// Sends a notification mail straight to the SMTP server that SmtpServer names.
	/// </summary>
	public class SmtpDirect
	{
		public static string SmtpServer
		{
			get { return (SmtpMail.SmtpServer); }
			set { SmtpMail.SmtpServer = value; }
		}

		/// <summary>
		/// false when the server cannot be reached or refuses the mail.
		/// </summary>
		public static bool Send(MailMessage oMailMessage)
		{
			try
			{
				SmtpMail.Send(oMailMessage);
				return (true);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("SmtpDirect.Send failed: " + e.GetBaseException().Message);
				return (false);
			}
		}
	}
}
