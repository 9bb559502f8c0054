/*
 * Turns a RichTextBox into a command console: the user types after a prompt, Enter sends the line
 * through UserEvent as SEND_MESSAGE, and AddAnswer prints the reply and a new prompt. The box is
 * never edited in place; it is rebuilt from the RTF string _fUpperText plus a closing brace after
 * each change. _minPosition marks where editable input begins, and the key handlers restore the
 * text when a key would reach earlier output.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using System.Collections.Specialized;


namespace LayoutEFbis
{
	public class ConsolePanel : System.Windows.Forms.UserControl
	{	
		public  event UserEventHandler UserEvent;
		
		private string _message;
		private string _answer;
		
		private string _sensorName = "Sensor: ";
		private int _minPosition = 6;
		/// <summary>
		/// Length of _fUpperText before the current prompt was appended, so SetSensorName can cut
		/// the prompt off and replace it.
		/// </summary>
		private int _fLenght;
		private int _messageCounter;
		
		private StringCollection messages = new StringCollection();

		/// <summary>
		/// RTF preamble whose color table is indexed by the color strings below; _end closes the
		/// group it opens on every render.
		/// </summary>
		private string _header = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1040{\\fonttbl{\\f0\u000cswiss\\fprq2\\fcharset0 Tahoma;}}{\\colortbl ;\\red224\\green235\\blue243;\\red0\\green255\\blue0;\\red255\\green0\\blue0;}\\b\\f0\\fs18";

		private string _defaultColor = "\\cf1";
		private string _red = "\\cf3";
		private string _green = "\\cf2";
		private string _end = "}";
		private string _fUpperText = "";
		/// <summary>
		/// Snapshot of the text right after the last prompt written by AddAnswer; history recall
		/// appends to it, discarding any typed input.
		/// </summary>
		private string _fOldText=""; 

		private IContainer components;
		private RichTextBox richTextBox1;
		private TableLayoutPanel tableLayoutPanel1;
	
		public ConsolePanel()
		{
			InitializeComponent();
			_fUpperText = _header;
			_fLenght = _fUpperText.Length;
			_minPosition = richTextBox1.TextLength;
			
		}
		
		public virtual void ActivateUserEvent(UserEventArgs eventArgs)
		{
			if (UserEvent != null)
			{
				UserEvent(this, eventArgs);
			}
		}
		
		/// <summary>
		/// Moving the caret to the end on every selection change keeps clicks or arrow keys from
		/// placing it inside earlier output.
		/// </summary>
		private void richTextBox1_SelectionChanged(object sender, EventArgs e)
		{
			richTextBox1.SelectionStart = richTextBox1.TextLength;
			
			if(richTextBox1.TextLength >= _minPosition)
			{
				int currentLine = richTextBox1.Lines.Length;
			
				if(richTextBox1.SelectionStart < _minPosition)
				{
					richTextBox1.SelectionStart = _minPosition;
				}
			}
		}
		
		public void AddAnswer(string text)
		{	
			if(this.InvokeRequired)
			{
				AddAnswerCallBack d = new AddAnswerCallBack(this.AddAnswer);
				this.Invoke(d, new object[] { text });
			}
			else
			{				
				if(text != null)
				{
					// Newlines become RTF paragraph breaks and nulls are dropped; a reply
					// "OK&done" prints "done" in green, an "ERR&" reply prints in red, anything
					// else in the default color.
					_answer= text.Replace("\n"," \\par ").Replace("\0","");
					if(_answer.StartsWith("OK&"))
					{
						string answer =_answer.Substring(3);
						_fUpperText = _fUpperText + " \\par" + _green + " " + answer + " \\par";
					}
					else if(_answer.StartsWith("ERR&"))
					{
						string answer =_answer.Substring(4);
						_fUpperText = _fUpperText + " \\par" + _red + " " + answer + " \\par";
					}
					else
					{
						_fUpperText = _fUpperText + " \\par" + _defaultColor + " " + _answer + " \\par"; 
					}
				}
				
				_fLenght = _fUpperText.Length;
				_fUpperText = _fUpperText + _defaultColor + _sensorName; 
				richTextBox1.Rtf = _fUpperText + _end;
				
				_fOldText = _fUpperText;
				_minPosition = richTextBox1.TextLength;
			}	
		}
		
		public void SetSensorName(string name)
		{
			if(name != null)
			{
				string[] vars = name.Split(new char[]{'&'});
			
				if( (vars.Length > 1) && !_sensorName.Equals(vars[1]))
				{
					// Cuts back to the end of the last answer, dropping the old prompt and any
					// text typed after it.
					_fUpperText = _fUpperText.Substring(0, _fLenght);
					_sensorName = vars[1]+": ";
					_fUpperText = _fUpperText + _defaultColor + " " +_sensorName; 
					richTextBox1.Rtf = _fUpperText + _end;
					_minPosition = richTextBox1.TextLength;
				}
			}
		}
		
		private void sendMessage(object sender, EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs((int)UserEvents.SEND_MESSAGE, 0, _message));
		}
		
		public void Clear()
		{
			_fUpperText = _header; 
                        _fLenght = _fUpperText.Length;
			_fUpperText= _fUpperText + _defaultColor + " " + _sensorName; 
			richTextBox1.Rtf = _fUpperText + _end;
			_minPosition = richTextBox1.TextLength;
			richTextBox1.SelectionStart = _minPosition;
			_messageCounter = 0;
			messages.Clear();
		}
		
		public void Save()
		{
			string s;

			SaveFileDialog saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter = "Text Files(*.txt)|*.txt";
  			saveFileDialog1.Title = "Save";
  			saveFileDialog1.FileName = "Log.txt";
			
                	if ( saveFileDialog1.ShowDialog() == DialogResult.OK )
			{
				s = saveFileDialog1.FileName;
				FileStream fs;
			
				try 
				{
					fs = new FileStream(s, FileMode.Create, FileAccess.Write);
					StreamWriter sw = new StreamWriter(fs);
				
					// The last line is skipped because it holds the current prompt; write errors
					// are logged and not rethrown.
					for (int i=0; i < richTextBox1.Lines.Length - 1; i++)
					{
						sw.WriteLine(richTextBox1.Lines[i]);
					}
				
					sw.Close();
					fs.Close();
				}
				catch(Exception e)
				{
					LogUtilities.PrintLogMessage(e);
					Console.WriteLine("Eccezione in scrittura file: " + e.Message);
				}
			}
		}
		
		private void richTextBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
               		if(e.KeyChar == '\r') //chiamo la send command
               		{		
				// Takes the line before the last and strips the prompt by its length, so it relies
				// on that line starting with the current prompt.
				_message = richTextBox1.Lines[richTextBox1.Lines.Length - 2].Substring(_sensorName.Length);
				messages.Add(_message);		
		   		_messageCounter = messages.Count;

				// A non-empty line gets its next prompt only when AddAnswer is called with the
				// reply; an empty line gets one at once.
				if(_message.Length > 0)
				{
					sendMessage(sender,e);
				}
				else
				{
					_fUpperText = _fUpperText + " \\par "+ _defaultColor + _sensorName;
					richTextBox1.Rtf = _fUpperText + _end;
					_minPosition = richTextBox1.TextLength;
				}
					e.Handled=true;
				
               		}
               		else if(e.KeyChar==8)
               		{
				// At the prompt boundary the unchanged text is re-rendered to undo the key;
				// further right the box deletes the character and the RTF source drops its last
				// character to match.
				if(richTextBox1.SelectionStart <= _minPosition)
				{
					richTextBox1.Rtf = _fUpperText + _end;
					e.Handled=true;
				}
				else
				{
                			_fUpperText=_fUpperText.Substring(0,_fUpperText.Length-1);
				}
               		}
               		else
               		{
                   		// Typed characters go into the RTF source in upper case, so 'a' becomes
                   		// 'A', and the box is re-rendered instead of inserting the key.
                   		_fUpperText+= e.KeyChar.ToString().ToUpper();
                   		richTextBox1.Rtf = _fUpperText + _end;
                   		e.Handled=true;
               		}
			richTextBox1.SelectionStart = richTextBox1.TextLength;
		}
		
		public  void textBoxFocused ()
		{
			richTextBox1.Focus();
			richTextBox1.SelectionStart = richTextBox1.TextLength;
		}
	
		private void richTextBox1_KeyUp(object sender, KeyEventArgs e)
		{
			// Both branches re-render from _fUpperText, so any text the Delete key removed is
			// restored.
			if(e.KeyData == Keys.Delete)
			{
			    if(richTextBox1.SelectionStart < _minPosition)
			    {
			       richTextBox1.Rtf = _fUpperText + _end;
			       e.Handled = true;
			    }
			    else
			    {
			       richTextBox1.Rtf = _fUpperText + _end;
			    }
			}
			
			if(e.KeyData == Keys.Up)
			{
				// Clamped at 0; with three entries and the counter at 3 after Enter, Up shows
				// entry 2, then 1, then stays at 0.
				_messageCounter--;
				if(_messageCounter < 0)
				{
					_messageCounter = 0;
				}
				
				if(messages.Count > 0)
				{
					_fUpperText = _fOldText + messages[_messageCounter];
					richTextBox1.Rtf = _fUpperText + _end;	
 					richTextBox1.SelectionStart = richTextBox1.TextLength;
				}
			}
			
			if(e.KeyData == Keys.Down)
			{
				_messageCounter++;
				if(_messageCounter >= messages.Count)
				{
					_messageCounter = messages.Count - 1;
				}		
				if(messages.Count > 0)
				{
					_fUpperText = _fOldText + messages[_messageCounter];
					richTextBox1.Rtf = _fUpperText + _end;
					richTextBox1.SelectionStart = richTextBox1.TextLength;
				}
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.richTextBox1 = new RichTextBox();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			
			this.richTextBox1.BackColor = Color.Black;
			this.richTextBox1.BorderStyle = BorderStyle.None;
			this.richTextBox1.Cursor = Cursors.Arrow;
			this.richTextBox1.Dock = DockStyle.Fill;
			this.richTextBox1.Location = new Point(0, 0);
			this.richTextBox1.Margin = new Padding(0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Vertical;
			this.richTextBox1.Size = new Size(640, 480);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.TabStop = false;
			this.richTextBox1.Text = "";
			this.richTextBox1.SelectionChanged += new EventHandler(this.richTextBox1_SelectionChanged);
			this.richTextBox1.KeyPress += new KeyPressEventHandler(this.richTextBox1_KeyPress);
			this.richTextBox1.KeyUp += new KeyEventHandler(this.richTextBox1_KeyUp);
			
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.richTextBox1, 0, 0);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Margin = new Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new Size(640, 480);
			this.tableLayoutPanel1.TabIndex = 2;
			
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Margin = new Padding(0);
			this.Name = "ConsolePanel";
			this.Size = new Size(640, 480);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private delegate void AddAnswerCallBack(string text);
		
		public delegate void UserEventHandler(object sender, UserEventArgs se);
	}
}
