using System.Windows.Forms;

namespace ZenteRex
{
    /// <summary>
    /// Asks for a remote command: the key is the SelectedIndex of comboBoxCommands, the value is
    /// textBox1 (decimal or hex).
    /// </summary>
    public partial class CommandBox : Form
    {
        public CommandBox()
        {
            InitializeComponent();
            this.comboBoxCommands.SelectedIndex = 0;
        }
    }
}
