using System;
using System.IO;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces
{
	/// <summary>
	/// Owner of the help support, which hands it on to its controls.
	/// </summary>
	public interface IHelp_Host
	{
		object HelpDelegate { get; }
	}

	/// <summary>
	/// Adds help support to a control, a tree node or another help target.
	/// </summary>
	public interface IHelp_Provider
	{
		void AddHelpSupport(object oHelpTarget);
	}

	/// <summary>
	/// Translates text ids into the current language.
	/// </summary>
	public interface ITranslation_Provider
	{
		string Translate(string strID);
		string Translate(string strID, string strDefault);
	}

	/// <summary>
	/// Owner of the current language.
	/// </summary>
	public interface ITranslation_Host : ITranslation_Provider
	{
		string Language { get; set; }
		event EventHandler LanguageChanged;
	}

	/// <summary>
	/// Progress report of a worker thread to its progress window.
	/// </summary>
	public interface IProgressCallback
	{
		void Begin(long lMinimum, long lMaximum);
		void End();
		long GetCurrentPosition();
		void Increment(long lValue);
		void StepTo(long lValue);
		void SetInfoText(string strText);
		bool AllowAbort { set; }
		bool IsAborting { get; }
		object ProcessData { get; }
		object ProcessResult { set; }
		void ProgressIOEventHandler(object sender, ProgressIOEventArgs e);
	}

	public delegate void ProgressIOEventHandler(object sender, ProgressIOEventArgs e);

	/// <summary>
	/// A block of a stream was read: Position is where it started, Count its length.
	/// </summary>
	public class ProgressIOEventArgs : EventArgs
	{
		private long m_lPosition;
		private long m_lCount;

		public ProgressIOEventArgs(long lPosition, long lCount)
		{
			m_lPosition = lPosition;
			m_lCount = lCount;
		}

		public long Position { get { return m_lPosition; } }
		public long Count { get { return m_lCount; } }
	}

	/// <summary>
	/// Read-only stream over another stream that raises IOBlockFinished after each block it reads.
	/// </summary>
	public class Stream_ProgressWrapper : Stream
	{
		private Stream m_oStream;
		private int m_iBlockSize;

		public event ProgressIOEventHandler IOBlockFinished;

		public Stream_ProgressWrapper(Stream oStream, int iBlockSize)
		{
			m_oStream = oStream;
			m_iBlockSize = iBlockSize > 0 ? iBlockSize : 1;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			long lPosition = m_oStream.Position;
			int iRead = m_oStream.Read(buffer, offset, Math.Min(count, m_iBlockSize));
			if (iRead > 0 && IOBlockFinished != null)
				IOBlockFinished(this, new ProgressIOEventArgs(lPosition, iRead));
			return iRead;
		}

		public override bool CanRead { get { return m_oStream.CanRead; } }
		public override bool CanSeek { get { return m_oStream.CanSeek; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { return m_oStream.Length; } }
		public override long Position { get { return m_oStream.Position; } set { m_oStream.Position = value; } }
		public override long Seek(long offset, SeekOrigin origin) { return m_oStream.Seek(offset, origin); }
		public override void Flush() { }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
	}
}
