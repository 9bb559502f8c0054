using System.Windows.Forms;
using VisionToolLibrary5;

namespace CustomSteps
{
    /// <summary>
    /// Base of the job explorer: the inspection tree (treeView1) with its icons (imageList1). A
    /// subclass fills both and reports the clicked node through the ControlPanel's UserEvent.
    /// </summary>
    public class JobExplorer : ControlPanel
    {
        protected JobTreeView treeView1;
        protected ImageList imageList1;

        public JobExplorer()
        {
            this.imageList1 = new ImageList();
            this.treeView1 = new JobTreeView();
            this.SuspendLayout();
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Name = "treeView1";
            this.Controls.Add(this.treeView1);
            this.Name = "JobExplorer";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The explorer's tree: SetExStyles turns on double buffering, so a rebuilt tree does not
    /// flicker.
    /// </summary>
    public class JobTreeView : TreeView
    {
        public void SetExStyles()
        {
            this.DoubleBuffered = true;
        }
    }

    /// <summary>
    /// Codes of the job explorer's user events (type, action): a tool, logical tool or output node
    /// chosen is (UI_Selection, UITool_Selection) with its name; the tree losing focus is
    /// (UI_Loaded, UIJobExplorer_Loaded).
    /// </summary>
    public enum StepEvents
    {
        UI_Selection = 0,
        UITool_Selection = 0,
        UI_Loaded = 1,
        UIJobExplorer_Loaded = 2
    }
}
