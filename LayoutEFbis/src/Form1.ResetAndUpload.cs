/*
 * Puts a connected sensor back to a fixed factory configuration, and saves, loads and uploads
 * inspection projects and settings files for the main form. The reset and the settings upload each
 * run on a BackgroundWorker that calls svsConnManager setters one at a time, reports progress, and
 * stops at the first failing setter with a numeric result code. resetTimer is a watchdog that
 * cancels the workers, and the upload completion handler stops it. An inspection saved on the PC
 * is one binary file: the serialized inspection stream followed by the raw reference image pixels.
 * OpenBSFromPC splits such a file back into inspection and image, then rebuilds the current and
 * reference images before showing the inspection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Resources;
using System.Threading;
using System.Xml;

using static LayoutEFbis.BitmapUtilities;
using InspManagerDLL;
using PelraLor;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary;

using VisionToolLibrary5;


namespace LayoutEFbis
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Resets the sensor one setting at a time and stores an integer code in e.Result, with 0
        /// meaning every step passed. Codes: 1 DHCP, 2 IP address, 3 name, 4 pulses, 5 inspection
        /// selection mode, 6 clock mode, 1000 serial communication or teach button, 1001 OK string,
        /// 1002 length string, 1003 trigger string, 1004 and 1005 start and stop strings, 7 slot
        /// delete, and 7 plus the restore code otherwise. For example, a restore returning 2 gives
        /// 9.
        /// </summary>
        private void resetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The reboot flag is cleared first, so a run on other firmware never keeps a value
            // left by an earlier run.
            _autoReboot = false;

            if (this.FW_140 && !this.RESCUE_FW)
                _autoReboot = true;

            BackgroundWorker bw = sender as BackgroundWorker;
            // The worker window's close button stays disabled while the reset runs.
            if (this.workerWindow != null)
                this.workerWindow.CloseButtonEnabled = false;

            int result = 0;
            // When FW_114 is set, the DHCP, inspection selection mode, clock mode and slot delete
            // steps are all skipped.
            if (!FW_114)
            {
                if (!svsConnManager.SetDHCPStatus("OFF", null))
                {
                    result = 1;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(10);
            if (!svsConnManager.SetIPAddress("172.27.101.208", "255.255.0.0", null))
            {
                result = 2;
                e.Result = Convert.ToInt32(result); return;
            }

            bw.ReportProgress(20);
            if (!svsConnManager.SetSensorName("DataVS2"))
            {
                result = 3;
                e.Result = Convert.ToInt32(result);
                return;
            }

            bw.ReportProgress(30);
            int pulses = 10;
            if (!svsConnManager.SetDigitalIOPulses(pulses, null))
            {
                result = 4;
                e.Result = Convert.ToInt32(result);
                return;
            }

            bw.ReportProgress(40);
            if (!FW_114)
            {
                if (!svsConnManager.SetInspSelMode("BASIC", null))
                {
                    result = 5;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(50);
            if (!FW_114)
            {
                String clock = "";
                // Model type 0 gets NORMAL; every other model type, including unknown ones, gets
                // TURBO.
                if (_modelType == 0)
                    clock = "NORMAL";
                else
                    clock = "TURBO";
                if (!svsConnManager.SetClockMode(clock))
                {
                    result = 6;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(60);
            // Serial communication is reset to 0 only on FW_140 firmware, and only when the stored
            // communication setting is not already 2.
            if (_serialPar.Communication != 2 && this.FW_140)
            {
                if (!svsConnManager.SetSerialCommunication(0))
                {
                    result = 1000;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(65);
            if (this.FW_140)
            {
                // The serial communication step and the teach button step both fail with the same
                // code, 1000, so the code alone cannot tell them apart.
                if (!svsConnManager.SetTeachButton(1))
                {
                    result = 1000;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(70);
            if (_okResStringEnabled)
            {
                if (!svsConnManager.SetOkResString(1))
                {
                    result = 1001;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }
            if (_lenghtResStringEnabled)
            {
                if (!svsConnManager.SetLenghtResString(1))
                {
                    result = 1002;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(75);
            if (this.FW_130)
            {
                if (!svsConnManager.SetTriggerString("TRIGGER"))
                {
                    result = 1003;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            // Only model types 2 and 255 get framing strings: a single 0x02 start character and a
            // carriage return plus line feed as the stop string.
            if (_modelType == 2 || _modelType == 255)
            {

                String startString = "\x02";
                String stopString = "\x0D\x0A";
                if (!svsConnManager.SetStartString(startString))
                {
                    result = 1004;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
                if (!svsConnManager.SetStopString(stopString))
                {
                    result = 1005;
                    e.Result = Convert.ToInt32(result);
                    return;
                }

            }

            bw.ReportProgress(80);


            if (!FW_114)
            {
                // Slot 1 is deleted before the default inspection is restored. On FW_114 firmware
                // this step is skipped and the restore goes ahead directly.
                if (!svsConnManager.DeleteSlot(1, 0, null))
                {
                    result = 7;
                    e.Result = Convert.ToInt32(result);
                    return;
                }
            }

            bw.ReportProgress(90);
            SVSInspection insp = new SVSInspection();
            string collaudoInsp = "";
            // Picks the built-in default inspection for the model type. An unknown type falls back
            // to the type 0 inspection.
            switch (_modelType)
            {
                case 0:
                    collaudoInsp = _OR_collaudoInsp;
                    break;
                case 1:
                    collaudoInsp = _AOR_collaudoInsp;
                    break;
                case 2:
                    collaudoInsp = _ID_collaudoInsp;
                    break;
                case 255:
                    collaudoInsp = _PRO_collaudoInsp;
                    break;
                default:
                    collaudoInsp = _OR_collaudoInsp;
                    break;
            }

            // The bytestream version passed here is derived from the sensor's firmware version, so
            // the restored inspection matches what the sensor expects.
            int rr = RestoreInspection(ref insp, collaudoInsp, Versions.GetBytestreamVersionFromFwVersion(this._fwVersion), null);

            if (rr != 0)
            {
                result = 7 + rr;
                e.Result = Convert.ToInt32(result);
                return;
            }

            bw.ReportProgress(100);

            e.Result = Convert.ToInt32(result);
            // Cancellation is checked only after every step has run. A cancelled reset still sends
            // all its settings, and its result code stays set.
            if (bw.CancellationPending)
                e.Cancel = true;
        }

        /// <summary>
        /// Fires when a worker exceeds the interval it was started with. It requests cancellation
        /// of all three workers and shows an error. A worker stops early only if it checks
        /// CancellationPending, and the timer is not stopped here.
        /// </summary>
        private void resetTimer_Tick(object sender, EventArgs e)
        {
            resetWorker.CancelAsync();
            uploadOnSensorWorker.CancelAsync();
            downloadAllInspectionsWorker.CancelAsync();
            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
        }

        /// <summary>
        /// Run is allowed only when connected (_state not 0), the form's model type matches the
        /// sensor's, the firmware is not in rescue mode and fewer than two locators are defined. On
        /// FW_113, FW_114 or FW_12 firmware a trigger mode above 2 also blocks it. Otherwise the
        /// result follows ACM_teach_ok.
        /// </summary>
        bool RunEnabled()
        {
            if ((_state != 0)
                && (_currentModelType == _modelType)
                && (!Versions.IsRescueMode(this._fwVersion))
                && (_nLocators < 2)
                )
            {
                if ((_currentTriggerMode > 2) && (FW_113 || FW_114 || FW_12))
                    return false;
                return ACM_teach_ok;
            }
            else
                return false;
        }

        /// <summary>
        /// Same rules as RunEnabled, without the rescue mode check, but a reference image and a
        /// current inspection must also exist, since both are needed to save.
        /// </summary>
        bool SaveOnSVSEnabled()
        {
            if ((_state != 0)
                && (_currentModelType == _modelType)
                && (_nLocators < 2)
                && (this._refImage != null)
                && (_curInspection != null)
                )
            {
                if ((_currentTriggerMode > 2) && (FW_113 || FW_114 || FW_12))
                    return false;
                return ACM_teach_ok;
            }
            else
                return false;
        }

        //Save project on PC
        private void saveInspectionOnPCMonitorCompatibilityModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveBinDlg = new SaveFileDialog();

            saveBinDlg.InitialDirectory = _projectDir;

            string iFilter = "DataVS2GUI (Monitor Compatibility Mode) Project Files (*.out)|*.out";

            saveBinDlg.Filter = iFilter;
            // An empty name box is filled with the default name, and that name also becomes the
            // inspection's name and the suggested file name.
            if (toolStripNameTextBox.TextLength == 0)
                toolStripNameTextBox.Text = _defaultInspName;
            _curInspection.InspectionName = toolStripNameTextBox.Text;
            saveBinDlg.FileName = _curInspection.InspectionName;

            if (saveBinDlg.ShowDialog() == DialogResult.OK)
            {
                String fname = saveBinDlg.FileName;
                // Strips the file name and its extension to keep the folder. For example,
                // "C:\proj\a.out" splits into "C:", "proj", "a", "out", so 1 + 3 + 1 = 5
                // characters are removed, leaving "C:\proj\".
                String[] s = fname.Split(new char[] { '\\', '.' });
                _projectDir = fname.Remove(fname.Length - (s[s.Length - 2].Length + s[s.Length - 1].Length + 1));
                FileStream fs = null;
                try
                {
					// The inspection is serialized at its own InspectionVersion, which turns the
					// number into a string.
					byte[] inspStream = _curInspection.GetSVSInspectionAsStream(""+_curInspection.InspectionVersion);

                    // The reference pixels come from the reference bitmap file on disk, not from
                    // the in-memory _refImage.
                    SVSFrame sFrameTemp = BitmapUtilities.FileBmpToFrame(_curRefImageName);

                    byte[] refBuffer = sFrameTemp.FramePixel;
                    int refLength = refBuffer.Length;

                    int fixHeadLen = inspStream.Length;

                    // File layout: the inspection stream first, then the pixels right after it
                    // with no separator. OpenBSFromPC finds the boundary by reading the length
                    // field inside the stream.
                    byte[] dataToSave = new byte[fixHeadLen + refLength];

                    inspStream.CopyTo(dataToSave, 0);
                    refBuffer.CopyTo(dataToSave, inspStream.Length);

                    // FileMode.Create truncates an existing file of the same name.
                    fs = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    BinaryWriter bw = new BinaryWriter(fs);

                    bw.Write(dataToSave);
                    bw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    // Any failure is logged and shown to the user, and a partly written file is
                    // removed.
                    VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(ex);
                    // The stream is closed before the delete, because an open handle would block
                    // File.Delete. A failure during cleanup is logged and not rethrown.
                    if (fs != null)
                    {
                        try
                        {
                            fs.Close();
                            File.Delete(fname);
                        }
                        catch (Exception ex2)
                        {
                            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(ex2);
                        }
                    }
                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message50);
                }
            }
        }

        /// <summary>
        /// Loads a project written by the save handler above. Any failure is logged, resets the
        /// form state and shows an error message.
        /// </summary>
        void OpenBSFromPC(String path)
        {
            try
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                BinaryReader br = new BinaryReader(fs);

                // The whole file is read into _loadResult, so the file size must fit in an int.
                int fileLen = (int)fs.Length;
                _loadResult = new byte[fileLen];
                int sizeToRead = fileLen;
                int offset = 0;

                // BinaryReader.Read may return fewer bytes than asked for, so the loop keeps
                // reading at the advanced offset until it returns 0.
                int num = br.Read(_loadResult, offset, sizeToRead);
                while (num != 0)
                {
                    sizeToRead -= num;
                    offset += num;
                    num = br.Read(_loadResult, offset, sizeToRead);
                }

                br.Close();
                fs.Close();

                int lenHeader = 0;
                int pos = 8;
                // The 32-bit value at byte offset 8 is the length of the inspection stream after
                // its first 8 bytes, so 8 is added to get the full header length. For example, a
                // value of 1000 gives a 1008-byte header, and a 77808-byte file then leaves 76800
                // image bytes.
                ByteStreamUtilities.ReadInt32LI(out lenHeader, ref _loadResult, ref pos);

                lenHeader = lenHeader + 8;

                int lenImg = _loadResult.Length - lenHeader;

                int res = 0;
                // The image byte count selects the resolution code passed to AdjustResolution:
                // 76800 gives 1, 19200 gives 2, and 307200 or any other size gives 0.
                switch (lenImg)
                {
                    case 76800:
                        res = 1;
                        break;
                    case 19200:
                        res = 2;
                        break;
                    case 307200:
                        res = 0;
                        break;
                    default:
                        res = 0; ;
                        break;
                }

                AdjustResolution(res);

                // The resolution is adjusted before the pixel buffer is replaced, and the buffer
                // is sized from the file, not from the resolution.
                _imageFrame.FramePixel = new byte[lenImg];

                byte[] inspectionStream = new byte[lenHeader];

                int i;
                for (i = 0; i < lenHeader; i++)
                {
                    inspectionStream[i] = _loadResult[i];
                }

                // Copy Img Param in INPUT STRUCT
                int j = lenHeader; ;
                int k = 0;

                // Copies every byte after the header into the frame, so k ends equal to lenImg.
                while (j < _loadResult.Length)
                {
                    _imageFrame.FramePixel[k] = _loadResult[j];
                    j++;
                    k++;
                }


                // The frame is written to the current image file and read back as a Bitmap, and
                // that Bitmap is what the film strip shows.
                BitmapUtilities.FrameToBmpFile(_imageFrame, Form1._curImageName);
                Bitmap tempImg = null;
                LoadBitmap(out tempImg, Form1._curImageName);
                _curImage = (Image)tempImg;

                filmStripContainer1.FilmStrip.LoadImage(_curImage);

                // The inspection is loaded before SetReferenceImageFromCurrent, which needs
                // _imageFrame already filled, and before ShowLoadedInspection, which reads the
                // inspection.
                _curInspection.LoadSVSInspectionFromStream(inspectionStream);

                SetReferenceImageFromCurrent();

                // The menus and step 1 are enabled again only on success. Failures go through
                // ResetState instead.
                menuStrip1.Enabled = true;
                toolStrip1.Enabled = true;
                stepsPanel1.SetStepEnabled(1, true);

                ShowLoadedInspection();
            }
            catch (Exception e)
            {
                LogUtilities.PrintLogMessage(e);
                Console.WriteLine("ERRORE IN CARICAMENTO ISPE: " + e.Message);
                ResetState();
                String text = workerWindow_message45;
                DisplayMessage((int)LogMessageType.ERROR_MSG, text);
            }

            return;
        }

        /// <summary>
        /// Makes the current image the reference image too. The previous reference image is
        /// disposed and detached from both panels before it is replaced, so they never keep a
        /// disposed image; the reference frame gets its own copy of the pixels, separate from the
        /// current image frame.
        /// </summary>
        private void SetReferenceImageFromCurrent()
        {
            if (_refImage != null)
            {
                _refImage.Dispose();
                runPanel2.ReferenceImage = null;
                diagnosticPanel.ReferenceImage = null;
            }

            // Clone gives the reference frame its own array, so later changes to the current
            // frame's pixels do not reach the reference.
            _refImageFrame.FramePixel = (byte[])_imageFrame.FramePixel.Clone();

            BitmapUtilities.FrameToBmpFile(_refImageFrame, _curRefImageName);
            Bitmap tempImg2 = null;
            LoadBitmap(out tempImg2, _curRefImageName);
            _refImage = (Image)tempImg2;

            // Set after the new reference image is in place.
            _firstImg = true;
        }

        /// <summary>
        /// Brings the form, and the sensor when connected, in line with an inspection loaded from
        /// the PC, then goes to step 2.
        /// </summary>
        private void ShowLoadedInspection()
        {
            // The form is synchronized first. The sensor is synchronized only when connected
            // (_state not 0).
            SynchronizeForm1WithInspection();

            if (_state != 0)
            {
                // If the sensor cannot take the inspection, the form is reset to state 0 and
                // resolution 0, and it does not move to step 2.
                if (!SynchronizeSensorWithInspection())
                {
                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message58);
                    ResetState(0);
                    this._currentResolution = 0;
                    return;
                }
            }

            // If ChangeStep refuses step 2, step 3 and the output button are left as they were.
            if (!ChangeStep(2))
                return;
            // An inspection that already has a locator disables the locator box, so a second
            // locator cannot be added.
            if (_curInspection.HasLocator == true)
            {
                stepsPanel1.LocatorBoxEnabled = false;
            }
            if (!(stepsPanel1.StepEnabled(2 + 1)))
            {
                stepsPanel1.SetStepEnabled(2 + 1, true);
            }
            if (!(stepsPanel1.OutputButtonEnabled))
            {
                stepsPanel1.OutputButtonEnabled = true;
            }
            AdjustSteps2Controls();
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The settings window is shown only if initSettingsWindow reports success.
            if (initSettingsWindow())
                this.sensorSettingsWindow.Show();
        }

        private void uploadToSensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDlg = new OpenFileDialog();
            openDlg.InitialDirectory = _settingsDir;
            openDlg.Filter = "DataVS2 Settings Files (*.dno)|*.dno";
            openDlg.Multiselect = false;
            openDlg.Title = "Upload DataVS2 Settings";
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                String path = openDlg.FileName;
                // The project folder follows the folder of the chosen settings file.
                _projectDir = Path.GetDirectoryName(path);
                _xmlDoc = new XmlDocument();
                _xmlDoc.Load(path);
                XmlElement elem = (XmlElement)_xmlDoc.GetElementsByTagName("ModelType").Item(0);

                // Two bytestream versions are compared: one from the connected sensor's firmware,
                // and one from the FwVersion stored in the file.
                String bytestreamVersionSensor = Versions.GetBytestreamVersionFromFwVersion(this._fwVersion);
                String bytestreamVersionSettings = Versions.GetBytestreamVersionFromFwVersion
                    (((XmlElement)_xmlDoc.GetElementsByTagName("FwVersion").Item(0)).InnerText);

                // The model type in the file must equal the current one. Then both bytestream
                // versions must be at least "4.0", otherwise an error is shown and nothing is
                // uploaded.
                if (Convert.ToInt32(elem.InnerText) != _modelType)
                {
                    DisplayMessage((int)LogMessageType.ERROR_MSG, questionWindowUploadSettings_message2, true);
                    return;
                }
                else if (InspVersion.CompareVersions(bytestreamVersionSensor, "4.0") < 0 ||
                    InspVersion.CompareVersions(bytestreamVersionSettings, "4.0") < 0)
                {
                    DisplayMessage((int)LogMessageType.ERROR_MSG, questionWindowUploadSettings_message3, true);
                    return;
                }
                // The upload itself starts only from the question window's callback,
                // ManageRequestForUploadSettings, which reads the same _xmlDoc.
                this.questionWindowUploadSettings = new QuestionWindowUploadSettings(this.culture, this, _xmlDoc);
                questionWindowUploadSettings.NO_VISIBLE = false;
                questionWindowUploadSettings.Message = this.questionWindowUploadSettings_message1;
                questionWindowUploadSettings.UserEvent += new QuestionWindowUploadSettings.UserEventHandler(
                    this.ManageRequestForUploadSettings);
                questionWindowUploadSettings.ShowDialog();

            }
        }

        /// <summary>
        /// Action 0 starts the upload. Actions 1 and 2 only close the window.
        /// </summary>
        void ManageRequestForUploadSettings(object sender, UserEventArgs se)
        {
            this.questionWindowUploadSettings.Close();

            switch (se._action)
            {
                case 0:
                    // A second upload is refused while one is still running, because
                    // RunWorkerAsync on a busy BackgroundWorker throws.
                    if (this.uploadOnSensorWorker.IsBusy)
                    {
                        this.DisplayMessage((int)LogMessageType.ERROR_MSG, this.workerWindow_message32);
                        LogUtilities.PrintLogMessage("uploadOnSensorWorker busy.");
                        return;
                    }
                    this.workerWindowMessage = this.workerWindow_message87;
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage, false);
                    // The watchdog is armed before the worker starts. It fires resetTimer_Tick
                    // after 30 seconds unless the completion handler stops it first.
                    this.resetTimer.Interval = 30000; //30 sec
                    this.resetTimer.Start();
                    this.uploadOnSensorWorker.RunWorkerAsync(_xmlDoc);
                    break;
                case 1:
                case 2:
                    break;

            }

        }

        private void uploadOnSensorWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.workerWindow.ProgressValue = e.ProgressPercentage;
        }

        private void uploadOnSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The watchdog is stopped and the menus and step 1 are enabled again, whatever the
            // outcome.
            this.resetTimer.Stop();
            this.menuStrip1.Enabled = true;
            this.toolStrip1.Enabled = true;
            this.stepsPanel1.SetStepEnabled(1, true);

            // After an error or a cancellation no message is shown here; resetTimer_Tick has
            // already shown one on timeout.
            if ((e.Error == null) && (e.Cancelled == false))
            {
                // The result is the int boxed by UploadOnSensor.
                int result = (int)e.Result;
                if (result == 0)
                {
                    String text = this.workerWindow.Message +
                        "\n" + this.workerWindow_message0;
                    text += "\n\n" + this.workerWindow_message88;
                    DisplayMessage((int)LogMessageType.INFO_MSG, text, true);
                    // On success the sensor is rebooted, then after a 100 ms pause the form
                    // disconnects from it.
                    svsConnManager.Reboot();
                    System.Threading.Thread.Sleep(100);
                    DisconnectFromSVS(true);
                }
                else
                {
                    String text = this.workerWindow.Message +
                        "\n" + this.workerWindow_message88b;
                    DisplayMessage((int)LogMessageType.ERROR_MSG, text, true);
                }
            }
        }

        void uploadOnSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            XmlDocument xmlDoc = (XmlDocument)e.Argument;
            // The returned code, 0 on success, becomes e.Result for the completion handler.
            e.Result = UploadOnSensor(xmlDoc, bw);
        }

        /// <summary>
        /// It sets the parameters loaded by settings file on the sensor 
        /// </summary>
        /// <param name="xmlDoc">the XML document of the settings file</param>
        /// <returns>0 if no errors</returns>
        object UploadOnSensor(XmlDocument xmlDoc, BackgroundWorker bw)
        {
            Console.WriteLine("Inside UploadOnSensor");


            int result = 0;
            String s = ((XmlElement)_xmlDoc.GetElementsByTagName("DHCP").Item(0)).InnerText;

            if (!svsConnManager.SetDHCPStatus(s, null))
            {
                result = 1;
                return result;
            }

            bw.ReportProgress(10);
            // A 100 ms pause follows each of the steps up to the teach button.
            System.Threading.Thread.Sleep(100);
            String IPA = ((XmlElement)_xmlDoc.GetElementsByTagName("IPAddress").Item(0)).InnerText;
            String IPP = ((XmlElement)_xmlDoc.GetElementsByTagName("SubnetMask").Item(0)).InnerText;
            if (!svsConnManager.SetIPAddress(IPA, IPP, null))
            {
                result = 2;
                return result;
            }
            bw.ReportProgress(20);
            System.Threading.Thread.Sleep(100);
            s = ((XmlElement)_xmlDoc.GetElementsByTagName("Name").Item(0)).InnerText;
            if (!svsConnManager.SetSensorName(s))
            {
                result = 3;
                return result;
            }
            bw.ReportProgress(30);
            System.Threading.Thread.Sleep(100);
            int pulses;
            int mT = Convert.ToInt32(((XmlElement)_xmlDoc.GetElementsByTagName("ModelType").Item(0)).InnerText);
            // Pulse duration and inspection switching are sent only for model types 0 and 1. For
            // other types, progress jumps from 30 to 60.
            if (mT == 0 || mT == 1)
            {
                pulses = Convert.ToInt32(((XmlElement)_xmlDoc.GetElementsByTagName("PulseDuration").Item(0)).InnerText);
                if (!svsConnManager.SetDigitalIOPulses(pulses, null))
                {
                    result = 4;
                    return result;
                }
                bw.ReportProgress(40);
                System.Threading.Thread.Sleep(100);
                s = ((XmlElement)_xmlDoc.GetElementsByTagName("InspSwitching").Item(0)).InnerText;
                if (!svsConnManager.SetInspSelMode(s, null))
                {
                    result = 5;
                    return result;
                }
                bw.ReportProgress(50);
                System.Threading.Thread.Sleep(100);
            }
            s = ((XmlElement)_xmlDoc.GetElementsByTagName("ClockMode").Item(0)).InnerText;
            if (!svsConnManager.SetClockMode(s))
            {
                result = 6;
                return result;
            }
            bw.ReportProgress(60);
            System.Threading.Thread.Sleep(100);
            pulses = Convert.ToInt32(((XmlElement)_xmlDoc.GetElementsByTagName("TeachButton").Item(0)).InnerText);
            if (!svsConnManager.SetTeachButton(pulses))
            {
                result = 7;
                return result;
            }
            bw.ReportProgress(70);
            System.Threading.Thread.Sleep(100);
            // The Ok and Length values are read from the file even when the matching flag is off,
            // so both elements must exist. They are sent only when the flag is on.
            pulses = Convert.ToInt32(((XmlElement)_xmlDoc.GetElementsByTagName("Ok").Item(0)).InnerText);
            if (_okResStringEnabled)
            {
                if (!svsConnManager.SetOkResString(pulses))
                {
                    result = 8;
                    return result;
                }
            }
            pulses = Convert.ToInt32(((XmlElement)_xmlDoc.GetElementsByTagName("Length").Item(0)).InnerText);
            if (_lenghtResStringEnabled)
            {
                if (!svsConnManager.SetLenghtResString(pulses))
                {
                    result = 8;
                    return result;
                }
            }
            bw.ReportProgress(80);
            s = ((XmlElement)_xmlDoc.GetElementsByTagName("TriggerString").Item(0)).InnerText;
            char[] csTTemp2 = s.ToCharArray();
            bool specChar2 = false;
            s = "";

            // Decodes escapes in the trigger string. "<*" followed by H, L or C becomes a tab, a
            // line feed or a carriage return, and five characters starting at '<' are consumed.
            // For example, "A<*H..B" becomes "A", a tab, "B". Any other letter after "<*" is
            // copied as written.
            for (int i = 0; i < csTTemp2.Length; i++)
            {
                specChar2 = false;
                if (csTTemp2[i] ==  '<' && i + 1 < csTTemp2.Length && csTTemp2[i+1] == '*' && i + 2 < csTTemp2.Length)
                {
                    if (csTTemp2[i + 2] == 'H')
                    {
                        s += "\t";
                        specChar2 = true; i += 4;
                    }
                    else if (csTTemp2[i + 2] == 'L')
                    {
                        s += "\n";
                        specChar2 = true; i += 4;
                    }
                    else if (csTTemp2[i + 2] == 'C')
                    {
                        s += "\r";
                        specChar2 = true; i += 4;
                    }
                }
                if (!specChar2)
                    s += csTTemp2[i].ToString();
            }


            if (!svsConnManager.SetTriggerString(s))
            {
                result = 9;
                return result;
            }

            // Serial framing and port settings are uploaded only for model types 2 and 255. Header
            // and Terminator are decoded with the same escape rules as the trigger string.
            if (mT == 2 || mT == 255)
            {
                XmlElement sPar = (XmlElement)_xmlDoc.GetElementsByTagName("SerialParams").Item(0);
                s = ((XmlElement)sPar.GetElementsByTagName("Header").Item(0)).InnerText;

                csTTemp2 = s.ToCharArray();
                s = "";
                specChar2 = false;

                for (int i = 0; i < csTTemp2.Length; i++)
                {
                    specChar2 = false;
                    if (csTTemp2[i] == '<' && i + 1 < csTTemp2.Length && csTTemp2[i + 1] == '*' && i + 2 < csTTemp2.Length)
                    {
                        if (csTTemp2[i + 2] == 'H')
                        {
                            s += "\t";
                            specChar2 = true; i += 4;
                        }
                        else if (csTTemp2[i + 2] == 'L')
                        {
                            s += "\n";
                            specChar2 = true; i += 4;
                        }
                        else if (csTTemp2[i + 2] == 'C')
                        {
                            s += "\r";
                            specChar2 = true; i += 4;
                        }
                    }
                    if (!specChar2)
                        s += csTTemp2[i].ToString();
                }

                if (!svsConnManager.SetStartString(s) )
                {
                    result = 10;
                    return result;
                }
                s = ((XmlElement)sPar.GetElementsByTagName("Terminator").Item(0)).InnerText;

                csTTemp2 = s.ToCharArray();
                s = "";
                specChar2 = false;

                for (int i = 0; i < csTTemp2.Length; i++)
                {
                    specChar2 = false;
                    if (csTTemp2[i] == '<' && i + 1 < csTTemp2.Length && csTTemp2[i + 1] == '*' && i + 2 < csTTemp2.Length)
                    {
                        if (csTTemp2[i + 2] == 'H')
                        {
                            s += "\t";
                            specChar2 = true; i += 4;
                        }
                        else if (csTTemp2[i + 2] == 'L')
                        {
                            s += "\n";
                            specChar2 = true; i += 4;
                        }
                        else if (csTTemp2[i + 2] == 'C')
                        {
                            s += "\r";
                            specChar2 = true; i += 4;
                        }
                    }
                    if (!specChar2)
                        s += csTTemp2[i].ToString();
                }
                if (!svsConnManager.SetStopString(s))
                {
                    result = 10;
                    return result;
                }
                // Each serial port setting is sent in the order stored in the file. Any failure
                // returns 10, so the code does not say which setting failed.
                pulses = Convert.ToInt32(((XmlElement)sPar.GetElementsByTagName("Communication").Item(0)).InnerText);
                if (!svsConnManager.SetSerialCommunication(pulses))
                {
                    result = 10;
                    return result;
                }
                pulses = Convert.ToInt32(((XmlElement)sPar.GetElementsByTagName("BaudRate").Item(0)).InnerText);
                if (!svsConnManager.SetBaudRate(pulses))
                {
                    result = 10;
                    return result;
                }
                pulses = Convert.ToInt32(((XmlElement)sPar.GetElementsByTagName("DataBits").Item(0)).InnerText);
                if (!svsConnManager.SetDataBits(pulses))
                {
                    result = 10;
                    return result;
                }
                s = ((XmlElement)sPar.GetElementsByTagName("ParityType").Item(0)).InnerText;
                if (!svsConnManager.SetParity(s))
                {
                    result = 10;
                    return result;
                }
                pulses = Convert.ToInt32(((XmlElement)sPar.GetElementsByTagName("StopBits").Item(0)).InnerText);
                if (!svsConnManager.SetStopBits(pulses))
                {
                    result = 10;
                    return result;
                }
            }

            // Reached only when every step passed, so result is still 0 here.
            bw.ReportProgress(100);

            return result;
        }

    }
}
