using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// A manual operation on the selected pages that runs on a worker thread, reports Progress,
	/// stops when canceled or terminated and calls Finished with the resulting selection.
	/// </summary>
	public abstract class ManualOperation : IManualOperation, IManualOperationControl
	{
		#region Fields

		private static byte[] s_blankIcon;

		private EManualOperationType m_type;
		private string m_uid;
		private string m_name;
		private string m_description;
		private ManualResetEvent m_resumed = new ManualResetEvent(true);
		private volatile bool m_terminated;
		private IManualOperationCallback m_callback;

		#endregion

		#region Constructor

		protected ManualOperation(EManualOperationType type, string uid, string name, string description)
		{
			m_type = type;
			m_uid = uid;
			m_name = name;
			m_description = description;
		}

		#endregion

		#region IManualOperation Members

		public EManualOperationType Type
		{
			get { return m_type; }
		}

		public string UID
		{
			get { return m_uid; }
		}

		public string Name
		{
			get { return m_name; }
		}

		public string Description
		{
			get { return m_description; }
		}

		/// <summary>
		/// A blank placeholder icon (ICO bytes: one white 16x16 image).
		/// </summary>
		public byte[] Icon
		{
			get
			{
				if (s_blankIcon == null)
				{
					s_blankIcon = CreateBlankIcon();
				}
				return s_blankIcon;
			}
		}

		/// <summary>
		/// The keyboard shortcut (a Keys value); none by default.
		/// </summary>
		public virtual int Shortcut
		{
			get { return 0; }
		}

		/// <summary>
		/// Enabled when pages are selected.
		/// </summary>
		public virtual bool IsEnabled(IDocumentSelection selection)
		{
			return selection.TotalPageCount > 0;
		}

		/// <summary>
		/// Nothing to ask.
		/// </summary>
		public virtual bool Configure(IntPtr hwnd, IDocumentSelection selection)
		{
			return true;
		}

		/// <summary>
		/// Starts the operation on a worker thread.
		/// </summary>
		public IManualOperationControl Execute(IntPtr hwnd, IDocumentSelection selection, IManualOperationCallback callback)
		{
			m_callback = callback;
			m_terminated = false;
			m_resumed.Set();
			Thread thread = new Thread(() =>
			{
				IDocumentSelection result = selection;
				try
				{
					result = Run(selection, callback);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex, "2.LOGSEV");
				}
				// a paused operation (the screen asks whether to abort) finishes once resumed
				m_resumed.WaitOne();
				callback.Finished(result);
			});
			thread.IsBackground = true;
			thread.Start();
			return this;
		}

		#endregion

		#region IManualOperationControl Members

		public void Pause()
		{
			m_resumed.Reset();
		}

		public void Resume()
		{
			m_resumed.Set();
		}

		public void Terminate()
		{
			m_terminated = true;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Does the work; returns the selection to show afterwards.
		/// </summary>
		protected abstract IDocumentSelection Run(IDocumentSelection selection, IManualOperationCallback callback);

		/// <summary>
		/// False when the operation is to stop; while paused, waits first (call it outside stock
		/// locks).
		/// </summary>
		protected bool Continue()
		{
			m_resumed.WaitOne();
			return !Stopped;
		}

		/// <summary>
		/// True when the operation was terminated or canceled (no waiting: fit under a stock lock).
		/// </summary>
		protected bool Stopped
		{
			get { return m_terminated || m_callback.Canceled; }
		}

		private static byte[] CreateBlankIcon()
		{
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				// ICONDIR: reserved, type 1 (icon), one image
				writer.Write((short)0);
				writer.Write((short)1);
				writer.Write((short)1);
				// ICONDIRENTRY: 16x16, no palette, reserved, 1 plane, 32 bits, size, offset
				writer.Write((byte)16);
				writer.Write((byte)16);
				writer.Write((short)0);
				writer.Write((short)1);
				writer.Write((short)32);
				writer.Write(40 + 16 * 16 * 4 + 16 * 4);
				writer.Write(6 + 16);
				// BITMAPINFOHEADER: the height counts the colour bits and the mask
				writer.Write(40);
				writer.Write(16);
				writer.Write(32);
				writer.Write((short)1);
				writer.Write((short)32);
				writer.Write(new byte[24]);
				// white opaque pixels, then an AND mask that shows them all
				for (int i = 0; i < 16 * 16; i++)
				{
					writer.Write(-1);
				}
				writer.Write(new byte[16 * 4]);
				writer.Flush();
				return stream.ToArray();
			}
		}

		#endregion
	}
}
