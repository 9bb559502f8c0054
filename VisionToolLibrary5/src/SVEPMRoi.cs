/*
 * Draws pattern-match results onto the canvas inside this ROI's result template. Each time the
 * tool's results are refreshed, UpdateToolResults clears the canvas and reads the SVEPatternMatch
 * model's Results. For every match it adds a rectangle the size of the internal ROI at the match
 * point, turned by the match angle. It also adds a score label laid over that rectangle. The
 * internal ROI outline is shown only in pre-run mode 1.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;


namespace VisionToolLibrary5
{
    public class SVEPMRoi : ROI
    {
        /// <summary>
        /// matchResults is reloaded from the model on each UpdateToolResults call, so it always
        /// mirrors the model's latest Results array.
        /// </summary>
        SVEPatternMatch.MatchResult[] matchResults, badResults;

        public SVEPMRoi()
        {
            // The result layer is sized to the full tool canvas, so match coordinates can be used
            // directly as canvas positions.
            result.Height = ToolContainer.CANVAS_HEIGHT;
            result.Width = ToolContainer.CANVAS_WIDTH;
        }

        public SVEPMRoi(bool allowRotation)
            : this()
        {
            result.Height = ToolContainer.CANVAS_HEIGHT;
            result.Width = ToolContainer.CANVAS_WIDTH;
            // The chained constructor has already sized the result layer. This overload only adds
            // the rotation setting.
            this._allowRotation = allowRotation;
        }

        #region OVERRIDE METHODS
        protected override string GetResultTemplateName()
        {
            return "PatternMatchResultTemplate";
        }

        protected override void UpdateToolResults()
        {
            // The internal ROI outline is shown only while this ROI is visible and the model is in
            // pre-run mode 1. In any other mode only the match boxes drawn below appear.
            InternalROI.Visible = (this.Visible && model.PreRunMode == 1);
            // The canvas is looked up by name inside the applied result template, so the template
            // named by GetResultTemplateName must contain an element called "canvas".
            Canvas canvas = result.Template.FindName("canvas", result) as Canvas;
            // Earlier boxes and labels are removed, so each update redraws every match from
            // scratch instead of stacking on old drawings.
            canvas.Children.Clear();
            result.Visibility = (this.Visible) ? Visibility.Visible : Visibility.Hidden;
            // The cast requires the model to be an SVEPatternMatch. Any other model type makes the
            // cast throw.
            matchResults = ((SVEPatternMatch)model).Results;
            if (((SVEPatternMatch)model).TEMPLATE_QUALITY == 1)
            {
                // Nothing is drawn when the tool failed or no results were pushed, even if old
                // results exist.
                if (((SVEPatternMatch)model).Result && matchResults != null)
                {
                    foreach (SVEPatternMatch.MatchResult res in matchResults)
                    {
                        Rectangle rect = new Rectangle();
                        // Every box takes the internal ROI's current size, because a match is
                        // assumed to have the template's footprint.
                        rect.Width = InternalROI.CurrentSize.Width;
                        rect.Height = InternalROI.CurrentSize.Height;
                        Canvas.SetLeft(rect, res.x);
                        Canvas.SetTop(rect, res.y);
                        // A WPF RotateTransform with no centre turns the element about its own
                        // top-left corner, which is the match point (x, y). The box therefore
                        // pivots on the found location by alpha degrees.
                        if (res.alpha != 0)
                        {
                            RotateTransform rt = new RotateTransform(res.alpha);
                            rect.RenderTransform = rt;
                        }
                        rect.Style = Application.Current.Resources["SVEPatternMatchResultStyle"] as Style;
                        canvas.Children.Add(rect);
                        TextBlock scoreBlock = new TextBlock();
                        // Convert.ToInt32 rounds half to even, so a score of 86.5 shows "86%" and
                        // 87.5 shows "88%".
                        scoreBlock.Text = Convert.ToInt32(res.score).ToString() + "%"; ;
                        scoreBlock.Height = rect.Height;
                        scoreBlock.Width = rect.Width;
                        // The top padding pushes the text to about the middle of the box. For a
                        // box 100 high, the padding is 100 / 2 - 5 = 45.
                        scoreBlock.Padding = new Thickness(0, rect.Height / 2 - 5, 0, 0);
                        Canvas.SetLeft(scoreBlock, res.x);
                        Canvas.SetTop(scoreBlock, res.y);
                        // The label gets the same rotation about the same point, so it stays
                        // aligned with its box.
                        if (res.alpha != 0)
                        {
                            RotateTransform rt = new RotateTransform(res.alpha);
                            scoreBlock.RenderTransform = rt;
                        }
                        scoreBlock.Style = Application.Current.Resources["SVEPatternMatchResultValueStyle"] as Style;
                        canvas.Children.Add(scoreBlock);

                    }
                }
            }
            else
            {
                if (((SVEPatternMatch)model).Result && matchResults != null)
                {
                    foreach (SVEPatternMatch.MatchResult res in matchResults)
                    {
                        Rectangle rect = new Rectangle();
                        rect.Width = InternalROI.CurrentSize.Width;
                        rect.Height = InternalROI.CurrentSize.Height;
                        Canvas.SetLeft(rect, res.x);
                        Canvas.SetTop(rect, res.y);
                        if (res.alpha != 0)
                        {
                            RotateTransform rt = new RotateTransform(res.alpha);
                            rect.RenderTransform = rt;
                        }
                        rect.Style = Application.Current.Resources["SVEPatternMatchResultStyle"] as Style;
                        canvas.Children.Add(rect);
                        TextBlock scoreBlock = new TextBlock();
                        scoreBlock.Text = Convert.ToInt32(res.score).ToString() + "%"; ;
                        scoreBlock.Height = rect.Height;
                        scoreBlock.Width = rect.Width;
                        scoreBlock.Padding = new Thickness(0, rect.Height / 2 - 5, 0, 0);
                        Canvas.SetLeft(scoreBlock, res.x);
                        Canvas.SetTop(scoreBlock, res.y);
                        if (res.alpha != 0)
                        {
                            RotateTransform rt = new RotateTransform(res.alpha);
                            scoreBlock.RenderTransform = rt;
                        }
                        scoreBlock.Style = Application.Current.Resources["SVEPatternMatchResultValueStyle"] as Style;
                        canvas.Children.Add(scoreBlock);

                    }
                }      
            
            }
        }
        #endregion OVERRIDE METHODS
    }
}
