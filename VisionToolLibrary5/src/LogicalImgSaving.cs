/*
 * A logical tool with at most one input that selects which image-saving mode applies. AddInput
 * first tries the base input list. If that fails and the name is not already an input, it looks
 * the name up among the tools in AllowedModes. A match makes the call succeed and raises
 * ModeChanged with that mode tool. IntResult turns a numeric result into the boolean Result.
 */
using System;
using System.Collections;
using VisionToolLibrary5;
using VisionToolLibrary5.LogicalTools;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class LogicalImgSaving : LogicalTool
    {
        public delegate void ModeChangeHandler(LogicalTool tool, LogicalTool changedInputTool, LogicalToolAction action);
        public event ModeChangeHandler ModeChanged;
        protected IMG_SAVING_MODES ImgSavingMode;
        protected ArrayList allowedModes = new ArrayList();
        protected bool Img_Saving_Adjustable;

        public LogicalImgSaving()
            : base()
        {
            toolType = ToolType.Image_Saving_Tool;
            multipleViewFlag = false;
            _toolName = "IMAGE_SAVING";
            // Only one input is allowed, so the input is the single chosen mode.
            maxNumberOfInputs = 1;
        }

        public override int IntResult
        {
            get { return intResult; }
            set
            {
                intResult = value;
                // Only exactly 1 gives true; 0, 2 or -1 all set Result to false.
                if (intResult == 1)
                {

                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
        }



        /// <summary>
        /// Returns a collection of logical tools which Mode property can assume
        /// </summary>
        public ArrayList AllowedModes
        {
            get { return allowedModes; }
            set { allowedModes = value; }
        }

        public IMG_SAVING_MODES Mode
        {
            get
            {
                return ImgSavingMode;
            }
            set
            {
                ImgSavingMode = value;
            }
        }

        public override string[] AdjustableFlags
        {
            get { return new string[] { "Input_Adjustable", "GetResult_Adjustable", "Name_Adjustable", "IncludedParams_Adjustable", "Img_Saving_Adjustable" }; }
        }

        public override void ParamChanged(Object sender, ParamEventArgs pe)
        {
            switch (pe.type)
            {
                case (int)LogicalParamChange.INPUT_ADDED:
                    String inputName = Convert.ToString(pe.value);
                    AddInput(inputName);
                    
                    // ACTION_INPUT_MODE_PARAM_CHANGED is raised whether or not AddInput succeeded;
                    // a removal, by contrast, raises no tool event.
                    ToolEventArgs modeChangedEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_INPUT_MODE_PARAM_CHANGED, null);
                    ActivateToolEvent(modeChangedEventArgs);
                    break;
                case (int)LogicalParamChange.INPUT_REMOVED:
                    String inputToRemove = Convert.ToString(pe.value);
                    RemoveInput(inputToRemove);
                    break;
                default:
                    break;
            }
        }

        public override bool AddInput(string inputName)
        {
            bool result = base.AddInput(inputName);
            // The fallback search runs only when the base refused the name.
            if (result == false)
            {
                bool frameFound = false;
                // A name already among the inputs returns false and raises no ModeChanged.
                foreach (LogicalTool child in inputs)
                {
                    if (inputName.Equals(child.ToolName))
                    {
                        frameFound = true;
                        break;
                    }
                }
                if (!frameFound)
                {
                    LogicalTool newMode = null;
                    // The foreach casts each entry to LogicalTool, so any other object in
                    // AllowedModes throws InvalidCastException; the first tool whose ToolName
                    // matches wins.
                    foreach (LogicalTool mode in allowedModes)
                    {
                        if (inputName.Equals(mode.ToolName))
                        {
                            newMode = mode;
                            result = true;
                            break;
                        }
                    }
                    // The matched mode is only reported through the event; it is not added to
                    // inputs here.
                    if (result && ModeChanged != null)
                        ModeChanged(this, newMode, LogicalToolAction.InputAdded);
                }
            }

            return result;
        }

        public override bool RemoveInput(string inputName)
        {
            bool result = base.RemoveInput(inputName);
            return result;
        }
    }
}
