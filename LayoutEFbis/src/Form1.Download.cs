/*
 * Handlers for the Sensor menu that copy sensor data to the PC. One writes the current sensor
 * settings, read from form fields and from sensorSettingsWindow, into an XML file the user picks.
 * The other asks for a folder, then runs downloadAllInspectionsWorker, which dumps each active
 * inspection slot to its own file while reporting progress. The worker's completion handler stops
 * resetTimer, re-enables the menus and shows the result. The handlers and the worker share that
 * timer, the worker and workerWindow, so a run must finish before another can start.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.XPath;

using CustomSteps;

using InspManagerDLL;

using PelraLor;

using VisionToolLibrary5.Utils;

using WPFResourceLibrary;

namespace LayoutEFbis
{
    public partial class Form1 : Form
    {
        #region Main Menu -> Sensor (Load No Program, Download To PC All Inspections)
        /// <summary>
        /// Builds a SensorSettings XML document from the current sensor state and saves it. Nothing
        /// is written if the user cancels the dialog.
        /// </summary>
        private void downloadFromSensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result;
            string current_dir = _settingsDir;
            // Runs before the dialog so that sensorSettingsWindow is ready when its properties are
            // read further down.
            initSettingsWindow();
            SaveFileDialog sf_settings = new SaveFileDialog();
            sf_settings.InitialDirectory = current_dir;
            string spFilter = "DataVS2 Settings Files (*.dno)|*.dno";
            sf_settings.Title = "Save DataVS2 Settings";
            string modelType;

            // Maps _modelType to a suffix for the suggested file name. For example, a sensor named
            // "Line1" with _modelType 2 suggests "Line1_ID". Any value other than 0, 1, 2 or 255
            // gives "Unknown".
            if (_modelType == 0)
                modelType = "OBJ";
            else if (_modelType == 1)
                modelType = "AOR";
            else if (_modelType == 2)
                modelType = "ID";
            else if (_modelType == 255)
                modelType = "PRO";
            else
                modelType = "Unknown";

            sf_settings.FileName = _currentSVSName + "_" + modelType;
            sf_settings.Filter = spFilter;

            // Fills an empty inspection name box with the default name. This happens whatever the
            // user chooses in the dialog below.
            if (toolStripNameTextBox.TextLength == 0) toolStripNameTextBox.Text = _defaultInspName;

            result = sf_settings.ShowDialog();

            if (result == DialogResult.OK)
            {
                XmlDocument doc = new XmlDocument();

                // XML Declaration
                XmlDeclaration docDeclaration = doc.CreateXmlDeclaration("1.0", "utf-8", null);

                // DocumentElement is still null here, so the declaration is inserted as the
                // document's first node, ahead of the root added next.
                doc.InsertBefore(docDeclaration, doc.DocumentElement);

                // Root element
                XmlElement root = doc.CreateElement("SensorSettings");
                doc.AppendChild(root);

                XmlElement elem_name = doc.CreateElement("Name");
                XmlText elem_name_value = doc.CreateTextNode(_currentSVSName);
                elem_name.AppendChild(elem_name_value);
                root.AppendChild(elem_name);

                XmlElement elem_modelT = doc.CreateElement("ModelType");
                XmlText elem_modelT_value = doc.CreateTextNode(_modelType.ToString());
                elem_modelT.AppendChild(elem_modelT_value);
                root.AppendChild(elem_modelT);

                XmlElement elem_fv = doc.CreateElement("FwVersion");
                XmlText elem_fv_value = doc.CreateTextNode(_fwVersion);
                elem_fv.AppendChild(elem_fv_value);
                root.AppendChild(elem_fv);

                XmlElement elem_ip = doc.CreateElement("IPAddress");
                XmlText elem_ip_value = doc.CreateTextNode(_currentSVSIP);
                elem_ip.AppendChild(elem_ip_value);
                root.AppendChild(elem_ip);

                XmlElement elem_mask = doc.CreateElement("SubnetMask");
                XmlText elem_mask_value = doc.CreateTextNode(_currentSVSMask);
                elem_mask.AppendChild(elem_mask_value);
                root.AppendChild(elem_mask);


                // DHCP is written as "OFF" only when _dhcpStatus is 0. Any other value is written
                // as "ON".
                XmlElement elem_dhcp = doc.CreateElement("DHCP");
                string dhcp = "";

                if (_dhcpStatus == 0)
                    dhcp = "OFF";
                else
                    dhcp = "ON";

                XmlText elem_dhcp_value = doc.CreateTextNode(dhcp);
                elem_dhcp.AppendChild(elem_dhcp_value);
                root.AppendChild(elem_dhcp);

                // Only model types 0 and 1 get the inspection switching protocol and pulse
                // duration. Types 2 and 255 get the serial block further down, and any other type
                // gets neither block.
                if (_modelType == 0 || _modelType == 1)
                {
                    XmlElement elem_protocol = doc.CreateElement("InspSwitching");
                    XmlText elem_protocol_value;

                    // Each Protocol value maps to a fixed text. Any value not listed falls back to
                    // "BASIC", so the element is always written for these models.
                    switch (sensorSettingsWindow.INSPECTION_SELECTION_PROTOCOL)
                    {
                        case Protocol.BASIC:
                            elem_protocol_value = doc.CreateTextNode("BASIC");
                            break;
                        case Protocol.ADV:
                            elem_protocol_value = doc.CreateTextNode("ADVANCED");
                            break;
                        case Protocol.ADVTEACH:
                            elem_protocol_value = doc.CreateTextNode("ADVANCEDTEACH");
                            break;
                        case Protocol.TEACH:
                            elem_protocol_value = doc.CreateTextNode("TEACH");
                            break;
                        default:
                            elem_protocol_value = doc.CreateTextNode("BASIC");
                            break;
                    }
                    elem_protocol.AppendChild(elem_protocol_value);
                    root.AppendChild(elem_protocol);

                    XmlElement elem_dio_pulse = doc.CreateElement("PulseDuration");
                    XmlText elem_dio_pulse_value = doc.CreateTextNode(sensorSettingsWindow.DigitalIOPulse.ToString());
                    elem_dio_pulse.AppendChild(elem_dio_pulse_value);
                    root.AppendChild(elem_dio_pulse);
                }

                XmlElement elem_clockMode = doc.CreateElement("ClockMode");
                XmlText elem_clockMode_value = doc.CreateTextNode(_clockMode);
                elem_clockMode.AppendChild(elem_clockMode_value);
                root.AppendChild(elem_clockMode);

                // The boolean _okResString is stored as "1" or "0" rather than as True/False.
                XmlElement elem_ok = doc.CreateElement("Ok");
                int tempOkRes;

                if (_okResString == true)
                    tempOkRes = 1;
                else
                    tempOkRes = 0;

                XmlText elem_ok_value = doc.CreateTextNode(tempOkRes.ToString());
                elem_ok.AppendChild(elem_ok_value);
                root.AppendChild(elem_ok);

                XmlElement elem_length = doc.CreateElement("Length");
                int tempLengthRes;

                // Same 1/0 encoding as Ok, here for _lenghtResString.
                if (_lenghtResString == true)
                    tempLengthRes = 1;
                else
                    tempLengthRes = 0;

                XmlText elem_length_value = doc.CreateTextNode(tempLengthRes.ToString());
                elem_length.AppendChild(elem_length_value);
                root.AppendChild(elem_length);

                XmlElement elem_teachBtn = doc.CreateElement("TeachButton");
                XmlText elem_teachBtn_value = doc.CreateTextNode(sensorSettingsWindow.TEACH_BTN_STATUS.ToString());
                elem_teachBtn.AppendChild(elem_teachBtn_value);
                root.AppendChild(elem_teachBtn);

                XmlElement elem_trigger = doc.CreateElement("TriggerString");
                // Replaces tab, line feed and carriage return with the markers "<*H*>", "<*L*>"
                // and "<*C*>", so that these characters survive as visible text in the XML. For
                // example, "T\r\n" becomes "T<*C*><*L*>". Every other character, including other
                // control characters, is copied unchanged.
                char[] trigger_rx = _triggerString.ToCharArray();
                string trigger_tx = "";

                for (int i = 0; i < trigger_rx.Length; i++)
                {
                    if (trigger_rx[i] == '\t') trigger_tx = trigger_tx + "<*H*>";
                    else if (trigger_rx[i] == '\n') trigger_tx = trigger_tx + "<*L*>";
                    else if (trigger_rx[i] == '\r') trigger_tx = trigger_tx + "<*C*>";
                    else trigger_tx = trigger_tx + trigger_rx[i];
                }

                XmlText elem_trigger_value = doc.CreateTextNode(trigger_tx);
                elem_trigger.AppendChild(elem_trigger_value);
                root.AppendChild(elem_trigger);

                // Types 2 and 255 get a nested SerialParams element instead of the protocol and
                // pulse settings written for types 0 and 1.
                if (_modelType == 2 || _modelType == 255)
                {
                    XmlElement elem_serialParams = doc.CreateElement("SerialParams");

                    XmlElement elem_bauRate = doc.CreateElement("BaudRate");
                    XmlElement elem_port = doc.CreateElement("Communication");
                    XmlElement elem_dataBits = doc.CreateElement("DataBits");
                    XmlElement elem_parityType = doc.CreateElement("ParityType");
                    XmlElement elem_stopBits = doc.CreateElement("StopBits");
                    XmlElement elem_header = doc.CreateElement("Header");
                    XmlElement elem_terminator = doc.CreateElement("Terminator");

                    XmlText elem_port_value = doc.CreateTextNode(sensorSettingsWindow.SERIAL_PARAM.Communication.ToString());
                    elem_port.AppendChild(elem_port_value);
                    XmlText elem_bauRate_value = doc.CreateTextNode(sensorSettingsWindow.SERIAL_PARAM.BaudRate.ToString());
                    elem_bauRate.AppendChild(elem_bauRate_value);
                    XmlText elem_dataBits_value = doc.CreateTextNode(sensorSettingsWindow.SERIAL_PARAM.DataBits.ToString());
                    elem_dataBits.AppendChild(elem_dataBits_value);

                    // Parity comes from _serialPar, not from sensorSettingsWindow.SERIAL_PARAM. It
                    // is converted to a byte and turned into text by ParamsTable, while the other
                    // serial fields use ToString() on SERIAL_PARAM.
                    string parity = ParamsTable.GetParityAsString(Convert.ToByte(_serialPar.ParityType));
                    XmlText elem_parityType_value = doc.CreateTextNode(parity);
                    elem_parityType.AppendChild(elem_parityType_value);

                    XmlText elem_stopBits_value = doc.CreateTextNode(sensorSettingsWindow.SERIAL_PARAM.StopBits.ToString());
                    elem_stopBits.AppendChild(elem_stopBits_value);
                    // Header and terminator use the same marker encoding as TriggerString, so one
                    // decoding rule covers all three fields.
                    char[] header_rx = _headerString.ToCharArray();
                    string header_tx = "";

                    for (int i = 0; i < header_rx.Length; i++)
                    {
                        if (header_rx[i] == '\t') header_tx = header_tx + "<*H*>";
                        else if (header_rx[i] == '\n') header_tx = header_tx + "<*L*>";
                        else if (header_rx[i] == '\r') header_tx = header_tx + "<*C*>";
                        else header_tx = header_tx + header_rx[i];
                    }


                    XmlText elem_header_value = doc.CreateTextNode(header_tx);
                    elem_header.AppendChild(elem_header_value);

                    char[] term_rx = _terminatorString.ToCharArray();
                    string term_tx = "";

                    for (int i = 0; i < term_rx.Length; i++)
                    {
                        if (term_rx[i] == '\t') term_tx = term_tx + "<*H*>";
                        else if (term_rx[i] == '\n') term_tx = term_tx + "<*L*>";
                        else if (term_rx[i] == '\r') term_tx = term_tx + "<*C*>";
                        else term_tx = term_tx + term_rx[i];
                    }

                    XmlText elem_terminator_value = doc.CreateTextNode(term_tx);
                    elem_terminator.AppendChild(elem_terminator_value);

                    // The order of these appends sets the child order in the file: BaudRate,
                    // Communication, DataBits, ParityType, StopBits, Header, Terminator. This
                    // differs from the order in which the elements were created.
                    elem_serialParams.AppendChild(elem_bauRate);
                    elem_serialParams.AppendChild(elem_port);
                    elem_serialParams.AppendChild(elem_dataBits);
                    elem_serialParams.AppendChild(elem_parityType);
                    elem_serialParams.AppendChild(elem_stopBits);
                    elem_serialParams.AppendChild(elem_header);
                    elem_serialParams.AppendChild(elem_terminator);
                    root.AppendChild(elem_serialParams);
                }
                
                // Writes the document, with its utf-8 declaration, to the chosen path.
                doc.Save(sf_settings.FileName);

                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message86, true);
            }
        }
       
        /// <summary>
        /// Asks for a target folder, then starts the background download of all inspections. If the
        /// worker is already running, it shows an error and starts nothing.
        /// </summary>
        private void downloadAllInspectionsToPCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog result = new FolderBrowserDialog();
            result.SelectedPath = _projectDir;


            if (result.ShowDialog() == DialogResult.OK)
            {
                string saveFolder = result.SelectedPath;
                // The dialog is disposed only on this OK path, after its SelectedPath has been
                // copied.
                result.Dispose();

                if (downloadAllInspectionsWorker.IsBusy)
                {
                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    LogUtilities.PrintLogMessage("downloadAllInspectionsWorker busy.");
                    return;
                }

                workerWindowMessage = workerWindow_message89;
                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);

                // resetTimer is armed with a 30000 ms interval just before the worker starts. The
                // completion handler stops it, whether the run succeeds or fails.
                resetTimer.Interval = 30000;
                resetTimer.Start();
                // The folder is passed as the worker argument. DoWork casts it back to string on
                // the worker thread.
                downloadAllInspectionsWorker.RunWorkerAsync((object)saveFolder);
            }

        }
        /// <summary>
        /// Runs the same steps as the other "download all inspections" menu handler, for a second
        /// menu item.
        /// </summary>
        private void downloadAllInspectionsToPCToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog result = new FolderBrowserDialog();
            result.SelectedPath = _projectDir;


            if (result.ShowDialog() == DialogResult.OK)
            {
                string saveFolder = result.SelectedPath;
                result.Dispose();

                if (downloadAllInspectionsWorker.IsBusy)
                {
                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    LogUtilities.PrintLogMessage("downloadAllInspectionsWorker busy.");
                    return;
                }

                workerWindowMessage = workerWindow_message89;
                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);

                resetTimer.Interval = 30000;
                resetTimer.Start();
                downloadAllInspectionsWorker.RunWorkerAsync((object)saveFolder);
            }

        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call and forwards the percentage to
        /// workerWindow.
        /// </summary>
        private void downloadAllInspectionsWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            workerWindow.ProgressValue = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends. It always stops the timer and re-enables the
        /// menu, the toolbar and step 1. It shows a message only when the run ended without an
        /// exception and without cancellation.
        /// </summary>
        private void downloadAllInspectionsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            resetTimer.Stop();
            menuStrip1.Enabled = true;
            toolStrip1.Enabled = true;
            stepsPanel1.SetStepEnabled(1, true);

            if (e.Error == null && e.Cancelled == false)
            {
                // The result is the int returned by DownloadAllInspections, boxed as an object.
                // Zero means every dump succeeded.
                int result = (int)e.Result;


                if (result == 0 /*0-no Error*/)
                {
                    string msg = workerWindow.Message + "\n" + workerWindow_message0 + "\n\n";
                    msg += workerWindow_message90;
                    DisplayMessage((int)LogMessageType.INFO_MSG, msg, true);
                }
                else
                {
                    // Any non-zero result, which is 3 when a dump fails, is reported as an error
                    // after the worker window's last message.
                    string msg2 = workerWindow.Message + "\n" + workerWindow_message90b;
                    DisplayMessage((int)LogMessageType.ERROR_MSG, msg2, true);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. If DownloadAllInspections throws, the exception reaches
        /// RunWorkerCompleted as e.Error.
        /// </summary>
        private void downloadAllInspectionsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            string saveFolder = (string)e.Argument;

            e.Result = DownloadAllInspections(saveFolder, bw);
        }

        /// <summary>
        /// Dumps every active slot to saveFolder and returns 0 on success, or 3 at the first failed
        /// dump, which stops the loop at once.
        /// </summary>
        private object DownloadAllInspections(string saveFolder, BackgroundWorker bw)
        {
            Console.WriteLine("Inside DownloadAllInspections");
            int result = 0;
            int progressCounter = 0;
            object[] inspStatus = svsConnManager.GetInspStatus();
            string inspExt = ".svs2";
            // The extension depends on the first character of the bytestream version derived from
            // _fwVersion: '3', '4' or '5' gives ".svs2", and anything else gives ".svs".
            string bytestreamVersion = Versions.GetBytestreamVersionFromFwVersion(_fwVersion);

            if (bytestreamVersion[0].Equals('5') ||
                bytestreamVersion[0].Equals('4') ||
                bytestreamVersion[0].Equals('3'))
            {
                inspExt = ".svs2";
            }
            else
            {
                inspExt = ".svs";
            }

            // Integer division makes the progress steps whole numbers, so the total can stay below
            // 100. With 3 slots each step is 33 and the last report is 99; with 7 slots it is 14
            // each, ending at 98. A zero-length status array makes this division throw.
            int progressStep = 100 / inspStatus.Length;
            for (int i = 0; i < inspStatus.Length; i++)
            {
                // Only slots whose status converts to 1 or 49 are dumped. Other slots are skipped
                // but still advance the progress.
                if (Convert.ToInt32(inspStatus[i]) == 1 || Convert.ToInt32(inspStatus[i]) == 49)
                {
                    // The file name is built from the slot number, starting at 1, and a cleaned
                    // inspection name. For example, slot index 0 named "A/B" becomes "SLOT_1_A_B"
                    // plus the extension. A null name adds nothing, giving "SLOT_1_".
                    string inspName = GetInspFileName(svsConnManager.GetInspName(Convert.ToInt32(i)));
                    if (DumpInspection(i, saveFolder + @"\SLOT_" + (i + 1).ToString() + "_" + inspName + inspExt) == false)
                    {
                        result = 3;
                        break;
                    }
                }

                // This step is skipped when a dump fails, because the break comes first. The bar
                // then stops at the last slot that was reported.
                progressCounter = progressCounter + progressStep;
                bw.ReportProgress(progressCounter);
            }

            return result;
        }

        /// <summary>
        /// Replaces each character that the platform forbids in file names with '_', keeping the
        /// length the same. A null name is returned as null.
        /// </summary>
        private static string GetInspFileName(string inspName)
        {
            if (inspName == null) return inspName;
            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = inspName.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0) chars[i] = '_';
            }
            return new string(chars);
        }
        #endregion

        /// <summary>
        /// Disposes the designer-created components only when called from Dispose(), not from a
        /// finalizer, and then lets the base Form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
