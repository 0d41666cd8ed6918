using System;
using System.Web.Mail;

namespace SMTP
{
	/// <summary>
	/// Sends a notification mail straight to the SMTP server that SmtpServer names (port 25).
	/// The plug-in's sender is the bare host name, which System.Web.Mail refuses under Mono, so the
	/// mail is handed on to System.Net.Mail, the sender completed to name@hostname.
	/// </summary>
	public class SmtpDirect
	{
		private static string m_strSmtpServer = "";

		public static string SmtpServer
		{
			get { return (m_strSmtpServer); }
			set { m_strSmtpServer = value; }
		}

		/// <summary>
		/// false when the server cannot be reached or refuses the mail.
		/// </summary>
		public static bool Send(MailMessage oMailMessage)
		{
			try
			{
				string strFrom = oMailMessage.From;
				if (strFrom.IndexOf('@') < 0)
					strFrom = strFrom + "@" + System.Net.Dns.GetHostName();

				System.Net.Mail.MailMessage oMail = new System.Net.Mail.MailMessage(strFrom, oMailMessage.To,
					oMailMessage.Subject, oMailMessage.Body);
				foreach (System.Collections.DictionaryEntry oHeader in oMailMessage.Headers)
					oMail.Headers.Add((string)oHeader.Key, (string)oHeader.Value);
				foreach (MailAttachment oAttachment in oMailMessage.Attachments)
					oMail.Attachments.Add(new System.Net.Mail.Attachment(oAttachment.Filename));

				using (oMail)
					new System.Net.Mail.SmtpClient(m_strSmtpServer).Send(oMail);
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
