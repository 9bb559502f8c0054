namespace PelraLor
{
	using System;
	using System.Windows.Forms;
	using VisionToolLibrary5;

	/// <summary>
	/// Lists the sensors a discovery found, one row per reply ('&amp;'-separated: reply tag, f1, IP,
	/// name, ..., and last the ping result the main window adds), and asks the main window to
	/// search, to connect to the selected sensor or to configure its IP.
	/// </summary>
	public class DiscoveryPane : VisionToolLibrary5.ControlPanel
	{
		/// <summary>
		/// Actions of the user events this pane raises (UserEventArgs._action). CONFIGURE_IP carries
		/// the selected row's reply text as its value.
		/// </summary>
		public enum EventAction
		{
			CONNECT,
			START_BROADCAST,
			CONFIGURE_IP
		}

		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		private string _currentIp = "";
		private string _currentMask = "";
		private string _currentName = "";
		private delegate void SetRowCallBack(string row);
		private delegate void ClearCallBack();
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn ipColumn;
		private System.Windows.Forms.DataGridViewCheckBoxColumn pingColumn;
		private DotNetSkin.SkinControls.SkinButton searchButton;
		private DotNetSkin.SkinControls.SkinButton connectButton;
		private DotNetSkin.SkinControls.SkinButton configureButton;

		#region						Public Methods

		public DiscoveryPane()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adds one discovered sensor; may be called from the discovery worker.
		/// </summary>
		public void SetRow(string row)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetRowCallBack(SetRow), new object[] { row });
				return;
			}
			string[] fields = row.Split('&');
			int index = this.dataGridView1.Rows.Add(new object[] { fields[3], fields[2], fields[fields.Length - 1].ToUpper().Equals("TRUE") });
			this.dataGridView1.Rows[index].Tag = row;
		}

		/// <summary>
		/// Empties the list and forgets the sensor chosen; may be called from the discovery worker.
		/// </summary>
		public void ClearAll()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ClearCallBack(ClearAll));
				return;
			}
			ClearView();
			_currentIp = _currentMask = _currentName = "";
		}

		/// <summary>
		/// Empties the list.
		/// </summary>
		public void ClearView()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ClearCallBack(ClearView));
				return;
			}
			this.dataGridView1.Rows.Clear();
		}

		public override void Adjust4ResizeWhenCompleted()
		{
			this.dataGridView1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
		}
		#endregion

		#region						Public properties

		public System.Globalization.CultureInfo Culture
		{
			set
			{
				this.culture = value;
				UpdateCulture();
			}
			get
			{
				return this.culture;
			}
		}

		/// <summary>
		/// IP of the sensor chosen (field 2 of its row).
		/// </summary>
		public string currentIp
		{
			get { return _currentIp; }
		}

		/// <summary>
		/// Mask of the sensor chosen: field 4 of its row when the reply has one before the ping
		/// result, else empty.
		/// </summary>
		public string currentMask
		{
			get { return _currentMask; }
		}

		/// <summary>
		/// Name of the sensor chosen (field 3 of its row).
		/// </summary>
		public string currentName
		{
			get { return _currentName; }
		}
		#endregion

		#region						Private methods

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateCulture();
		}

		private void UpdateCulture()
		{
			if (this.IsHandleCreated)
			{
				System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("PelraLor.Labels.DiscoveryPane.culture", this.GetType().Assembly);
				this.nameColumn.HeaderText = res_man.GetString("nameColumn", this.culture);
				this.ipColumn.HeaderText = res_man.GetString("ipColumn", this.culture);
				this.pingColumn.HeaderText = res_man.GetString("pingColumn", this.culture);
				this.searchButton.Text = res_man.GetString("searchButton", this.culture);
				this.connectButton.Text = res_man.GetString("connectButton", this.culture);
				this.configureButton.Text = res_man.GetString("configureButton", this.culture);
			}
		}

		/// <summary>
		/// Takes the selected row as the sensor chosen and returns its reply text, or null when no
		/// row is selected.
		/// </summary>
		private string SelectSensor()
		{
			if (this.dataGridView1.CurrentRow == null)
				return null;
			string row = (string)this.dataGridView1.CurrentRow.Tag;
			string[] fields = row.Split('&');
			_currentIp = fields[2];
			_currentName = fields[3];
			_currentMask = fields.Length > 5 ? fields[4] : "";
			return row;
		}

		private void searchButton_Click(object sender, System.EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.START_BROADCAST, null));
		}

		private void connectButton_Click(object sender, System.EventArgs e)
		{
			string row = SelectSensor();
			if (row != null)
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.CONNECT, row));
		}

		private void configureButton_Click(object sender, System.EventArgs e)
		{
			string row = SelectSensor();
			if (row != null)
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.CONFIGURE_IP, row));
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ipColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pingColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.searchButton = new DotNetSkin.SkinControls.SkinButton();
			this.connectButton = new DotNetSkin.SkinControls.SkinButton();
			this.configureButton = new DotNetSkin.SkinControls.SkinButton();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.nameColumn.HeaderText = "Name";
			this.ipColumn.HeaderText = "IP";
			this.pingColumn.HeaderText = "Reachable";
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.nameColumn, this.ipColumn, this.pingColumn });
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.Name = "dataGridView1";
			this.tableLayoutPanel1.SetColumnSpan(this.dataGridView1, 3);
			// 
			// buttons
			// 
			this.searchButton.Text = "Search";
			this.searchButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
			this.connectButton.Text = "Connect";
			this.connectButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
			this.configureButton.Text = "Configure IP";
			this.configureButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.configureButton.Click += new System.EventHandler(this.configureButton_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.Controls.Add(this.dataGridView1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.searchButton, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.connectButton, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.configureButton, 2, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// DiscoveryPane
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "DiscoveryPane";
			this.Size = new System.Drawing.Size(302, 284);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
