/*
 * A base panel that can be linked to a standard and an expert variant of itself. _viewType tells
 * which variant this instance is: with 0, GetStandardView returns this panel, and with 1,
 * GetExpertView does. Otherwise each getter returns the linked panel. Subclasses can override the
 * help-file and resize hooks, and can forward user actions through UserEvent.
 */
using System;
using System.Windows.Forms;

namespace VisionToolLibrary5
{
    public partial class ControlPanel : UserControl
    {
        #region Local fields

        /// <summary>
        /// Holds the C# default of 0 until assigned, so a panel that never sets it counts as its
        /// own standard view.
        /// </summary>
        protected int _viewType;

        protected ControlPanel standardView;
        protected ControlPanel expertView;
        #endregion
        
        public ControlPanel()
        {
            InitializeComponent();
        }
        #region Public property

        /// <summary>
        ///  Returns the view type of the current control panel (the kinds are in ViewType).
        /// </summary>
        public int CurrentViewType
        {
            get { return _viewType; }
        }

        public ControlPanel StandardView
        {
            get { return standardView; }
            set
            {
                standardView = value;
            }
        }

        public ControlPanel ExpertView
        {
            get { return expertView; }
            set
            {
                expertView = value;
            }
        }
        #endregion


        public ControlPanel GetStandardView()
        {
            if (_viewType == 0)
                return this;
            return StandardView;
        }

        public ControlPanel GetExpertView()
        {
            if (_viewType == 1)
                return this;
            return ExpertView;
        }

        public virtual bool HasMultipleView()
        {
            // True as soon as either link is set, even if the other link is still null.
            return StandardView != null || ExpertView != null;
        }

        /// <summary>
        /// Returns the html file with the tool documentation
        /// </summary>
        public virtual string GetHelpFile()
        {
            return "";
        }

        public delegate void UserEventHandler(Object sender, UserEventArgs se);

        public event UserEventHandler UserEvent = null;

        public virtual void ActivateUserEvent(UserEventArgs eventArgs)
        {
            if (UserEvent != null)
                UserEvent(this, eventArgs);
        }

        public virtual void Adjust4ResizeWhenCompleted()
        {
        }
    }
}
