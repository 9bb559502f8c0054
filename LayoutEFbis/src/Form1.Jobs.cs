using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using InspManagerDLL;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis
{
    public partial class Form1
    {
        #region Job files on the PC

        /// <summary>
        /// Asks where to save the current inspection and writes it there as a job file. After a
        /// save, a new inspection or an open from the PC that waited for it (_newTaskPending 0 or
        /// 1) is started. Returns false when the user cancels or the file cannot be written.
        /// </summary>
        private bool PreSavingOnPC()
        {
            // Inspections of version 1.2 or older go to the old .svs file type.
            bool oldVersion = InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "1.2") <= 0;
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.InitialDirectory = _projectDir;
            saveDlg.Filter = oldVersion ? "DataVS2GUI Project Files (*.svs)|*.svs" : "DataVS2GUI Project Files (*.svs2)|*.svs2";
            if (toolStripNameTextBox.TextLength == 0)
                toolStripNameTextBox.Text = _defaultInspName;
            _curInspection.InspectionName = toolStripNameTextBox.Text;
            saveDlg.FileName = _curInspection.InspectionName;

            if (saveDlg.ShowDialog() != DialogResult.OK)
                return false;

            try
            {
                SaveJobFile(saveDlg.FileName);
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message50);
                return false;
            }
            _curSVSInspPath = saveDlg.FileName;
            _projectDir = Path.GetDirectoryName(saveDlg.FileName);
            _savedOnPC = true;

            if ((_newTaskPending == 0 || _newTaskPending == 1) && !IsClosing)
                StartNewTask(_newTaskPending);
            return true;
        }

        /// <summary>
        /// A job file is a zip with the reference image as RefImage.bmp and the inspection as
        /// &lt;name&gt;.xml.
        /// </summary>
        private void SaveJobFile(string path)
        {
            XmlDocument xmlToSave = _curInspection.GetSVSInspectionAsXmlDocument();
            byte[] refImage = File.ReadAllBytes(_curRefImageName);
            ZipOutputStream s = new ZipOutputStream(File.Create(path));
            s.PutNextEntry(new ZipEntry("RefImage.bmp"));
            s.Write(refImage, 0, refImage.Length);
            s.PutNextEntry(new ZipEntry(Path.GetFileNameWithoutExtension(path) + ".xml"));
            XmlTextWriter m_XmlWriter = new XmlTextWriter(s, Encoding.UTF8);
            m_XmlWriter.Formatting = Formatting.Indented;
            xmlToSave.WriteContentTo(m_XmlWriter);
            // Closing the writer closes the zip, which writes its directory.
            m_XmlWriter.Close();
        }

        /// <summary>
        /// Reads a job file: the XML entry into doc and the reference image into frame. Returns
        /// false when either is missing.
        /// </summary>
        private bool ReadJobFile(string path, out XmlDocument doc, out BitmapUtilities.SVSFrame frame)
        {
            doc = null;
            frame = new BitmapUtilities.SVSFrame();
            bool imageFound = false;
            using (ZipInputStream m_Zis = new ZipInputStream(File.OpenRead(path)))
            {
                ZipEntry m_ZipEntry;
                while ((m_ZipEntry = m_Zis.GetNextEntry()) != null)
                {
                    string nomeFile = Path.GetFileName(m_ZipEntry.Name);
                    if (nomeFile.EndsWith(".xml"))
                    {
                        doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(m_Zis);
                    }
                    else if (nomeFile.StartsWith("RefImage"))
                    {
                        using (Image img = Image.FromStream(m_Zis))
                        {
                            img.Save(_tempImgPath);
                        }
                        frame = BitmapUtilities.FileBmpToFrame(_tempImgPath);
                        imageFound = true;
                    }
                }
            }
            return doc != null && imageFound;
        }

        private void openFromPCWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            ManageLoadingInspection();
            bw.ReportProgress(10);
            XmlDocument doc;
            BitmapUtilities.SVSFrame frame;
            // A file without inspection or image gives a null result, which the completion handler
            // reports as a failed load.
            if (ReadJobFile((string)e.Argument, out doc, out frame))
                e.Result = new object[] { doc, frame };
            bw.ReportProgress(100);
        }

        private void openFromPCWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            workerWindow.ProgressValue = e.ProgressPercentage;
        }

        /// <summary>
        /// Loads the read job into the current inspection and the form, as OpenBSFromPC does for
        /// an .out file: the reference image becomes the current image too.
        /// </summary>
        private void openFromPCWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            menuStrip1.Enabled = true;
            toolStrip1.Enabled = true;
            stepsPanel1.SetStepEnabled(Steps.Open, true);
            try
            {
                if (e.Error != null)
                    throw e.Error;
                object[] job = (object[])e.Result;
                if (job == null)
                    throw new InvalidDataException("Job file without inspection or reference image");
                _curInspection.LoadSVSInspectionFromXmlDocument((XmlDocument)job[0]);
                BitmapUtilities.SVSFrame frame = (BitmapUtilities.SVSFrame)job[1];

                AdjustResolution(frame.FrameWidth == 320 ? 1 : frame.FrameWidth == 160 ? 2 : 0);
                _imageFrame.FramePixel = frame.FramePixel;
                BitmapUtilities.FrameToBmpFile(_imageFrame, _curImageName);
                Bitmap currentImage = null;
                LoadBitmap(out currentImage, _curImageName);
                _curImage = currentImage;
                filmStripContainer1.FilmStrip.LoadImage(_curImage);

                SetReferenceImageFromCurrent();
                ShowLoadedInspection();
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                ResetState();
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message45);
            }
        }

        #endregion

        #region Inspections on the sensor

        /// <summary>
        /// Loads an inspection byte stream into _tempInspection on the form's thread.
        /// </summary>
        private byte[] LoadSVSInspectionFromStream(ref byte[] inspectionStream)
        {
            if (this.InvokeRequired)
            {
                LoadSVSInspectionFromStreamCallBack c1 = new LoadSVSInspectionFromStreamCallBack(LoadSVSInspectionFromStream);
                return (byte[])this.Invoke(c1, new object[] { inspectionStream });
            }
            _tempInspection.LoadSVSInspectionFromStream(inspectionStream);
            return inspectionStream;
        }

        /// <summary>
        /// Loads the job file at inspectionPath into inspection, converts it to bytestreamVersion
        /// and saves it in slot 0 of the sensor. Returns 0 when done, 1 when the conversion took
        /// inputs away from its tools, 2 when the file cannot be read and 3 when the sensor refused
        /// it.
        /// </summary>
        private int RestoreInspection(ref SVSInspection inspection, string inspectionPath, string bytestreamVersion, BackgroundWorker bw)
        {
            XmlDocument doc;
            BitmapUtilities.SVSFrame frame;
            try
            {
                if (!ReadJobFile(inspectionPath, out doc, out frame))
                    return 2;
                inspection.LoadSVSInspectionFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                return 2;
            }
            int inputs = 0;
            foreach (VisionToolLibrary5.LogicalTool tool in inspection.InspectionToolsPool)
                inputs += tool.Inputs.Count;
            inspection.ConvertVersion(bytestreamVersion);
            foreach (VisionToolLibrary5.LogicalTool tool in inspection.InspectionToolsPool)
                inputs -= tool.Inputs.Count;

            byte[] b = inspection.GetSVSInspectionAsStream(inspection.InspectionVersion.ToString());
            if (!svsConnManager.SaveInspection(0, b, frame.FramePixel))
                return 3;
            return inputs > 0 ? 1 : 0;
        }

        /// <summary>
        /// True when the inspection is in the bytestream version of the sensor's firmware.
        /// </summary>
        private bool CheckInspectionVersion()
        {
            return _curInspection.InspectionVersion.ToString().Equals(Versions.GetBytestreamVersionFromFwVersion(_fwVersion));
        }

        /// <summary>
        /// Asks to convert the inspection to the sensor's version; after a yes, the inspection is
        /// converted, the form follows it and the save goes on.
        /// </summary>
        private void AskForConversionBeforeSave(string inspVersion, string fwVersion)
        {
            questionWindow = new QuestionWindowVariableDim(culture, this);
            questionWindow.NO_VISIBLE = false;
            questionWindow.Message = questionWindow_message5a + inspVersion + questionWindow_message5b + fwVersion;
            if (questionWindow.ShowDialog() != DialogResult.OK)
            {
                if (diagnosticPending)
                {
                    diagnosticPending = false;
                    diagnosticPanel.RunButtonEnabled = true;
                }
                return;
            }

            _convertingInspection = true;
            // The tools are laid out again after the conversion, which may remove some of them.
            foreach (VisionToolLibrary5.LogicalTool tool in _curInspection.InspectionToolsPool)
            {
                tool.ToolEvent -= new VisionToolLibrary5.LogicalTool.ToolEventHandler(Form1_ToolEvent);
                if (tool is VisionToolLibrary5.Tool)
                {
                    toolContainer1.RemoveTool(((VisionToolLibrary5.Tool)tool).ToolRoi);
                    toolContainer1.RemoveToolToMenu((VisionToolLibrary5.Tool)tool);
                }
            }
            _curInspection.ConvertVersion(fwVersion);
            SynchronizeForm1WithInspection_AfterConvert();
            _convertingInspection = false;
            _savedOnPC = false;
            DoSaveOnSvS();
        }

        /// <summary>
        /// Opens the settings window to save only: the user picks slot and name there, and its
        /// save request runs the settings worker.
        /// </summary>
        private void DoSaveOnSvS()
        {
            if (!initSettingsWindow())
                return;
            sensorSettingsWindow.SAVE_ONLY_ENABLED = true;
            sensorSettingsWindow.ASCII_Only = InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "1.2") <= 0;
            sensorSettingsWindow.InspectionName = _curInspection.InspectionName;
            sensorSettingsWindow.WORK = PelraLor.WorkRequested.SAVE_INSPECTION;
            menuStrip1.Enabled = false;
            toolStrip1.Enabled = false;
            sensorSettingsWindow.Show();
        }

        private bool AskBeforeDelete(bool all)
        {
            questionWindow = new QuestionWindowVariableDim(culture, this);
            questionWindow.NO_VISIBLE = false;
            questionWindow.Message = all ? questionWindow_message8a : questionWindow_message8b;
            return questionWindow.ShowDialog() == DialogResult.OK;
        }

        #endregion

        #region Firmware

        /// <summary>
        /// Sends the main firmware file. Firmware 1.40 and later check it by CRC before keeping it.
        /// Returns the sensor's code (0 done), or -2 when the file cannot be read.
        /// </summary>
        private int UpdateFirmware(string file, BackgroundWorker bw, DoWorkEventArgs e)
        {
            byte[] fw = ReadFirmwareFile(file);
            if (fw == null)
                return -2;
            if (!FW_140)
                return svsConnManager.UpdateFirmware(fw.Length, fw, bw);
            Crc32 crc = new Crc32();
            crc.Update(fw);
            return svsConnManager.UpdateFirmware2(fw.Length, crc.Value, fw, bw);
        }

        private int UpdateRescueFirmware(string file, BackgroundWorker bw, DoWorkEventArgs e)
        {
            byte[] fw = ReadFirmwareFile(file);
            if (fw == null)
                return -2;
            return svsConnManager.UpdateRescueFirmware(fw.Length, fw, bw);
        }

        private int UpdateBootFirmware(string file, BackgroundWorker bw, DoWorkEventArgs e)
        {
            byte[] fw = ReadFirmwareFile(file);
            if (fw == null)
                return -2;
            return svsConnManager.UpdateBootFirmware(fw.Length, fw, bw);
        }

        private static byte[] ReadFirmwareFile(string file)
        {
            try
            {
                return File.ReadAllBytes(file);
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                return null;
            }
        }

        #endregion
    }
}
