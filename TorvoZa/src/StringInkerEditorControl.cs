using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorvoZa
{
	/// <summary>
	/// Modal dialog that edits a value as text. OK keeps the typed text; Cancel or closing the
	/// dialog keeps the value it was given.
	/// </summary>
	public class StringInkerEditorControl : Form
	{
		private string editedValue;
		private TextBox valueTextBox;
		private Button okButton;
		private Button cancelButton;

		public StringInkerEditorControl ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// The value as text.
		/// </summary>
		public string Value
		{
			get {return this.editedValue;}
			set
			{
				this.editedValue = value;
				this.valueTextBox.Text = value;
			}
		}

		private void InitializeComponent ()
		{
			this.valueTextBox = new TextBox ();
			this.okButton = new Button ();
			this.cancelButton = new Button ();
			this.valueTextBox.Location = new Point (8, 8);
			this.valueTextBox.Width = 200;
			this.okButton.Text = "OK";
			this.okButton.Location = new Point (52, 36);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Click += new EventHandler (okButton_Click);
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Location = new Point (132, 36);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size (216, 68);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Controls.AddRange (new Control[] {this.valueTextBox, this.okButton, this.cancelButton});
		}

		private void okButton_Click (object sender, EventArgs e)
		{
			this.editedValue = this.valueTextBox.Text;
		}
	}
}
