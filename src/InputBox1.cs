using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenteRex
{
    /// <summary>
    /// The control's message and input dialog, modal to MyOwner.
    /// </summary>
    public partial class InputBox1 : Form
    {
        public Control MyOwner;
        public string ResultText = "";

        public InputBox1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows text under caption with the buttons (OK or OKCancel) and the icon, and returns
        /// the button pressed.
        /// </summary>
        public DialogResult ExecuteDialog(MessageBoxButtons buttons, MessageBoxIcon icon, string caption, string text)
        {
            this.textBoxInput.Visible = false;
            return Execute(buttons, icon, caption, text);
        }

        /// <summary>
        /// Also shows a text box holding defaultText; ResultText is its text after OK.
        /// </summary>
        public DialogResult ExecuteDialog(MessageBoxButtons buttons, MessageBoxIcon icon, string caption, string text, string defaultText)
        {
            this.textBoxInput.Visible = true;
            this.textBoxInput.Text = defaultText;
            DialogResult result = Execute(buttons, icon, caption, text);
            if (result == DialogResult.OK)
            {
                ResultText = this.textBoxInput.Text;
            }
            return result;
        }

        DialogResult Execute(MessageBoxButtons buttons, MessageBoxIcon icon, string caption, string text)
        {
            this.Text = caption;
            this.labelText.Text = text;
            this.buttonCancel.Visible = buttons == MessageBoxButtons.OKCancel;
            this.pictureBoxIcon.Image = IconOf(icon);
            return this.ShowDialog(MyOwner);
        }

        static Image IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand: return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
                case MessageBoxIcon.Exclamation: return SystemIcons.Warning.ToBitmap();
                case MessageBoxIcon.Asterisk: return SystemIcons.Information.ToBitmap();
                default: return null;
            }
        }
    }
}
