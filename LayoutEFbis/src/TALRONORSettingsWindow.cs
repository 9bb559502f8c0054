/*
 * Drives every exchange with the unit through a single BackgroundWorker. StartJob records the job
 * and its argument in shared fields, locks the tabs and Close button and starts the worker;
 * worker_DoWork reads those fields on the worker thread, calls the connection and returns a plain
 * result; worker_RunWorkerCompleted, back on the UI thread, shows the outcome, unlocks the window
 * and may chain the next job. Opening reads the configuration, whose completion starts the slot
 * read, and each change to memory ends with another slot read so the list matches the unit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using DotNetSkin.SkinControls;
using VisionToolLibrary5.Utils;
using LayoutEFbis.Labels;

namespace LayoutEFbis
{
	/// <summary>
	/// Settings of a TALRONOR unit, the only window the main window shows for one (it disconnects
	/// when this closes). Network: the unit's name, address, mask, MAC and firmware, and a new name,
	/// address and mask to apply. Memory: its inspection slots, to delete, save on the PC (one
	/// .bin file per slot, the stream as the unit holds it) or write back from such files. Firmware:
	/// a firmware (or, in debug mode, boot loader) file to load into it. The unit's work runs in a
	/// background worker, one job at a time, with its progress and outcome under the tabs.
	/// </summary>
	public class TALRONORSettingsWindow : Form
	{
		private enum Job { None, ReadConfiguration, ApplyNetwork, ReadSlots, DeleteSlots, SaveOnPC, SaveOnTALRONOR, UpdateFirmware, UpdateBootLoader }

		private CultureInfo culture;
		private SVSConnectionHandler connection;
		/// <summary>
		/// Starting folder of every file and folder dialog here.
		/// </summary>
		private string initialDir;
		private int modelType;
		private int hwVersion;
		private string fwVersion;
		/// <summary>
		/// Written by StartJob only while the worker is idle and read by worker_DoWork on the
		/// worker thread, so the UI thread never changes them mid-job.
		/// </summary>
		private Job job = Job.None;
		/// <summary>
		/// Shape depends on the job: ApplyNetwork a string[] of name, address and mask; DeleteSlots
		/// an int[] of slots; SaveOnPC { int[] slots, folder }; SaveOnTALRONOR a string[] of file
		/// paths; firmware and boot loader a file path; null for the reads.
		/// </summary>
		private object jobArgument;

		private IContainer components;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private TabPage tabPage3;
		private GroupBox curConfigGroupBox;
		private Label nameLabel;
		private Label IPLabel;
		private Label maskLabel;
		private Label MACLabel;
		private Label currentFWlabel;
		private Label nameValueLabel;
		private Label ipValueLabel;
		private Label maskValueLabel;
		private Label macValueLabel;
		private Label fwValueLabel;
		private GroupBox desiredConfigGroupBox;
		private Label nameLabel3;
		private Label label1;
		private Label label2;
		private Label label3;
		private TextBox nameTextBox;
		private TextBox ipTextBox;
		private TextBox maskTextBox;
		private SkinButton suggIPButton;
		private SkinButton applyButton;
		private GroupBox groupBox1;
		private ListView slotListView;
		private ColumnHeader selectedColumn;
		private ColumnHeader slotColumn;
		private ColumnHeader nameColumn;
		private ColumnHeader statusColumn;
		private ContextMenuStrip slotMenu;
		private ToolStripMenuItem selectAllToolStripMenuItem;
		private ToolStripMenuItem unselectAllToolStripMenuItem;
		private SkinButton deleteButton;
		private SkinButton saveOnPCButton;
		private SkinButton saveOnTALRONORButton;
		private SkinButton chooseFileButton;
		private Label desiredFWlabel;
		private TextBox fwFileTextBox;
		private SkinButton fwUpdateButton;
		private SkinButton bootLoaderUpdateButton;
		private ProgressBar progressBar1;
		private Label statusLabel;
		private Label closeLabel;
		private SkinButton closeButton;
		private BackgroundWorker worker;

		public TALRONORSettingsWindow(CultureInfo culture, Form1 owner, SVSConnectionHandler connection, string initialDir,
		                              int modelType, int hwVersion, string fwVersion, int debugMode)
		{
			InitializeComponent();

			this.Owner = owner;
			this.connection = connection;
			this.initialDir = initialDir;
			this.modelType = modelType;
			this.hwVersion = hwVersion;
			this.fwVersion = fwVersion;
			// The boot loader is loaded only in debug mode (1).
			bootLoaderUpdateButton.Visible = (debugMode == 1);

			if(culture != null)
			{
				this.culture = culture;
				UpdateCulture();
			}
		}

		private void UpdateCulture()
		{
			// Culture is a static property of the resource class, so every later text it hands
			// out, including the status messages the jobs set, follows this culture.
			TALRONORSettingsWindow_culture.Culture = culture;

			this.SuspendLayout();
			this.Text = TALRONORSettingsWindow_culture.title;
			tabPage1.Text = TALRONORSettingsWindow_culture.tabPage1;
			tabPage2.Text = TALRONORSettingsWindow_culture.tabPage2;
			tabPage3.Text = TALRONORSettingsWindow_culture.tabPage3;
			curConfigGroupBox.Text = TALRONORSettingsWindow_culture.curConfigGroupBox;
			nameLabel.Text = TALRONORSettingsWindow_culture.nameLabel;
			IPLabel.Text = TALRONORSettingsWindow_culture.IPLabel;
			maskLabel.Text = TALRONORSettingsWindow_culture.maskLabel;
			MACLabel.Text = TALRONORSettingsWindow_culture.MACLabel;
			currentFWlabel.Text = TALRONORSettingsWindow_culture.currentFWlabel;
			desiredConfigGroupBox.Text = TALRONORSettingsWindow_culture.desiredConfigGroupBox;
			nameLabel3.Text = TALRONORSettingsWindow_culture.nameLabel3;
			label1.Text = TALRONORSettingsWindow_culture.label1;
			label2.Text = TALRONORSettingsWindow_culture.label2;
			label3.Text = TALRONORSettingsWindow_culture.label3;
			suggIPButton.Text = TALRONORSettingsWindow_culture.suggIPButton;
			applyButton.Text = TALRONORSettingsWindow_culture.applyButton;
			groupBox1.Text = TALRONORSettingsWindow_culture.groupBox1;
			selectedColumn.Text = TALRONORSettingsWindow_culture.selectedColumn;
			slotColumn.Text = TALRONORSettingsWindow_culture.slotColumn;
			nameColumn.Text = TALRONORSettingsWindow_culture.nameColumn;
			statusColumn.Text = TALRONORSettingsWindow_culture.statusColumn;
			selectAllToolStripMenuItem.Text = TALRONORSettingsWindow_culture.selectAllToolStripMenuItem;
			unselectAllToolStripMenuItem.Text = TALRONORSettingsWindow_culture.unselectAllToolStripMenuItem;
			deleteButton.Text = TALRONORSettingsWindow_culture.deleteButton;
			saveOnPCButton.Text = TALRONORSettingsWindow_culture.saveOnPCButton;
			saveOnTALRONORButton.Text = TALRONORSettingsWindow_culture.saveOnTALRONORButton;
			chooseFileButton.Text = TALRONORSettingsWindow_culture.chooseFileButton;
			desiredFWlabel.Text = TALRONORSettingsWindow_culture.desiredFWlabel;
			fwUpdateButton.Text = TALRONORSettingsWindow_culture.fwUpdateButton;
			bootLoaderUpdateButton.Text = TALRONORSettingsWindow_culture.bootLoaderUpdateButton;
			closeLabel.Text = TALRONORSettingsWindow_culture.closeLabel;
			closeButton.Text = TALRONORSettingsWindow_culture.closeButton;
			this.ResumeLayout();
		}

		/// <summary>
		/// The unit's configuration is read when the window opens; its slots follow.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Built from the values passed to the constructor, not read from the unit.
			fwValueLabel.Text = fwVersion + "  (" + InspManagerDLL.ParamsTable.GetModelType((byte)modelType) + ", HW " + hwVersion + ")";
			// Started here, so the window is on screen with its status and progress bar before the
			// worker runs.
			StartJob(Job.ReadConfiguration, null, TALRONORSettingsWindow_culture.settingsLabel_message0);
		}

		#region Jobs
		private void StartJob(Job newJob, object argument, string message)
		{
			// A second request while the worker runs is dropped without a message. Chaining from
			// worker_RunWorkerCompleted still works, since BackgroundWorker reports IsBusy false
			// before raising that event.
			if(worker.IsBusy)
				return;
			job = newJob;
			jobArgument = argument;
			statusLabel.Text = message;
			progressBar1.Value = 0;
			// Locking the tabs and Close button keeps the user from starting another job;
			// OnClosing covers other ways of closing.
			tabControl1.Enabled = closeButton.Enabled = false;
			worker.RunWorkerAsync();
		}

		void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bw = (BackgroundWorker)sender;
			switch(job)
			{
				case Job.ReadConfiguration:
				{
					string name, ip, mask;
					// Non-short-circuit & makes all three reads run even after one fails, so every
					// field gets whatever the unit returned; the MAC address is read regardless of
					// the result.
					bool read = connection.GetTALRONORName(out name) & connection.GetVSMIP(out ip) & connection.GetNETMASK(out mask);
					e.Result = new object[] { read, name, ip, mask, connection.GetMacAddress() };
					break;
				}
				case Job.ApplyNetwork:
				{
					string[] values = (string[])jobArgument;
					// && sends the address only once the name is accepted; a refused name leaves
					// the address untouched.
					e.Result = connection.SetTALRONORName(values[0]) && connection.SetIPAddress(values[1], values[2], bw);
					break;
				}
				case Job.ReadSlots:
				{
					// One status per slot: 0 empty, else in use with a name.
					object[] status = connection.GetInspStatus();
					// A null status leaves the name list empty, and the completion handler reports
					// a memory error. For statuses { 0, 3, 0 } only slot 1's name is asked for;
					// the others get empty names.
					string[] names = new string[status == null ? 0 : status.Length];
					for(int i = 0; i < names.Length; i++)
						names[i] = (Convert.ToInt32(status[i]) != 0) ? connection.GetInspName(i) : "";
					e.Result = new object[] { status, names };
					break;
				}
				case Job.DeleteSlots:
				{
					bool deleted = true;
					foreach(int slot in (int[])jobArgument)
						deleted &= connection.DeleteSlot(0, slot, bw);
					e.Result = deleted;
					break;
				}
				case Job.SaveOnPC:
				{
					object[] argument = (object[])jobArgument;
					string folder = (string)argument[1];
					bool saved = true;
					foreach(int slot in (int[])argument[0])
					{
						byte[] stream;
						if(connection.LoadInspection(out stream, slot, bw))
							File.WriteAllBytes(Path.Combine(folder, "SLOT_" + slot + ".bin"), stream);
						else
							saved = false;
					}
					e.Result = saved;
					break;
				}
				case Job.SaveOnTALRONOR:
				{
					// Each file goes back to the slot its name holds (SLOT_<n>.bin); the bytes after
					// the program's declared size are its reference image.
					bool saved = true;
					foreach(string file in (string[])jobArgument)
					{
						byte[] stream = File.ReadAllBytes(file);
						// SLOT_12.bin gives SLOT_12, then 12; a name whose tail is not a number
						// throws and ends the job through e.Error, skipping the remaining files.
						int slot = Convert.ToInt32(Path.GetFileNameWithoutExtension(file).Substring("SLOT_".Length));
						int size = connection.ReadInspSizeAsInt(stream);
						// With a 1000-byte file and a declared size of 600, bytes 0 to 599 go as
						// the program and bytes 600 to 999 as the 400-byte image.
						byte[] image = new byte[stream.Length - size];
						Array.Copy(stream, size, image, 0, image.Length);
						byte[] program = new byte[size];
						Array.Copy(stream, program, size);
						saved &= connection.SaveInspection(slot, program, bw, image);
					}
					e.Result = saved;
					break;
				}
				case Job.UpdateFirmware:
				{
					// The whole file is read into memory and its length passed along; the int
					// result is interpreted in worker_RunWorkerCompleted.
					byte[] firmware = File.ReadAllBytes((string)jobArgument);
					e.Result = connection.UpdateFirmware(firmware.Length, firmware, bw);
					break;
				}
				case Job.UpdateBootLoader:
				{
					byte[] bootLoader = File.ReadAllBytes((string)jobArgument);
					e.Result = connection.UpdateBootFirmware(bootLoader.Length, bootLoader, bw);
					break;
				}
			}
		}

		void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Clamped because ProgressBar.Value throws outside 0 to 100: a report of 130 shows
			// 100, one of -5 shows 0.
			progressBar1.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
		}

		void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Job done = job;
			// Reset before the switch, since a chained StartJob below sets it again.
			job = Job.None;
			tabControl1.Enabled = closeButton.Enabled = true;
			progressBar1.Value = 100;
			// Any exception from worker_DoWork lands here, and e.Result would throw if read, so
			// the handler logs and returns without chaining another job; update_error_msg is shown
			// whatever the job was.
			if(e.Error != null)
			{
				LogUtilities.PrintLogMessage(e.Error);
				statusLabel.Text = TALRONORSettingsWindow_culture.update_error_msg;
				return;
			}
			switch(done)
			{
				case Job.ReadConfiguration:
				{
					object[] result = (object[])e.Result;
					// The read values fill both the current labels and the new-configuration
					// boxes, so Apply resends them unchanged unless edited.
					nameValueLabel.Text = nameTextBox.Text = (string)result[1];
					ipValueLabel.Text = ipTextBox.Text = (string)result[2];
					maskValueLabel.Text = maskTextBox.Text = (string)result[3];
					macValueLabel.Text = (string)result[4];
					statusLabel.Text = (bool)result[0] ? TALRONORSettingsWindow_culture.settingsLabel_message1 : TALRONORSettingsWindow_culture.settingsLabel_message2;
					// The slot read follows even when the configuration read failed.
					StartJob(Job.ReadSlots, null, TALRONORSettingsWindow_culture.settingsLabel_message3);
					break;
				}
				case Job.ApplyNetwork:
					statusLabel.Text = (bool)e.Result ? TALRONORSettingsWindow_culture.done_msg : TALRONORSettingsWindow_culture.settingsLabel_message6;
					break;
				case Job.ReadSlots:
				{
					object[] result = (object[])e.Result;
					object[] status = (object[])result[0];
					string[] names = (string[])result[1];
					// Cleared first, so a failed read leaves an empty list rather than stale rows,
					// and every reload brings back all slots unchecked.
					slotListView.Items.Clear();
					if(status == null)
					{
						statusLabel.Text = TALRONORSettingsWindow_culture.memory_req_error_msg;
						break;
					}
					for(int i = 0; i < status.Length; i++)
					{
						bool used = Convert.ToInt32(status[i]) != 0;
						// The first column stays empty because the row's checkbox is drawn there.
						ListViewItem item = new ListViewItem(new string[] { "", i.ToString(), names[i],
							used ? TALRONORSettingsWindow_culture.settingsLabel_message5a : TALRONORSettingsWindow_culture.settingsLabel_message5b });
						// The slot index is kept in Tag, which SelectedSlots reads back.
						item.Tag = i;
						slotListView.Items.Add(item);
					}
					statusLabel.Text = TALRONORSettingsWindow_culture.done_msg;
					break;
				}
				case Job.DeleteSlots:
					statusLabel.Text = (bool)e.Result ? TALRONORSettingsWindow_culture.delete_success_msg : TALRONORSettingsWindow_culture.delete_fail_msg;
					StartJob(Job.ReadSlots, null, TALRONORSettingsWindow_culture.settingsLabel_message3);
					break;
				case Job.SaveOnPC:
					statusLabel.Text = (bool)e.Result ? TALRONORSettingsWindow_culture.saveOnPC_success_msg : TALRONORSettingsWindow_culture.saveOnPC_fail_msg;
					break;
				case Job.SaveOnTALRONOR:
					statusLabel.Text = (bool)e.Result ? TALRONORSettingsWindow_culture.saveOnTALRONOR_success_msg : TALRONORSettingsWindow_culture.saveOnTALRONOR_fail_msg;
					StartJob(Job.ReadSlots, null, TALRONORSettingsWindow_culture.settingsLabel_message3);
					break;
				case Job.UpdateFirmware:
				case Job.UpdateBootLoader:
					// 0 loaded; 1 refused once sent; 2 and 3 refused before.
					switch((int)e.Result)
					{
						case 0: statusLabel.Text = TALRONORSettingsWindow_culture.update_success_msg; break;
						case 1: statusLabel.Text = TALRONORSettingsWindow_culture.update_error_msg; break;
						case 2: statusLabel.Text = TALRONORSettingsWindow_culture.update_bad_response_msg; break;
						// Covers 3 and any value other than 0 to 2.
						default: statusLabel.Text = TALRONORSettingsWindow_culture.update_size_file_msg; break;
					}
					break;
			}
		}
		#endregion

		#region Controls
		private int[] SelectedSlots
		{
			get
			{
				// Builds a new array on every read, in the list's order of checked items; empty
				// when nothing is checked.
				int[] slots = new int[slotListView.CheckedItems.Count];
				for(int i = 0; i < slots.Length; i++)
					slots[i] = (int)slotListView.CheckedItems[i].Tag;
				return slots;
			}
		}

		void suggIPButton_Click(object sender, EventArgs e)
		{
			// Fields 1 and 2 of the local address string are this PC's address and mask.
			string[] pc = LogUtilities.GetMyAddresses().Split('&');
			// The suggestion only fills the boxes; nothing reaches the unit until Apply.
			ipTextBox.Text = LogUtilities.CalculateSuggestedIP(pc[1]);
			maskTextBox.Text = pc[2];
		}

		void applyButton_Click(object sender, EventArgs e)
		{
			// Values are only trimmed, not checked, before they go to the unit.
			StartJob(Job.ApplyNetwork, new string[] { nameTextBox.Text.Trim(), ipTextBox.Text.Trim(), maskTextBox.Text.Trim() },
			         TALRONORSettingsWindow_culture.settingsLabel_message7);
		}

		void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach(ListViewItem item in slotListView.Items)
				item.Checked = true;
		}

		void unselectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach(ListViewItem item in slotListView.Items)
				item.Checked = false;
		}

		void deleteButton_Click(object sender, EventArgs e)
		{
			// With no slot checked nothing starts and no message is shown.
			if(SelectedSlots.Length > 0)
				StartJob(Job.DeleteSlots, SelectedSlots, TALRONORSettingsWindow_culture.deleting_msg);
		}

		void saveOnPCButton_Click(object sender, EventArgs e)
		{
			if(SelectedSlots.Length == 0)
				return;
			using(FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = initialDir;
				// The slots are taken when the folder is confirmed; a cancelled dialog starts
				// nothing.
				if(dialog.ShowDialog(this) == DialogResult.OK)
					StartJob(Job.SaveOnPC, new object[] { SelectedSlots, dialog.SelectedPath }, TALRONORSettingsWindow_culture.savingOnPC_msg);
			}
		}

		void saveOnTALRONORButton_Click(object sender, EventArgs e)
		{
			using(OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.InitialDirectory = initialDir;
				dialog.Filter = "Slot (SLOT_*.bin)|SLOT_*.bin";
				dialog.Multiselect = true;
				// Target slots come from the file names, not from the checked rows, so nothing
				// needs to be checked in the list.
				if(dialog.ShowDialog(this) == DialogResult.OK)
					StartJob(Job.SaveOnTALRONOR, dialog.FileNames, TALRONORSettingsWindow_culture.savingOnTALRONOR_msg);
			}
		}

		void chooseFileButton_Click(object sender, EventArgs e)
		{
			using(OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.InitialDirectory = initialDir;
				// Only fills the box; the path may also be typed, and both update buttons read the
				// box when clicked.
				if(dialog.ShowDialog(this) == DialogResult.OK)
					fwFileTextBox.Text = dialog.FileName;
			}
		}

		void fwUpdateButton_Click(object sender, EventArgs e)
		{
			// File.Exists is false for an empty or missing path, which then shows the file message
			// without starting a job.
			if(File.Exists(fwFileTextBox.Text))
				StartJob(Job.UpdateFirmware, fwFileTextBox.Text, TALRONORSettingsWindow_culture.updating_wait_msg);
			else
				statusLabel.Text = TALRONORSettingsWindow_culture.update_file_corrupt_msg;
		}

		void bootLoaderUpdateButton_Click(object sender, EventArgs e)
		{
			if(File.Exists(fwFileTextBox.Text))
				StartJob(Job.UpdateBootLoader, fwFileTextBox.Text, TALRONORSettingsWindow_culture.updating_wait_msg);
			else
				statusLabel.Text = TALRONORSettingsWindow_culture.update_file_corrupt_msg;
		}

		void closeButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The window stays open while the unit is at work.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Set before the base call so Closing handlers see the cancel while a job runs; once
			// the job completes the window can close.
			e.Cancel = worker.IsBusy;
			base.OnClosing(e);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer
		private static Label NewLabel(string text, int x, int y, int width)
		{
			Label label = new Label();
			label.ForeColor = Color.DarkBlue;
			label.Location = new Point(x, y);
			label.Size = new Size(width, 18);
			label.Text = text;
			return label;
		}

		private static SkinButton NewButton(string name, string text, int x, int y, EventHandler click)
		{
			SkinButton button = new SkinButton();
			button.ForeColor = Color.DarkBlue;
			button.Location = new Point(x, y);
			button.Name = name;
			button.Size = new Size(130, 23);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			// Each button made here gets its click handler at once, so the designer method wires
			// none of them separately.
			button.Click += click;
			return button;
		}

		private static TextBox NewTextBox(int x, int y)
		{
			TextBox box = new TextBox();
			box.Location = new Point(x, y);
			box.Size = new Size(160, 20);
			return box;
		}

		/// <summary>
		/// slotMenu is created with components, so Dispose frees it; WorkerReportsProgress must be
		/// on for any ReportProgress call on the worker, which otherwise throws
		/// InvalidOperationException.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.tabControl1 = new TabControl();
			this.tabPage1 = new TabPage("Network");
			this.tabPage2 = new TabPage("Memory");
			this.tabPage3 = new TabPage("Firmware");

			// Network
			this.curConfigGroupBox = new GroupBox();
			this.nameLabel = NewLabel("Name", 12, 24, 100);
			this.IPLabel = NewLabel("IP address", 12, 48, 100);
			this.maskLabel = NewLabel("Subnet mask", 12, 72, 100);
			this.MACLabel = NewLabel("MAC address", 12, 96, 100);
			this.currentFWlabel = NewLabel("Firmware", 12, 120, 100);
			this.nameValueLabel = NewLabel("", 118, 24, 300);
			this.ipValueLabel = NewLabel("", 118, 48, 300);
			this.maskValueLabel = NewLabel("", 118, 72, 300);
			this.macValueLabel = NewLabel("", 118, 96, 300);
			this.fwValueLabel = NewLabel("", 118, 120, 300);
			this.curConfigGroupBox.Controls.AddRange(new Control[] {
				this.nameLabel, this.IPLabel, this.maskLabel, this.MACLabel, this.currentFWlabel,
				this.nameValueLabel, this.ipValueLabel, this.maskValueLabel, this.macValueLabel, this.fwValueLabel });
			this.curConfigGroupBox.ForeColor = Color.DarkBlue;
			this.curConfigGroupBox.Location = new Point(8, 8);
			this.curConfigGroupBox.Size = new Size(440, 148);
			this.curConfigGroupBox.Text = "Current configuration";

			this.desiredConfigGroupBox = new GroupBox();
			this.nameLabel3 = NewLabel("Name", 12, 24, 100);
			this.label1 = NewLabel("IP address", 12, 50, 100);
			this.label2 = NewLabel("Subnet mask", 12, 76, 100);
			this.label3 = NewLabel("The unit takes the new address when it restarts.", 12, 104, 420);
			this.nameTextBox = NewTextBox(118, 21);
			this.ipTextBox = NewTextBox(118, 47);
			this.maskTextBox = NewTextBox(118, 73);
			this.suggIPButton = NewButton("suggIPButton", "Suggested IP", 296, 46, new EventHandler(this.suggIPButton_Click));
			this.applyButton = NewButton("applyButton", "Apply", 296, 126, new EventHandler(this.applyButton_Click));
			this.desiredConfigGroupBox.Controls.AddRange(new Control[] {
				this.nameLabel3, this.label1, this.label2, this.label3, this.nameTextBox, this.ipTextBox,
				this.maskTextBox, this.suggIPButton, this.applyButton });
			this.desiredConfigGroupBox.ForeColor = Color.DarkBlue;
			this.desiredConfigGroupBox.Location = new Point(8, 162);
			this.desiredConfigGroupBox.Size = new Size(440, 160);
			this.desiredConfigGroupBox.Text = "New configuration";
			this.tabPage1.Controls.AddRange(new Control[] { this.curConfigGroupBox, this.desiredConfigGroupBox });

			// Memory
			this.groupBox1 = new GroupBox();
			this.slotListView = new ListView();
			this.selectedColumn = new ColumnHeader();
			this.slotColumn = new ColumnHeader();
			this.nameColumn = new ColumnHeader();
			this.statusColumn = new ColumnHeader();
			this.slotMenu = new ContextMenuStrip(this.components);
			this.selectAllToolStripMenuItem = new ToolStripMenuItem("Select all", null, new EventHandler(this.selectAllToolStripMenuItem_Click));
			this.unselectAllToolStripMenuItem = new ToolStripMenuItem("Unselect all", null, new EventHandler(this.unselectAllToolStripMenuItem_Click));
			this.slotMenu.Items.AddRange(new ToolStripItem[] { this.selectAllToolStripMenuItem, this.unselectAllToolStripMenuItem });
			this.selectedColumn.Text = "Selected";
			this.selectedColumn.Width = 70;
			this.slotColumn.Text = "Slot";
			this.slotColumn.Width = 50;
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 200;
			this.statusColumn.Text = "Status";
			this.statusColumn.Width = 90;
			this.slotListView.CheckBoxes = true;
			this.slotListView.Columns.AddRange(new ColumnHeader[] { this.selectedColumn, this.slotColumn, this.nameColumn, this.statusColumn });
			this.slotListView.ContextMenuStrip = this.slotMenu;
			this.slotListView.FullRowSelect = true;
			this.slotListView.Location = new Point(12, 20);
			this.slotListView.Size = new Size(416, 220);
			this.slotListView.View = View.Details;
			this.deleteButton = NewButton("deleteButton", "Delete", 12, 250, new EventHandler(this.deleteButton_Click));
			this.saveOnPCButton = NewButton("saveOnPCButton", "Save on PC", 155, 250, new EventHandler(this.saveOnPCButton_Click));
			this.saveOnTALRONORButton = NewButton("saveOnTALRONORButton", "Save on TALRONOR", 298, 250, new EventHandler(this.saveOnTALRONORButton_Click));
			this.groupBox1.Controls.AddRange(new Control[] { this.slotListView, this.deleteButton, this.saveOnPCButton, this.saveOnTALRONORButton });
			this.groupBox1.ForeColor = Color.DarkBlue;
			this.groupBox1.Location = new Point(8, 8);
			this.groupBox1.Size = new Size(440, 284);
			this.groupBox1.Text = "Inspections";
			this.tabPage2.Controls.Add(this.groupBox1);

			// Firmware
			this.desiredFWlabel = NewLabel("Firmware file", 12, 20, 300);
			this.fwFileTextBox = new TextBox();
			this.fwFileTextBox.Location = new Point(12, 42);
			this.fwFileTextBox.Size = new Size(290, 20);
			this.chooseFileButton = NewButton("chooseFileButton", "Choose file", 310, 40, new EventHandler(this.chooseFileButton_Click));
			this.fwUpdateButton = NewButton("fwUpdateButton", "Update firmware", 12, 76, new EventHandler(this.fwUpdateButton_Click));
			this.bootLoaderUpdateButton = NewButton("bootLoaderUpdateButton", "Update boot loader", 155, 76, new EventHandler(this.bootLoaderUpdateButton_Click));
			this.tabPage3.Controls.AddRange(new Control[] { this.desiredFWlabel, this.fwFileTextBox, this.chooseFileButton, this.fwUpdateButton, this.bootLoaderUpdateButton });

			this.tabControl1.Controls.AddRange(new Control[] { this.tabPage1, this.tabPage2, this.tabPage3 });
			this.tabControl1.Location = new Point(8, 8);
			this.tabControl1.Size = new Size(464, 356);

			this.progressBar1 = new ProgressBar();
			this.progressBar1.Location = new Point(8, 372);
			this.progressBar1.Size = new Size(464, 14);
			this.statusLabel = NewLabel("", 8, 392, 464);
			this.closeLabel = NewLabel("Closing this window disconnects the unit.", 8, 420, 320);
			this.closeButton = NewButton("closeButton", "Close", 342, 416, new EventHandler(this.closeButton_Click));

			this.worker = new BackgroundWorker();
			this.worker.WorkerReportsProgress = true;
			this.worker.DoWork += new DoWorkEventHandler(this.worker_DoWork);
			this.worker.ProgressChanged += new ProgressChangedEventHandler(this.worker_ProgressChanged);
			this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(480, 450);
			this.Controls.AddRange(new Control[] { this.tabControl1, this.progressBar1, this.statusLabel, this.closeLabel, this.closeButton });
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TALRONORSettingsWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "TALRONOR settings";
		}
		#endregion
	}
}
