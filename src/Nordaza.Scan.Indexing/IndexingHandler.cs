using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// The index values of the documents: a panel with one input per index field showing the
	/// values of the focused document, the values kept per document, the check of the required
	/// fields before export. A global field's value is shared by all documents of the batch.
	/// </summary>
	public class IndexingHandler : IDisposable
	{
		#region Fields
		private const int LabelWidth = 120;
		private const int RowHeight = 26;
		private const int Margin = 8;
		private const int ErrorIconSpace = 32;

		private readonly IndexSettings m_settings;
		private readonly IDocumentSelection m_selection;
		private readonly Panel m_panel;
		private readonly ErrorProvider m_errorProvider;

		/// <summary>
		/// The values by document (the document's own IndexValues) and field name; also guards
		/// m_globalValues.
		/// </summary>
		private readonly Dictionary<IDocument, Dictionary<string, string>> m_values =
			new Dictionary<IDocument, Dictionary<string, string>>();

		/// <summary>
		/// The values of the global fields (at the start those the batch holds), given to documents
		/// that have no values yet.
		/// </summary>
		private readonly Dictionary<string, string> m_globalValues = new Dictionary<string, string>();

		private IndexField[] m_fields = new IndexField[0];
		private readonly List<TextBox> m_boxes = new List<TextBox>();
		private IDocument m_document;
		private bool m_loading;
		private bool m_archivingStarted;
		#endregion

		#region Constructor
		/// <summary>
		/// Shows the fields of the settings for the focused document of the selection and follows
		/// its focus and the settings.
		/// </summary>
		public IndexingHandler(IndexSettings settings, IDocumentSelection selection)
		{
			m_settings = settings;
			m_selection = selection;
			m_panel = new Panel();
			m_panel.Size = new System.Drawing.Size(400, 300);
			m_panel.AutoScroll = true;
			m_errorProvider = new ErrorProvider();
			m_errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			using (new StockReadLock(m_selection.PersistentStock))
			{
				foreach (IDocument doc in m_selection.Stock.Documents)
					foreach (IndexField field in m_settings.Fields)
						if (field.Global && doc.IndexValues.ContainsKey(field.Name))
							m_globalValues[field.Name] = doc.IndexValues[field.Name];
			}

			BuildFields();
			m_selection.FocusChange += new Action<object>(Selection_FocusChange);
			m_settings.Changed += new EventHandler(Settings_Changed);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The indexing panel.
		/// </summary>
		public Control Control
		{
			get { return m_panel; }
		}

		/// <summary>
		/// The values of every document of the batch: a Dictionary&lt;IDocument,
		/// Dictionary&lt;string, string&gt;&gt; by field name.
		/// </summary>
		public object IndexValues
		{
			get
			{
				AddBatchDocuments();
				return m_values;
			}
		}

		/// <summary>
		/// While set (an export runs), the values cannot be changed.
		/// </summary>
		public bool ArchivingStarted
		{
			set
			{
				m_archivingStarted = value;
				OnUIThread(new MethodInvoker(UpdateReadOnly));
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// False while a required field of a selected document is empty. With show, the focus
		/// goes to the first such document, its empty required fields are marked and the Indexing
		/// window comes to the front.
		/// </summary>
		public bool ValidateFields(bool show)
		{
			IDocument invalid = null;
			foreach (IDocument doc in m_selection)
			{
				if (HasEmptyRequiredField(doc))
				{
					invalid = doc;
					break;
				}
			}
			if (invalid == null)
				return true;

			if (show)
			{
				if (invalid != m_document)
				{
					IPage page;
					using (new StockReadLock(m_selection.PersistentStock))
					{
						page = invalid.PageCount > 0 ? invalid.PageAt(0) : null;
					}
					m_selection.SetFocus(invalid, page);
					ShowDocument(invalid);
				}
				for (int i = 0; i < m_fields.Length; i++)
				{
					if (m_fields[i].Required && string.IsNullOrWhiteSpace(m_boxes[i].Text))
						m_errorProvider.SetError(m_boxes[i], "A value is required.");
				}
				for (Control parent = m_panel.Parent; parent != null; parent = parent.Parent)
				{
					if (parent is DocumentView)
						((DocumentView)parent).ActivateTab(ViewWindowIndexing.Id);
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the marks of ValidateFields.
		/// </summary>
		public void HideAllErrors()
		{
			OnUIThread(new MethodInvoker(m_errorProvider.Clear));
		}

		/// <summary>
		/// Clears the global fields of every document; the other fields keep their values.
		/// </summary>
		public void ExecuteGlobalFieldsReset()
		{
			AddBatchDocuments();
			lock (m_values)
			{
				foreach (IndexField field in m_fields)
				{
					if (!field.Global)
						continue;
					foreach (Dictionary<string, string> values in m_values.Values)
						values.Remove(field.Name);
				}
				m_globalValues.Clear();
			}
			OnUIThread(new MethodInvoker(ReloadDocument));
		}

		/// <summary>
		/// Stops following the selection and the settings; disposes the panel.
		/// </summary>
		public void Dispose()
		{
			m_selection.FocusChange -= new Action<object>(Selection_FocusChange);
			m_settings.Changed -= new EventHandler(Settings_Changed);
			m_errorProvider.Dispose();
			m_panel.Dispose();
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Runs the method on the panel's thread (at once when that is this thread).
		/// </summary>
		private void OnUIThread(MethodInvoker method)
		{
			if (m_panel.InvokeRequired)
				m_panel.BeginInvoke(method);
			else
				method();
		}

		/// <summary>
		/// The values of the document (its own), given the global values when it has none yet.
		/// </summary>
		private Dictionary<string, string> ValuesOf(IDocument doc)
		{
			lock (m_values)
			{
				Dictionary<string, string> values;
				if (!m_values.TryGetValue(doc, out values))
				{
					values = doc.IndexValues;
					if (values.Count == 0)
						foreach (KeyValuePair<string, string> global in m_globalValues)
							values.Add(global.Key, global.Value);
					m_values.Add(doc, values);
				}
				return values;
			}
		}

		/// <summary>
		/// Puts every document of the batch in m_values.
		/// </summary>
		private void AddBatchDocuments()
		{
			using (new StockReadLock(m_selection.PersistentStock))
			{
				foreach (IDocument doc in m_selection.Stock.Documents)
					ValuesOf(doc);
			}
		}

		private bool HasEmptyRequiredField(IDocument doc)
		{
			Dictionary<string, string> values = ValuesOf(doc);
			lock (m_values)
			{
				foreach (IndexField field in m_fields)
				{
					string value;
					if (field.Required && (!values.TryGetValue(field.Name, out value) || string.IsNullOrWhiteSpace(value)))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates a label and a text box per field of the settings.
		/// </summary>
		private void BuildFields()
		{
			m_fields = m_settings.Fields;
			m_panel.SuspendLayout();
			m_errorProvider.Clear();
			Control[] old = new Control[m_panel.Controls.Count];
			m_panel.Controls.CopyTo(old, 0);
			m_panel.Controls.Clear();
			foreach (Control control in old)
				control.Dispose();
			m_boxes.Clear();
			for (int i = 0; i < m_fields.Length; i++)
			{
				IndexField field = m_fields[i];
				Label label = new Label();
				label.Text = field.Required ? field.Name + " *" : field.Name;
				label.SetBounds(Margin, Margin + i * RowHeight + 3, LabelWidth, RowHeight - 6);

				TextBox box = new TextBox();
				box.Name = field.Name;
				box.Tag = field;
				box.SetBounds(2 * Margin + LabelWidth, Margin + i * RowHeight,
					m_panel.ClientSize.Width - 2 * Margin - LabelWidth - ErrorIconSpace, RowHeight - 4);
				box.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
				box.TextChanged += new EventHandler(Box_TextChanged);

				m_panel.Controls.Add(label);
				m_panel.Controls.Add(box);
				m_boxes.Add(box);
			}
			m_panel.ResumeLayout();
			m_document = null;
			ShowDocument(m_selection.FocusedDocument);
		}

		/// <summary>
		/// Shows the values of the document (null: none, inputs disabled).
		/// </summary>
		private void ShowDocument(IDocument doc)
		{
			if (doc != m_document)
				m_errorProvider.Clear();
			m_document = doc;
			ReloadDocument();
		}

		/// <summary>
		/// Fills the inputs from the values of the shown document.
		/// </summary>
		private void ReloadDocument()
		{
			Dictionary<string, string> values = m_document == null ? null : ValuesOf(m_document);
			m_loading = true;
			lock (m_values)
			{
				for (int i = 0; i < m_fields.Length; i++)
				{
					string value = null;
					if (values != null)
						values.TryGetValue(m_fields[i].Name, out value);
					m_boxes[i].Text = value ?? string.Empty;
					m_boxes[i].Enabled = m_document != null;
				}
			}
			m_loading = false;
			UpdateReadOnly();
		}

		private void UpdateReadOnly()
		{
			foreach (TextBox box in m_boxes)
				box.ReadOnly = m_archivingStarted;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Keeps the typed value: for the shown document, or for all documents in a global field.
		/// </summary>
		private void Box_TextChanged(object sender, EventArgs e)
		{
			if (m_loading || m_document == null)
				return;

			TextBox box = (TextBox)sender;
			IndexField field = (IndexField)box.Tag;
			Dictionary<string, string> values = ValuesOf(m_document);
			if (field.Global)
				AddBatchDocuments();
			lock (m_values)
			{
				values[field.Name] = box.Text;
				if (field.Global)
				{
					m_globalValues[field.Name] = box.Text;
					foreach (Dictionary<string, string> other in m_values.Values)
						other[field.Name] = box.Text;
				}
			}
			if (!string.IsNullOrWhiteSpace(box.Text))
				m_errorProvider.SetError(box, string.Empty);
		}

		private void Selection_FocusChange(object sender)
		{
			OnUIThread(new MethodInvoker(delegate { ShowDocument(m_selection.FocusedDocument); }));
		}

		private void Settings_Changed(object sender, EventArgs e)
		{
			OnUIThread(new MethodInvoker(BuildFields));
		}
		#endregion
	}
}
