namespace ZenteRex
{
    partial class FtpControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Timer_Active = true; // no tick may run once the handles are gone
                timer2.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FtpControl));
            this.textbox_password = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonRemoveHost = new System.Windows.Forms.Button();
            this.combobox_connection = new System.Windows.Forms.ComboBox();
            this.groupBoxByteUnits = new System.Windows.Forms.GroupBox();
            this.radioButtonMiBytes = new System.Windows.Forms.RadioButton();
            this.radioButtonKiBytes = new System.Windows.Forms.RadioButton();
            this.radioButtonBytes = new System.Windows.Forms.RadioButton();
            this.buttonInfo = new System.Windows.Forms.Button();
            this.cb_coms_available = new System.Windows.Forms.ComboBox();
            this.button_connection = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label_remote_password = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainerLocal = new System.Windows.Forms.SplitContainer();
            this.treeViewLocal = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panellocal = new System.Windows.Forms.Panel();
            this.textBoxLocalMask = new System.Windows.Forms.TextBox();
            this.label_local = new System.Windows.Forms.Label();
            this.listView_local = new System.Windows.Forms.ListView();
            this.name = new System.Windows.Forms.ColumnHeader();
            this.size = new System.Windows.Forms.ColumnHeader();
            this.datetime = new System.Windows.Forms.ColumnHeader();
            this.groupBox_local = new System.Windows.Forms.GroupBox();
            this.button_local_refresh = new System.Windows.Forms.Button();
            this.button_local_transfer = new System.Windows.Forms.Button();
            this.splitContainerRemote = new System.Windows.Forms.SplitContainer();
            this.treeViewRemote = new System.Windows.Forms.TreeView();
            this.panelRemote = new System.Windows.Forms.Panel();
            this.LabelRemoteAccess = new System.Windows.Forms.Label();
            this.textBoxRemoteMask = new System.Windows.Forms.TextBox();
            this.label_remote = new System.Windows.Forms.Label();
            this.listView_remote = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.groupBox_remote = new System.Windows.Forms.GroupBox();
            this.ButtonRemoteCommand = new System.Windows.Forms.Button();
            this.button_remote_refresh = new System.Windows.Forms.Button();
            this.label_remote_files = new System.Windows.Forms.Label();
            this.button_remote_rename = new System.Windows.Forms.Button();
            this.button_remote_delete = new System.Windows.Forms.Button();
            this.button_remote_transfer = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.groupBoxByteUnits.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainerLocal.Panel1.SuspendLayout();
            this.splitContainerLocal.Panel2.SuspendLayout();
            this.splitContainerLocal.SuspendLayout();
            this.panellocal.SuspendLayout();
            this.groupBox_local.SuspendLayout();
            this.splitContainerRemote.Panel1.SuspendLayout();
            this.splitContainerRemote.Panel2.SuspendLayout();
            this.splitContainerRemote.SuspendLayout();
            this.panelRemote.SuspendLayout();
            this.groupBox_remote.SuspendLayout();
            this.SuspendLayout();
            // 
            // textbox_password
            // 
            this.textbox_password.Location = new System.Drawing.Point(502, 36);
            this.textbox_password.Name = "textbox_password";
            this.textbox_password.Size = new System.Drawing.Size(66, 20);
            this.textbox_password.TabIndex = 10;
            this.toolTip1.SetToolTip(this.textbox_password, "Enter login password");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonRemoveHost);
            this.panel1.Controls.Add(this.combobox_connection);
            this.panel1.Controls.Add(this.groupBoxByteUnits);
            this.panel1.Controls.Add(this.buttonInfo);
            this.panel1.Controls.Add(this.textbox_password);
            this.panel1.Controls.Add(this.cb_coms_available);
            this.panel1.Controls.Add(this.button_connection);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label_remote_password);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(655, 66);
            this.panel1.TabIndex = 0;
            // 
            // buttonRemoveHost
            // 
            this.buttonRemoveHost.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRemoveHost.Font = new System.Drawing.Font("Miriam Fixed", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonRemoveHost.Location = new System.Drawing.Point(8, 20);
            this.buttonRemoveHost.Margin = new System.Windows.Forms.Padding(0);
            this.buttonRemoveHost.Name = "buttonRemoveHost";
            this.buttonRemoveHost.Size = new System.Drawing.Size(20, 20);
            this.buttonRemoveHost.TabIndex = 15;
            this.buttonRemoveHost.Text = "x";
            this.toolTip1.SetToolTip(this.buttonRemoveHost, "Remove from list");
            this.buttonRemoveHost.UseVisualStyleBackColor = true;
            this.buttonRemoveHost.Click += new System.EventHandler(this.buttonRemoveHost_Click);
            // 
            // combobox_connection
            // 
            this.combobox_connection.FormattingEnabled = true;
            this.combobox_connection.Location = new System.Drawing.Point(27, 20);
            this.combobox_connection.Name = "combobox_connection";
            this.combobox_connection.Size = new System.Drawing.Size(234, 21);
            this.combobox_connection.TabIndex = 14;
            this.toolTip1.SetToolTip(this.combobox_connection, "Select remote host");
            // 
            // groupBoxByteUnits
            // 
            this.groupBoxByteUnits.Controls.Add(this.radioButtonMiBytes);
            this.groupBoxByteUnits.Controls.Add(this.radioButtonKiBytes);
            this.groupBoxByteUnits.Controls.Add(this.radioButtonBytes);
            this.groupBoxByteUnits.Location = new System.Drawing.Point(267, 3);
            this.groupBoxByteUnits.Name = "groupBoxByteUnits";
            this.groupBoxByteUnits.Size = new System.Drawing.Size(55, 63);
            this.groupBoxByteUnits.TabIndex = 13;
            this.groupBoxByteUnits.TabStop = false;
            this.groupBoxByteUnits.Text = "Size";
            this.toolTip1.SetToolTip(this.groupBoxByteUnits, "Change displayed size");
            // 
            // radioButtonMiBytes
            // 
            this.radioButtonMiBytes.AutoSize = true;
            this.radioButtonMiBytes.Location = new System.Drawing.Point(3, 44);
            this.radioButtonMiBytes.Name = "radioButtonMiBytes";
            this.radioButtonMiBytes.Size = new System.Drawing.Size(43, 17);
            this.radioButtonMiBytes.TabIndex = 2;
            this.radioButtonMiBytes.TabStop = true;
            this.radioButtonMiBytes.Text = "MiB";
            this.radioButtonMiBytes.UseVisualStyleBackColor = true;
            // 
            // radioButtonKiBytes
            // 
            this.radioButtonKiBytes.AutoSize = true;
            this.radioButtonKiBytes.Location = new System.Drawing.Point(3, 28);
            this.radioButtonKiBytes.Name = "radioButtonKiBytes";
            this.radioButtonKiBytes.Size = new System.Drawing.Size(41, 17);
            this.radioButtonKiBytes.TabIndex = 1;
            this.radioButtonKiBytes.TabStop = true;
            this.radioButtonKiBytes.Text = "KiB";
            this.radioButtonKiBytes.UseVisualStyleBackColor = true;
            // 
            // radioButtonBytes
            // 
            this.radioButtonBytes.AutoSize = true;
            this.radioButtonBytes.Checked = true;
            this.radioButtonBytes.Location = new System.Drawing.Point(3, 12);
            this.radioButtonBytes.Name = "radioButtonBytes";
            this.radioButtonBytes.Size = new System.Drawing.Size(46, 17);
            this.radioButtonBytes.TabIndex = 0;
            this.radioButtonBytes.TabStop = true;
            this.radioButtonBytes.Text = "Byte";
            this.radioButtonBytes.UseVisualStyleBackColor = true;
            // 
            // buttonInfo
            // 
            this.buttonInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonInfo.Location = new System.Drawing.Point(6, 42);
            this.buttonInfo.Name = "buttonInfo";
            this.buttonInfo.Size = new System.Drawing.Size(22, 22);
            this.buttonInfo.TabIndex = 12;
            this.buttonInfo.Text = "?";
            this.toolTip1.SetToolTip(this.buttonInfo, "Show Infos");
            this.buttonInfo.UseVisualStyleBackColor = true;
            this.buttonInfo.Click += new System.EventHandler(this.buttonInfo_Click);
            // 
            // cb_coms_available
            // 
            this.cb_coms_available.FormattingEnabled = true;
            this.cb_coms_available.Location = new System.Drawing.Point(178, 42);
            this.cb_coms_available.Name = "cb_coms_available";
            this.cb_coms_available.Size = new System.Drawing.Size(83, 21);
            this.cb_coms_available.TabIndex = 8;
            this.toolTip1.SetToolTip(this.cb_coms_available, "Select from available COMs");
            this.cb_coms_available.SelectedIndexChanged += new System.EventHandler(this.cb_coms_available_SelectionChangeCommitted);
            this.cb_coms_available.Click += new System.EventHandler(this.cb_coms_available_Click);
            // 
            // button_connection
            // 
            this.button_connection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_connection.BackgroundImage")));
            this.button_connection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.button_connection.Location = new System.Drawing.Point(326, 20);
            this.button_connection.Name = "button_connection";
            this.button_connection.Size = new System.Drawing.Size(170, 40);
            this.button_connection.TabIndex = 1;
            this.button_connection.Text = "Connect";
            this.toolTip1.SetToolTip(this.button_connection, "Connect/disconnect remote");
            this.button_connection.UseVisualStyleBackColor = true;
            this.button_connection.Click += new System.EventHandler(this.button_connection_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "IP:Port / COMx:Baud";
            // 
            // label_remote_password
            // 
            this.label_remote_password.AutoSize = true;
            this.label_remote_password.Location = new System.Drawing.Point(502, 20);
            this.label_remote_password.Name = "label_remote_password";
            this.label_remote_password.Size = new System.Drawing.Size(53, 13);
            this.label_remote_password.TabIndex = 11;
            this.label_remote_password.Text = "Password";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(133, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "COMs:";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 66);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.Panel1.Controls.Add(this.splitContainerLocal);
            this.splitContainer2.Panel1.Controls.Add(this.groupBox_local);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainerRemote);
            this.splitContainer2.Panel2.Controls.Add(this.groupBox_remote);
            this.splitContainer2.Size = new System.Drawing.Size(655, 391);
            this.splitContainer2.SplitterDistance = 324;
            this.splitContainer2.TabIndex = 1;
            // 
            // splitContainerLocal
            // 
            this.splitContainerLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerLocal.Location = new System.Drawing.Point(0, 59);
            this.splitContainerLocal.Name = "splitContainerLocal";
            this.splitContainerLocal.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerLocal.Panel1
            // 
            this.splitContainerLocal.Panel1.Controls.Add(this.treeViewLocal);
            this.splitContainerLocal.Panel1.Controls.Add(this.panellocal);
            // 
            // splitContainerLocal.Panel2
            // 
            this.splitContainerLocal.Panel2.Controls.Add(this.listView_local);
            this.splitContainerLocal.Size = new System.Drawing.Size(324, 332);
            this.splitContainerLocal.SplitterDistance = 130;
            this.splitContainerLocal.TabIndex = 13;
            // 
            // treeViewLocal
            // 
            this.treeViewLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewLocal.HideSelection = false;
            this.treeViewLocal.ImageIndex = 0;
            this.treeViewLocal.ImageList = this.imageList1;
            this.treeViewLocal.Location = new System.Drawing.Point(0, 18);
            this.treeViewLocal.Name = "treeViewLocal";
            this.treeViewLocal.SelectedImageIndex = 0;
            this.treeViewLocal.Size = new System.Drawing.Size(324, 112);
            this.treeViewLocal.TabIndex = 16;
            this.treeViewLocal.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            this.treeViewLocal.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewLocal_BeforeExpand);
            this.treeViewLocal.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewLocal_BeforeSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "drive.png");
            this.imageList1.Images.SetKeyName(1, "folder.png");
            this.imageList1.Images.SetKeyName(2, "bin_closed.png");
            // 
            // panellocal
            // 
            this.panellocal.Controls.Add(this.textBoxLocalMask);
            this.panellocal.Controls.Add(this.label_local);
            this.panellocal.Dock = System.Windows.Forms.DockStyle.Top;
            this.panellocal.Location = new System.Drawing.Point(0, 0);
            this.panellocal.Name = "panellocal";
            this.panellocal.Size = new System.Drawing.Size(324, 18);
            this.panellocal.TabIndex = 15;
            // 
            // textBoxLocalMask
            // 
            this.textBoxLocalMask.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBoxLocalMask.Enabled = false;
            this.textBoxLocalMask.Location = new System.Drawing.Point(258, 0);
            this.textBoxLocalMask.Name = "textBoxLocalMask";
            this.textBoxLocalMask.Size = new System.Drawing.Size(66, 20);
            this.textBoxLocalMask.TabIndex = 17;
            this.textBoxLocalMask.Text = "*.*";
            this.toolTip1.SetToolTip(this.textBoxLocalMask, "Enter file mask here or *.*");
            this.textBoxLocalMask.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxLocalMask_KeyPress);
            // 
            // label_local
            // 
            this.label_local.BackColor = System.Drawing.SystemColors.Window;
            this.label_local.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_local.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_local.Location = new System.Drawing.Point(0, 0);
            this.label_local.Name = "label_local";
            this.label_local.Size = new System.Drawing.Size(324, 18);
            this.label_local.TabIndex = 14;
            this.label_local.Text = "...";
            // 
            // listView_local
            // 
            this.listView_local.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.name,
            this.size,
            this.datetime});
            this.listView_local.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_local.FullRowSelect = true;
            this.listView_local.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView_local.HideSelection = false;
            this.listView_local.Location = new System.Drawing.Point(0, 0);
            this.listView_local.Name = "listView_local";
            this.listView_local.Size = new System.Drawing.Size(324, 198);
            this.listView_local.TabIndex = 14;
            this.listView_local.UseCompatibleStateImageBehavior = false;
            this.listView_local.View = System.Windows.Forms.View.Details;
            this.listView_local.Click += new System.EventHandler(this.listView_local_Click);
            // 
            // name
            // 
            this.name.Text = "NAME";
            this.name.Width = 120;
            // 
            // size
            // 
            this.size.Text = "SIZE";
            // 
            // datetime
            // 
            this.datetime.Text = "DATE TIME";
            this.datetime.Width = 120;
            // 
            // groupBox_local
            // 
            this.groupBox_local.Controls.Add(this.button_local_refresh);
            this.groupBox_local.Controls.Add(this.button_local_transfer);
            this.groupBox_local.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox_local.Enabled = false;
            this.groupBox_local.Location = new System.Drawing.Point(0, 0);
            this.groupBox_local.Name = "groupBox_local";
            this.groupBox_local.Size = new System.Drawing.Size(324, 59);
            this.groupBox_local.TabIndex = 6;
            this.groupBox_local.TabStop = false;
            this.groupBox_local.Text = "local";
            // 
            // button_local_refresh
            // 
            this.button_local_refresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_local_refresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_local_refresh.BackgroundImage")));
            this.button_local_refresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_local_refresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_local_refresh.Location = new System.Drawing.Point(286, 15);
            this.button_local_refresh.Name = "button_local_refresh";
            this.button_local_refresh.Size = new System.Drawing.Size(32, 32);
            this.button_local_refresh.TabIndex = 15;
            this.toolTip1.SetToolTip(this.button_local_refresh, "Refresh local");
            this.button_local_refresh.UseVisualStyleBackColor = true;
            this.button_local_refresh.Click += new System.EventHandler(this.button_local_refresh_Click);
            // 
            // button_local_transfer
            // 
            this.button_local_transfer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_local_transfer.BackgroundImage")));
            this.button_local_transfer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_local_transfer.Location = new System.Drawing.Point(6, 15);
            this.button_local_transfer.Name = "button_local_transfer";
            this.button_local_transfer.Size = new System.Drawing.Size(32, 32);
            this.button_local_transfer.TabIndex = 0;
            this.toolTip1.SetToolTip(this.button_local_transfer, "Transfer to remote");
            this.button_local_transfer.UseVisualStyleBackColor = true;
            this.button_local_transfer.Click += new System.EventHandler(this.button_local_transfer_Click);
            // 
            // splitContainerRemote
            // 
            this.splitContainerRemote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerRemote.Location = new System.Drawing.Point(0, 59);
            this.splitContainerRemote.Name = "splitContainerRemote";
            this.splitContainerRemote.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerRemote.Panel1
            // 
            this.splitContainerRemote.Panel1.Controls.Add(this.treeViewRemote);
            this.splitContainerRemote.Panel1.Controls.Add(this.panelRemote);
            // 
            // splitContainerRemote.Panel2
            // 
            this.splitContainerRemote.Panel2.Controls.Add(this.listView_remote);
            this.splitContainerRemote.Size = new System.Drawing.Size(327, 332);
            this.splitContainerRemote.SplitterDistance = 130;
            this.splitContainerRemote.TabIndex = 8;
            // 
            // treeViewRemote
            // 
            this.treeViewRemote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewRemote.HideSelection = false;
            this.treeViewRemote.ImageIndex = 0;
            this.treeViewRemote.ImageList = this.imageList1;
            this.treeViewRemote.Location = new System.Drawing.Point(0, 18);
            this.treeViewRemote.Name = "treeViewRemote";
            this.treeViewRemote.SelectedImageIndex = 0;
            this.treeViewRemote.Size = new System.Drawing.Size(327, 112);
            this.treeViewRemote.TabIndex = 17;
            this.treeViewRemote.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            this.treeViewRemote.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewRemote_BeforeExpand);
            this.treeViewRemote.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewRemote_BeforeSelect);
            this.treeViewRemote.Click += new System.EventHandler(this.treeViewRemote_Click);
            // 
            // panelRemote
            // 
            this.panelRemote.Controls.Add(this.LabelRemoteAccess);
            this.panelRemote.Controls.Add(this.textBoxRemoteMask);
            this.panelRemote.Controls.Add(this.label_remote);
            this.panelRemote.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRemote.Location = new System.Drawing.Point(0, 0);
            this.panelRemote.Name = "panelRemote";
            this.panelRemote.Size = new System.Drawing.Size(327, 18);
            this.panelRemote.TabIndex = 16;
            // 
            // LabelRemoteAccess
            // 
            this.LabelRemoteAccess.BackColor = System.Drawing.SystemColors.Window;
            this.LabelRemoteAccess.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LabelRemoteAccess.Dock = System.Windows.Forms.DockStyle.Right;
            this.LabelRemoteAccess.Location = new System.Drawing.Point(195, 0);
            this.LabelRemoteAccess.Name = "LabelRemoteAccess";
            this.LabelRemoteAccess.Size = new System.Drawing.Size(66, 18);
            this.LabelRemoteAccess.TabIndex = 17;
            this.toolTip1.SetToolTip(this.LabelRemoteAccess, "Shows access level");
            // 
            // textBoxRemoteMask
            // 
            this.textBoxRemoteMask.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBoxRemoteMask.Enabled = false;
            this.textBoxRemoteMask.Location = new System.Drawing.Point(261, 0);
            this.textBoxRemoteMask.Name = "textBoxRemoteMask";
            this.textBoxRemoteMask.Size = new System.Drawing.Size(66, 20);
            this.textBoxRemoteMask.TabIndex = 16;
            this.textBoxRemoteMask.Text = "*.*";
            this.toolTip1.SetToolTip(this.textBoxRemoteMask, "Enter file mask here or *.*");
            this.textBoxRemoteMask.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxRemoteMask_KeyPress);
            // 
            // label_remote
            // 
            this.label_remote.BackColor = System.Drawing.SystemColors.Window;
            this.label_remote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_remote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_remote.Location = new System.Drawing.Point(0, 0);
            this.label_remote.Name = "label_remote";
            this.label_remote.Size = new System.Drawing.Size(327, 18);
            this.label_remote.TabIndex = 14;
            this.label_remote.Text = "...";
            // 
            // listView_remote
            // 
            this.listView_remote.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView_remote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_remote.FullRowSelect = true;
            this.listView_remote.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView_remote.HideSelection = false;
            this.listView_remote.Location = new System.Drawing.Point(0, 0);
            this.listView_remote.Name = "listView_remote";
            this.listView_remote.Size = new System.Drawing.Size(327, 198);
            this.listView_remote.TabIndex = 12;
            this.listView_remote.UseCompatibleStateImageBehavior = false;
            this.listView_remote.View = System.Windows.Forms.View.Details;
            this.listView_remote.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView_remote_ItemSelectionChanged);
            this.listView_remote.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_remote_KeyUp);
            this.listView_remote.Click += new System.EventHandler(this.listView_remote_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "NAME";
            this.columnHeader1.Width = 120;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "SIZE";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "DATE TIME";
            this.columnHeader3.Width = 120;
            // 
            // groupBox_remote
            // 
            this.groupBox_remote.Controls.Add(this.ButtonRemoteCommand);
            this.groupBox_remote.Controls.Add(this.button_remote_refresh);
            this.groupBox_remote.Controls.Add(this.label_remote_files);
            this.groupBox_remote.Controls.Add(this.button_remote_rename);
            this.groupBox_remote.Controls.Add(this.button_remote_delete);
            this.groupBox_remote.Controls.Add(this.button_remote_transfer);
            this.groupBox_remote.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox_remote.Enabled = false;
            this.groupBox_remote.Location = new System.Drawing.Point(0, 0);
            this.groupBox_remote.Name = "groupBox_remote";
            this.groupBox_remote.Size = new System.Drawing.Size(327, 59);
            this.groupBox_remote.TabIndex = 5;
            this.groupBox_remote.TabStop = false;
            this.groupBox_remote.Text = "remote";
            // 
            // ButtonRemoteCommand
            // 
            this.ButtonRemoteCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonRemoteCommand.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ButtonRemoteCommand.BackgroundImage")));
            this.ButtonRemoteCommand.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ButtonRemoteCommand.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonRemoteCommand.Location = new System.Drawing.Point(251, 15);
            this.ButtonRemoteCommand.Name = "ButtonRemoteCommand";
            this.ButtonRemoteCommand.Size = new System.Drawing.Size(32, 32);
            this.ButtonRemoteCommand.TabIndex = 15;
            this.toolTip1.SetToolTip(this.ButtonRemoteCommand, "Send command");
            this.ButtonRemoteCommand.UseVisualStyleBackColor = true;
            this.ButtonRemoteCommand.Click += new System.EventHandler(this.Button_RemoteCommand_Click);
            // 
            // button_remote_refresh
            // 
            this.button_remote_refresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_remote_refresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_remote_refresh.BackgroundImage")));
            this.button_remote_refresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_remote_refresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_remote_refresh.Location = new System.Drawing.Point(289, 15);
            this.button_remote_refresh.Name = "button_remote_refresh";
            this.button_remote_refresh.Size = new System.Drawing.Size(32, 32);
            this.button_remote_refresh.TabIndex = 14;
            this.toolTip1.SetToolTip(this.button_remote_refresh, "Refresh remote");
            this.button_remote_refresh.UseVisualStyleBackColor = true;
            this.button_remote_refresh.Click += new System.EventHandler(this.button_remote_refresh_Click);
            // 
            // label_remote_files
            // 
            this.label_remote_files.AutoSize = true;
            this.label_remote_files.Location = new System.Drawing.Point(120, 16);
            this.label_remote_files.Name = "label_remote_files";
            this.label_remote_files.Size = new System.Drawing.Size(31, 13);
            this.label_remote_files.TabIndex = 13;
            this.label_remote_files.Text = "Files:";
            // 
            // button_remote_rename
            // 
            this.button_remote_rename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_remote_rename.BackgroundImage")));
            this.button_remote_rename.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_remote_rename.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_remote_rename.Location = new System.Drawing.Point(82, 15);
            this.button_remote_rename.Name = "button_remote_rename";
            this.button_remote_rename.Size = new System.Drawing.Size(32, 32);
            this.button_remote_rename.TabIndex = 11;
            this.toolTip1.SetToolTip(this.button_remote_rename, "Rename file (INS)");
            this.button_remote_rename.UseVisualStyleBackColor = true;
            this.button_remote_rename.Click += new System.EventHandler(this.button_remote_rename_Click);
            // 
            // button_remote_delete
            // 
            this.button_remote_delete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_remote_delete.BackgroundImage")));
            this.button_remote_delete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_remote_delete.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_remote_delete.Location = new System.Drawing.Point(44, 15);
            this.button_remote_delete.Name = "button_remote_delete";
            this.button_remote_delete.Size = new System.Drawing.Size(32, 32);
            this.button_remote_delete.TabIndex = 10;
            this.toolTip1.SetToolTip(this.button_remote_delete, "Delete file (DEL)");
            this.button_remote_delete.UseVisualStyleBackColor = true;
            this.button_remote_delete.Click += new System.EventHandler(this.button_remote_delete_Click);
            // 
            // button_remote_transfer
            // 
            this.button_remote_transfer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_remote_transfer.BackgroundImage")));
            this.button_remote_transfer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_remote_transfer.Location = new System.Drawing.Point(6, 15);
            this.button_remote_transfer.Name = "button_remote_transfer";
            this.button_remote_transfer.Size = new System.Drawing.Size(32, 32);
            this.button_remote_transfer.TabIndex = 0;
            this.toolTip1.SetToolTip(this.button_remote_transfer, "Transfer to local");
            this.button_remote_transfer.UseVisualStyleBackColor = true;
            this.button_remote_transfer.Click += new System.EventHandler(this.button_remote_transfer_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 300;
            // 
            // FtpControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.panel1);
            this.Name = "FtpControl";
            this.Size = new System.Drawing.Size(655, 457);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxByteUnits.ResumeLayout(false);
            this.groupBoxByteUnits.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainerLocal.Panel1.ResumeLayout(false);
            this.splitContainerLocal.Panel2.ResumeLayout(false);
            this.splitContainerLocal.ResumeLayout(false);
            this.panellocal.ResumeLayout(false);
            this.panellocal.PerformLayout();
            this.groupBox_local.ResumeLayout(false);
            this.splitContainerRemote.Panel1.ResumeLayout(false);
            this.splitContainerRemote.Panel2.ResumeLayout(false);
            this.splitContainerRemote.ResumeLayout(false);
            this.panelRemote.ResumeLayout(false);
            this.panelRemote.PerformLayout();
            this.groupBox_remote.ResumeLayout(false);
            this.groupBox_remote.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button button_connection;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox_remote;
        private System.Windows.Forms.Button button_remote_transfer;
        private System.Windows.Forms.GroupBox groupBox_local;
        private System.Windows.Forms.Button button_local_transfer;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button button_remote_delete;
        private System.Windows.Forms.Button button_remote_rename;
        private System.Windows.Forms.Label label_remote_files;
        private System.Windows.Forms.Button button_remote_refresh;
        private System.Windows.Forms.Button button_local_refresh;
        private System.Windows.Forms.ComboBox cb_coms_available;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label_remote_password;
        private System.Windows.Forms.TextBox textbox_password;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainerLocal;
        private System.Windows.Forms.ListView listView_local;
        private System.Windows.Forms.ColumnHeader name;
        private System.Windows.Forms.ColumnHeader size;
        private System.Windows.Forms.ColumnHeader datetime;
        private System.Windows.Forms.SplitContainer splitContainerRemote;
        private System.Windows.Forms.ListView listView_remote;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button buttonInfo;
        private System.Windows.Forms.Panel panelRemote;
        private System.Windows.Forms.Label label_remote;
        private System.Windows.Forms.TreeView treeViewRemote;
        private System.Windows.Forms.TextBox textBoxRemoteMask;
        private System.Windows.Forms.Label LabelRemoteAccess;
        private System.Windows.Forms.Panel panellocal;
        private System.Windows.Forms.Label label_local;
        private System.Windows.Forms.TreeView treeViewLocal;
        private System.Windows.Forms.TextBox textBoxLocalMask;
        private System.Windows.Forms.GroupBox groupBoxByteUnits;
        private System.Windows.Forms.RadioButton radioButtonMiBytes;
        private System.Windows.Forms.RadioButton radioButtonKiBytes;
        private System.Windows.Forms.RadioButton radioButtonBytes;
        private System.Windows.Forms.Button ButtonRemoteCommand;
        private System.Windows.Forms.ComboBox combobox_connection;
        private System.Windows.Forms.Button buttonRemoveHost;
    }
}
