/*
 * Base WinForms panel for a tool's parameter view; subclasses override the empty Update* hooks to
 * show the model's state. The model side calls UpdateValue with an UpdateType code, as Ocv's
 * setters do with UPDATE_PARAMS, and UpdateValue runs the matching hook on the control's UI
 * thread. Edits go the other way through ActivateParamEvent, which raises ParamEvent for a handler
 * shaped like Ocv.ParamChanged. Until the window handle exists, updates are dropped;
 * OnHandleCreated then runs most hooks once to catch up.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace VisionToolLibrary5
{
    public class ParamView : ControlPanel, IToolObserver
    {
        /// <summary>
        /// Each hook has its own delegate to wrap it for Control.Invoke; the layout case uses
        /// MethodInvoker instead.
        /// </summary>
        public delegate void ParamEventHandler(object sender, ParamEventArgs re);
        public delegate void UpdateCultureCallback();
        public delegate void UpdateInputsViewCallBack();
        public delegate void UpdateNameCallBack();
        public delegate void UpdateParamsCallBack();
        public delegate void UpdatePreRunModeFlagCallBack();
        public delegate void UpdateResultCallBack();
        public delegate void UpdateRoiCallBack();

        protected int _layoutVersion;
        protected LogicalTool _model;

        private System.ComponentModel.IContainer components;

        public ParamView()
        {
            this.InitializeComponent();

            // Double buffering with all painting done in WM_PAINT reduces flicker when the panel
            // redraws.
            this.SetStyle(ControlStyles.UserPaint |
                         ControlStyles.AllPaintingInWmPaint |
                         ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
        }

        public LogicalTool Model
        {
            get { return this._model; }

            // A non-null model refreshes parameters and ROI at once, on the calling thread and
            // even before the handle exists. Setting null only clears the reference.
            set
            {
                _model = value;

                if (_model != null)
                {
                    UpdateParams();
                    UpdateRoi();
                }
            }
        }

        public int Layout
        {
            get { return this._layoutVersion; }

            // Calls UpdateLayout directly, without the thread marshalling that UpdateValue
            // applies.
            set
            {
                _layoutVersion = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Catches up on updates that UpdateValue dropped before the handle existed; UpdateRoi and
        /// UpdateLayout are not run here.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateCulture();
            UpdateResult();
            UpdateParams();
            UpdateName();
            UpdatePreRunModeFlag();
            UpdateInputsView();
        }

        public void UpdateValue(int valueType)
        {
            // Invoke needs a window handle, so without one the update is dropped, not queued.
            if (!IsHandleCreated)
                return;

            switch (valueType)
            {
                // The layout update is marshalled to the UI thread like the others.
                case (int)UpdateType.UPDATE_LAYOUT:
                    // Invoke blocks the calling thread until the hook has run on the UI thread.
                    // Codes with no case match nothing in the switch and do nothing.
                    if (InvokeRequired)
                        Invoke(new MethodInvoker(UpdateLayout));
                    else
                        UpdateLayout();
                    break;
                case (int)UpdateType.UPDATE_ROI:
                    if (InvokeRequired)
                    {
                        UpdateRoiCallBack d = new UpdateRoiCallBack(UpdateRoi);
                        Invoke(d);
                    }
                    else
                        UpdateRoi();
                    break;
                case (int)UpdateType.UPDATE_RESULT:
                    if (InvokeRequired)
                    {
                        UpdateResultCallBack d = new UpdateResultCallBack(UpdateResult);
                        Invoke(d);
                    }
                    else
                        UpdateResult();
                    break;
                case (int)UpdateType.UPDATE_PARAMS:
                    if (InvokeRequired)
                    {
                        UpdateParamsCallBack d = new UpdateParamsCallBack(UpdateParams);
                        Invoke(d);
                    }
                    else
                        UpdateParams();
                    break;
                case (int)UpdateType.UPDATE_TOOL_NAME:
                    if (InvokeRequired)
                    {
                        UpdateNameCallBack d = new UpdateNameCallBack(UpdateName);
                        Invoke(d);
                    }
                    else
                        UpdateName();
                    break;
                case (int)UpdateType.UPDATE_CULTURE:
                    if (InvokeRequired)
                    {
                        UpdateCultureCallback d = new UpdateCultureCallback(UpdateCulture);
                        Invoke(d);
                    }
                    else
                        UpdateCulture();
                    break;
                case (int) UpdateType.UPDATE_PRE_RUN_MODE_FLAG:
                    if (InvokeRequired)
                    {
                        UpdatePreRunModeFlagCallBack d = new UpdatePreRunModeFlagCallBack(UpdatePreRunModeFlag);
                        Invoke(d);
                    }
                    else
                        UpdatePreRunModeFlag();
                    break;
                case ((int) UpdateType.UPDATE_INPUT_VIEW):
                    if (InvokeRequired)
                    {
                        UpdateInputsViewCallBack d = new UpdateInputsViewCallBack(UpdateInputsView);
                        Invoke(d);
                    }
                    else
                        UpdateInputsView();
                    break;
            }
        }

        public override string GetHelpFile(){

            // Requires Model to be set, since it reads Model.ToolType.
            return ToolHelpFiles.GetToolHelpFile(Model.ToolType, _viewType);
        }

        /// <summary>
        /// Empty hooks for subclasses; each runs on the UI thread when reached through UpdateValue.
        /// </summary>
        public virtual void UpdateLayout()
        {
        }

        public virtual void UpdateRoi()
        {
        }

        public virtual void UpdateResult()
        {
        }

        public virtual void UpdateParams()
        {
        }

        public virtual void UpdateName()
        {
        }

        public virtual void UpdateCulture()
        {
        }

        public virtual void UpdatePreRunModeFlag()
        {
        }

        protected virtual void UpdateInputsView()
        {
        }

        #region IToolObserver Members
        public event ParamEventHandler ParamEvent;

        /// <summary>
        /// Handlers receive this view as sender; with no subscribers the event is not raised.
        /// </summary>
        public virtual void ActivateParamEvent(ParamEventArgs paramArgs)
        {
            if (ParamEvent != null)
            {
                ParamEvent(this, paramArgs);
            }
        }
        #endregion

        /// <summary>
        /// Releases the designer components before the base control disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ParamView";
            this.ResumeLayout(false);
        }
    }
}
