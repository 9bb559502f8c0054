namespace PelraLor
{
	using System;
	using System.Windows.Forms;
	using InspManagerDLL;

	/// <summary>
	/// Part counters of an inspection (parts, passed, failed), refreshed when results arrive; shown
	/// by the run and diagnostic panels.
	/// </summary>
	internal class CountersBox : System.Windows.Forms.GroupBox
	{
		private SVSInspection model;
		private System.Windows.Forms.Label[] names = new System.Windows.Forms.Label[3];
		private System.Windows.Forms.Label[] values = new System.Windows.Forms.Label[3];
		private delegate void UpdateCountersCallBack();

		public CountersBox()
		{
			for (int i = 0; i < 3; i++)
			{
				names[i] = new System.Windows.Forms.Label();
				names[i].Location = new System.Drawing.Point(8, 18 + i * 20);
				names[i].Size = new System.Drawing.Size(90, 18);
				values[i] = new System.Windows.Forms.Label();
				values[i].Location = new System.Drawing.Point(100, 18 + i * 20);
				values[i].Size = new System.Drawing.Size(80, 18);
				values[i].Text = "0";
				this.Controls.Add(names[i]);
				this.Controls.Add(values[i]);
			}
		}

		/// <summary>
		/// Follows the results of this inspection; null shows zeros.
		/// </summary>
		public SVSInspection Model
		{
			get { return model; }
			set
			{
				if (model != null)
					model.InspectionEvent -= new SVSInspection.InspectionEventHandler(model_InspectionEvent);
				model = value;
				if (model != null)
					model.InspectionEvent += new SVSInspection.InspectionEventHandler(model_InspectionEvent);
				UpdateCounters();
			}
		}

		/// <summary>
		/// Sets the title and the names of the three counters.
		/// </summary>
		public void SetTexts(string title, string parts, string passed, string failed)
		{
			this.Text = title;
			names[0].Text = parts;
			names[1].Text = passed;
			names[2].Text = failed;
		}

		/// <summary>
		/// Zeroes the inspection's counters.
		/// </summary>
		public void Clear()
		{
			if (model != null)
			{
				model.CurPartCounter = 0;
				model.CurPartPassCounter = 0;
				model.CurPartFailCounter = 0;
			}
			UpdateCounters();
		}

		private void model_InspectionEvent(object sender, InspectionEventArgs se)
		{
			if (se._eventType == InspectionChanged.ResultsMsg || se._eventType == InspectionChanged.ProdMsg)
				UpdateCounters();
		}

		private void UpdateCounters()
		{
			// Results come from the workers; before the handle exists the values are set directly.
			if (this.InvokeRequired && this.IsHandleCreated)
			{
				this.Invoke(new UpdateCountersCallBack(UpdateCounters));
				return;
			}
			values[0].Text = model == null ? "0" : model.CurPartCounter.ToString();
			values[1].Text = model == null ? "0" : model.CurPartPassCounter.ToString();
			values[2].Text = model == null ? "0" : model.CurPartFailCounter.ToString();
		}
	}
}
