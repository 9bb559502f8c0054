using CustomSteps.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WPFResourceLibrary.Shared;

namespace CustomSteps
{
  /// <summary>
  /// Hosts the step indicator (panel1), the two ImageComboBox lists and customButton4; the parent
  /// drives it through the public properties and methods and listens on StepEvent. The
  /// ImageComboBoxItem fields are not created by InitializeComponent but afterwards in the
  /// constructor, so the layout and the item lists are set up in two passes.
  /// </summary>
  public class ConfigurationStep2 : UserControl
  {
    /// <summary>
    /// True once the indicator has been clicked or StepSelected was set to true; it makes the step
    /// show step2sel instead of step2attivo and stops panel1_MouseUp from raising the selection
    /// event a second time.
    /// </summary>
    private bool _selected = false;
    /// <summary>
    /// Set by panel1_MouseDown when a press lands outside the indicator's shape; the next
    /// panel1_MouseUp consumes and clears it, so that press never selects the step.
    /// </summary>
    private bool _returned = false;
    /// <summary>
    /// Chooses which item arrays the two lists show: 0, 1, 2, 3, 4 and 255 each have their own
    /// arrays, and any other value falls back to the Basic arrays whenever a list is filled.
    /// </summary>
    private int _modelType = 0;
    private bool _enabled = true;
    /// <summary>
    /// Second selector, read for model 2 (tool list only) and model 255 (both lists); for model 2,
    /// menus 0 and 1 share toolItemCollectionId, for model 255 menu 0 picks the _13 arrays and menu
    /// 1 the _14 arrays, and 2 or any other value picks the _15 arrays. Changing it refills nothing
    /// by itself.
    /// </summary>
    private int _menuType = 2;
    /// <summary>
    /// Last value given to OutputsButtonEnabled; StepEnabled combines it with _enabled whenever it
    /// re-enables customButton4.
    /// </summary>
    private bool _outputButtonEnabled = false;
    /// <summary>
    /// Every locator array ends with imageComboBoxItem21, the "NONE" entry, and the code reaches it
    /// as Length - 1; a new locator item therefore has to go before that last entry.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionBasic;
    /// <summary>
    /// SetToolComboBoxIndex holds hard-coded positions into the tool arrays, so reordering or
    /// inserting items in any of them means updating its table as well.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionBasic;
    /// <summary>
    /// Basic locators plus imageComboBoxItem18 at position 2, the position SetLocatorComboBoxIndex
    /// uses for ToolType.Pattern.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionAdv;
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionAdv;
    /// <summary>
    /// Used for model 2 whatever the menu type is.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionId;
    /// <summary>
    /// Model 2 tool list for menus 0 and 1; toolItemCollectionId_15 inserts imageComboBoxItem32 at
    /// position 2, which moves imageComboBoxItem8 from 2 to 3.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionId;
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionId_15;
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionSVS1;
    /// <summary>
    /// Model 3 tool list; its order differs from Basic, so the same item sits elsewhere, e.g.
    /// imageComboBoxItem7 is at 5 here and at 2 in Basic.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionSVS1;
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionDmx;
    /// <summary>
    /// Model 4 offers a single tool, imageComboBoxItem22 at position 0.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionDmx;
    /// <summary>
    /// Model 255 menu 2 list and the superset of every locator array; its order fixes the positions
    /// 3 to 6 that SetLocatorComboBoxIndex uses for the Pro-only locator types.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionPro_15;
    /// <summary>
    /// Pro_15 without imageComboBoxItem33, so the NONE entry moves from 7 to 6.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionPro_14;
    /// <summary>
    /// Four entries, with the NONE entry at position 3.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] locatorItemCollectionPro_13;
    /// <summary>
    /// Thirteen items and the superset of every tool array: positions 0 to 6 match Basic, 7 and 8
    /// hold items 28 and 24, 9 to 11 items 23, 22 and 32, and 12 holds imageComboBoxItem8.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionPro_15;
    /// <summary>
    /// Pro_15 without imageComboBoxItem32, so imageComboBoxItem8 moves from 12 to 11.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionPro_14;
    /// <summary>
    /// Ten items; after the Basic seven come imageComboBoxItem8, 22 and 23, the reverse of their
    /// order in the newer Pro arrays, which is why SetToolComboBoxIndex has menu 0 special cases.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem[] toolItemCollectionPro_13;
    /// <summary>
    /// The items' designer texts, kept as resource keys so a culture change does not alter them.
    /// </summary>
    private Dictionary<ImageComboBox.ImageComboBoxItem, string> itemKeyTexts = new Dictionary<ImageComboBox.ImageComboBoxItem, string>();
    /// <summary>
    /// Resource manager for the "CustomSteps.Labels.ConfigurationStep2.culture" base name; it
    /// supplies label and item texts as well as the strings sent with StepEvent, and UpdateCulture
    /// creates a new one on each culture change.
    /// </summary>
    private System.Resources.ResourceManager rm;
    /// <summary>
    /// Culture passed to every rm.GetString call; the constructor replaces this initial
    /// CurrentCulture with "en", and afterwards only the Culture property changes it.
    /// </summary>
    System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
    /// <summary>
    /// Raised by SetToolComboBoxIndex before a programmatic change; the next
    /// comboBox2_SelectedIndexChanged call clears it instead of raising StepEvent. If no such call
    /// follows, it stays set and the next user pick is consumed by it.
    /// </summary>
    private bool _updatingToolSelection = false;
    /// <summary>
    /// Locator counterpart of _updatingToolSelection, raised by SetLocatorComboBoxIndex and cleared
    /// by the next imageComboBox3_SelectedIndexChanged call.
    /// </summary>
    private bool _updatingLocatorSelection = false;

    #region Private properties

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    /// <summary>
    /// Step indicator; its BackgroundImage is switched among step2disattivo, step2attivo, step2sel
    /// and step2premuto to show the step's state.
    /// </summary>
    private System.Windows.Forms.Panel panel1;
    /// <summary>
    /// Digit for the step; Etichetta reads and writes its text.
    /// </summary>
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// Fills panel1 and so receives the mouse input over the indicator, which is why the
    /// constructor attaches the panel1_ mouse handlers to it.
    /// </summary>
    private TableLayoutPanel tableLayoutPanel2;
    private TableLayoutPanel tableLayoutPanel3;
    /// <summary>
    /// Its control collection is what StepControls hands out.
    /// </summary>
    private Panel panel2;
    /// <summary>
    /// Locator list, placed in the row under label4.
    /// </summary>
    private ImageComboBox.ImageComboBox imageComboBox3;
    /// <summary>
    /// Shared by both lists; an item's ImageIndex selects its icon by position, e.g. 16 is the
    /// image keyed "qrcode_16x16.png".
    /// </summary>
    private ImageList imageList1;
    /// <summary>
    /// Step title, set from the "label2" resource by UpdateCulture.
    /// </summary>
    private Label label2;
    /// <summary>
    /// All the item fields are created and configured in the constructor; UpdateCulture renames
    /// them and then refills the lists from the arrays.
    /// </summary>
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem1;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem2;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem3;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem4;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem5;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem6;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem7;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem8;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem9;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem10;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem11;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem12;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem13;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem14;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem15;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem16;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem17;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem18;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem19;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem20;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem21;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem22;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem23;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem24;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem25;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem26;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem27;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem28;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem30;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem31;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem32;
    private ImageComboBox.ImageComboBoxItem imageComboBoxItem33;
    /// <summary>
    /// Five rows, top to bottom: label4, imageComboBox3, label5, imageComboBox2 and customButton4.
    /// </summary>
    private TableLayoutPanel tableLayoutPanel4;
    private Label label5;
    private Label label4;
    /// <summary>
    /// Output Setup button; it starts disabled, raises StepEvent with codes (3, 2) and is enabled
    /// only through OutputsButtonEnabled and StepEnabled.
    /// </summary>
    private DotNetSkin.SkinControls.SkinButton customButton4;
    /// <summary>
    /// Tool list, in the row under label5; both lists use the DropDownList style, so the user can
    /// only pick existing items.
    /// </summary>
    private ImageComboBox.ImageComboBox imageComboBox2;
    #endregion

    #region Custom

    /// <summary>
    /// Constructor.
    /// </summary>
    public ConfigurationStep2()
    {
      // Import the Form Graphics
      InitializeComponent();
      // Import the localized strings
      rm = new System.Resources.ResourceManager("CustomSteps.Labels.ConfigurationStep2.culture", this.GetType().Assembly);
      // Pins lookups to "en"; the item texts keep their values from the constructor because
      // UpdateCulture only runs when the Culture property is set.
      culture = new System.Globalization.CultureInfo("en");

      // Every item must be created here before the arrays below are built, otherwise those arrays
      // would hold null references.
      this.imageComboBoxItem1 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem2 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem3 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem4 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem5 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem6 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem7 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem8 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem9 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem10 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem11 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem12 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem13 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem14 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem15 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem16 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem17 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem18 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem19 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem20 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem21 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem22 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem23 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem24 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem25 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem26 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem27 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem28 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem30 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem31 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem32 = new ImageComboBox.ImageComboBoxItem();
      this.imageComboBoxItem33 = new ImageComboBox.ImageComboBoxItem();

      //
      // imageComboBoxItem9
      //
      this.imageComboBoxItem9.Font = null;
      // Each item sets the string Image and the int ImageIndex to the same number, or "(none)"
      // together with -1.
      this.imageComboBoxItem9.Image = "(none)";
      this.imageComboBoxItem9.ImageIndex = -1;
      this.imageComboBoxItem9.IndentLevel = 0;
      this.imageComboBoxItem9.Item = null;
      this.imageComboBoxItem9.Text = "Hardware Rising";
      //
      // imageComboBoxItem10
      //
      this.imageComboBoxItem10.Font = null;
      this.imageComboBoxItem10.Image = "(none)";
      this.imageComboBoxItem10.ImageIndex = -1;
      this.imageComboBoxItem10.IndentLevel = 0;
      this.imageComboBoxItem10.Item = null;
      this.imageComboBoxItem10.Text = "Continuous";

      //
      // imageComboBoxItem20
      //
      this.imageComboBoxItem20.Font = null;
      this.imageComboBoxItem20.Image = "(none)";
      this.imageComboBoxItem20.ImageIndex = -1;
      this.imageComboBoxItem20.IndentLevel = 0;
      this.imageComboBoxItem20.Item = null;
      this.imageComboBoxItem20.Text = "Hardware Falling";
      //
      // imageComboBoxItem22
      //
      this.imageComboBoxItem22.Font = null;
      // Index 9 in imageList1 is keyed "datamatrix_16x16.png"; items 22 and 30 share it.
      this.imageComboBoxItem22.Image = "9";
      this.imageComboBoxItem22.ImageIndex = 9;
      this.imageComboBoxItem22.IndentLevel = 0;
      this.imageComboBoxItem22.Item = null;
      this.imageComboBoxItem22.Text = "MatrixReader";
      //
      // imageComboBoxItem23
      //
      this.imageComboBoxItem23.Font = null;
      this.imageComboBoxItem23.Image = "8";
      this.imageComboBoxItem23.ImageIndex = 8;
      this.imageComboBoxItem23.IndentLevel = 0;
      this.imageComboBoxItem23.Item = null;
      // Picked from the tool list, this text becomes the resource key "BarcodeReader".
      this.imageComboBoxItem23.Text = "BarcodeReader";
      //
      // imageComboBoxItem30
      //
      this.imageComboBoxItem30.Font = null;
      this.imageComboBoxItem30.Image = "9";
      this.imageComboBoxItem30.ImageIndex = 9;
      this.imageComboBoxItem30.IndentLevel = 0;
      this.imageComboBoxItem30.Item = null;
      // Picked from the locator list, this item yields the resource key "MatrixLOCATOR".
      this.imageComboBoxItem30.Text = "Matrix";
      //
      // imageComboBoxItem31
      //
      this.imageComboBoxItem31.Font = null;
      this.imageComboBoxItem31.Image = "8";
      this.imageComboBoxItem31.ImageIndex = 8;
      this.imageComboBoxItem31.IndentLevel = 0;
      this.imageComboBoxItem31.Item = null;
      this.imageComboBoxItem31.Text = "Barcode";
      //
      // imageComboBoxItem32
      //
      this.imageComboBoxItem32.Font = null;
      this.imageComboBoxItem32.Image = "16";
      this.imageComboBoxItem32.ImageIndex = 16;
      this.imageComboBoxItem32.IndentLevel = 0;
      this.imageComboBoxItem32.Item = null;
      // Items 32 and 33 share text and icon, but 32 goes into tool arrays and 33 into the Pro_15
      // locator array, so each list has its own object and its own dictionary entry.
      this.imageComboBoxItem32.Text = "QRCode";
      //
      // imageComboBoxItem33
      //
      this.imageComboBoxItem33.Font = null;
      this.imageComboBoxItem33.Image = "16";
      this.imageComboBoxItem33.ImageIndex = 16;
      this.imageComboBoxItem33.IndentLevel = 0;
      this.imageComboBoxItem33.Item = null;
      this.imageComboBoxItem33.Text = "QRCode";


      // 
      // imageComboBoxItem1
      // 
      this.imageComboBoxItem1.Font = null;
      this.imageComboBoxItem1.Image = "0";
      this.imageComboBoxItem1.ImageIndex = 0;
      this.imageComboBoxItem1.IndentLevel = 0;
      this.imageComboBoxItem1.Item = null;
      // Picked from the tool list, this item yields the key "Brightness"; its icon is entry 0,
      // "brightness_16x16.png".
      this.imageComboBoxItem1.Text = "Brightness";
      // 
      // imageComboBoxItem2
      // 
      this.imageComboBoxItem2.Font = null;
      this.imageComboBoxItem2.Image = "1";
      this.imageComboBoxItem2.ImageIndex = 1;
      this.imageComboBoxItem2.IndentLevel = 0;
      this.imageComboBoxItem2.Item = null;
      this.imageComboBoxItem2.Text = "Contrast";
      // 
      // imageComboBoxItem3
      // 
      this.imageComboBoxItem3.Font = null;
      this.imageComboBoxItem3.Image = "2";
      this.imageComboBoxItem3.ImageIndex = 2;
      this.imageComboBoxItem3.IndentLevel = 0;
      this.imageComboBoxItem3.Item = null;
      // The space matters: the tool handler splits on it and joins the parts, so this item's key
      // is "ContourMatch".
      this.imageComboBoxItem3.Text = "Contour Match";
      // 
      // imageComboBoxItem4
      // 
      this.imageComboBoxItem4.Font = null;
      this.imageComboBoxItem4.Image = "3";
      this.imageComboBoxItem4.ImageIndex = 3;
      this.imageComboBoxItem4.IndentLevel = 0;
      this.imageComboBoxItem4.Item = null;
      this.imageComboBoxItem4.Text = "Edge Count";
      // 
      // imageComboBoxItem5
      // 
      this.imageComboBoxItem5.Font = null;
      this.imageComboBoxItem5.Image = "4";
      this.imageComboBoxItem5.ImageIndex = 4;
      this.imageComboBoxItem5.IndentLevel = 0;
      this.imageComboBoxItem5.Item = null;
      this.imageComboBoxItem5.Text = "Width";
      // 
      // imageComboBoxItem6
      // 
      this.imageComboBoxItem6.Font = null;
      this.imageComboBoxItem6.Image = "6";
      this.imageComboBoxItem6.ImageIndex = 6;
      this.imageComboBoxItem6.IndentLevel = 0;
      this.imageComboBoxItem6.Item = null;
      // Icon 6 is "patternmatch_16x16.png" while imageComboBoxItem7 uses 5, "position_16x16.png";
      // icon numbers do not follow item numbers.
      this.imageComboBoxItem6.Text = "Pattern Match";
      // 
      // imageComboBoxItem7
      // 
      this.imageComboBoxItem7.Font = null;
      this.imageComboBoxItem7.Image = "5";
      this.imageComboBoxItem7.ImageIndex = 5;
      this.imageComboBoxItem7.IndentLevel = 0;
      this.imageComboBoxItem7.Item = null;
      this.imageComboBoxItem7.Text = "Position";
      // 
      // imageComboBoxItem8
      // 
      this.imageComboBoxItem8.Font = null;
      this.imageComboBoxItem8.Image = "7";
      this.imageComboBoxItem8.ImageIndex = 7;
      this.imageComboBoxItem8.IndentLevel = 0;
      this.imageComboBoxItem8.Item = null;
      // Icon 7 is keyed "ocv_16x16.png"; this item appears in the Id, SVS1 and every Pro tool
      // array.
      this.imageComboBoxItem8.Text = "OCV";
      // 
      // imageComboBoxItem19
      // 
      this.imageComboBoxItem19.Font = null;
      this.imageComboBoxItem19.Image = "10";
      this.imageComboBoxItem19.ImageIndex = 10;
      this.imageComboBoxItem19.IndentLevel = 0;
      this.imageComboBoxItem19.Item = null;
      this.imageComboBoxItem19.Text = "Gmc Pattern Match";
      //
      // imageComboBoxItem24
      //
      this.imageComboBoxItem24.Font = null;
      this.imageComboBoxItem24.Image = "15";
      this.imageComboBoxItem24.ImageIndex = 15;
      this.imageComboBoxItem24.IndentLevel = 0;
      this.imageComboBoxItem24.Item = null;
      // Key when picked: "AdvContourMatch"; it is only in the Pro_14 and Pro_15 tool arrays, at
      // position 8.
      this.imageComboBoxItem24.Text = "Adv Contour Match";
      //
      // imageComboBoxItem25
      //
      this.imageComboBoxItem25.Font = null;
      this.imageComboBoxItem25.Image = "10";
      this.imageComboBoxItem25.ImageIndex = 10;
      this.imageComboBoxItem25.IndentLevel = 0;
      this.imageComboBoxItem25.Item = null;
      this.imageComboBoxItem25.Text = "Template Match";
      //
      // imageComboBoxItem28
      //
      this.imageComboBoxItem28.Font = null;
      this.imageComboBoxItem28.Image = "13";
      this.imageComboBoxItem28.ImageIndex = 13;
      this.imageComboBoxItem28.IndentLevel = 0;
      this.imageComboBoxItem28.Item = null;
      // Key when picked: "AdvContourCounter"; it sits at position 7 in the Pro_14 and Pro_15 tool
      // arrays.
      this.imageComboBoxItem28.Text = "Adv Contour Counter";

      // Positions by item text: 0 Brightness, 1 Contrast, 2 Position, 3 Width, 4 Edge Count, 5
      // Pattern Match, 6 Contour Match; SetToolComboBoxIndex relies on these numbers.
      this.toolItemCollectionBasic = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem1,

        this.imageComboBoxItem2,

        this.imageComboBoxItem7,

        this.imageComboBoxItem5,

        this.imageComboBoxItem4,

        this.imageComboBoxItem6,

        this.imageComboBoxItem3
                                                                           };

      // Same order as Basic, so the Adv cases in SetToolComboBoxIndex repeat the Basic numbers.
      this.toolItemCollectionAdv = new ImageComboBox.ImageComboBoxItem[] {
                                                                           this.imageComboBoxItem1,

        this.imageComboBoxItem2,

        this.imageComboBoxItem7,

        this.imageComboBoxItem5,

        this.imageComboBoxItem4,

        this.imageComboBoxItem6,

        this.imageComboBoxItem3
                                                                         };

      // Positions: 0 BarcodeReader, 1 MatrixReader, 2 QRCode, 3 OCV.
      this.toolItemCollectionId_15 = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem23,

        this.imageComboBoxItem22,

                                                                             this.imageComboBoxItem32,

        this.imageComboBoxItem8
                                                                           };

      // Positions: 0 BarcodeReader, 1 MatrixReader, 2 OCV.
      this.toolItemCollectionId = new ImageComboBox.ImageComboBoxItem[] {
                                                                          this.imageComboBoxItem23,

        this.imageComboBoxItem22,

        this.imageComboBoxItem8
                                                                        };

      // Positions: 0 Brightness, 1 Contrast, 2 Edge Count, 3 Width, 4 Pattern Match, 5 Position, 6
      // OCV.
      this.toolItemCollectionSVS1 = new ImageComboBox.ImageComboBoxItem[] {
                                                                            this.imageComboBoxItem1,

        this.imageComboBoxItem2,

        this.imageComboBoxItem4,

        this.imageComboBoxItem5,

        this.imageComboBoxItem6,

        this.imageComboBoxItem7,

        this.imageComboBoxItem8
                                                                          };

      this.toolItemCollectionDmx = new ImageComboBox.ImageComboBoxItem[] {
                                                                          this.imageComboBoxItem22
                                                                        };

      // Positions 0 to 6 as in Basic, then 7 Adv Contour Counter, 8 Adv Contour Match, 9
      // BarcodeReader, 10 MatrixReader, 11 QRCode, 12 OCV.
      this.toolItemCollectionPro_15 = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem1,

        this.imageComboBoxItem2,

        this.imageComboBoxItem7,

        this.imageComboBoxItem5,

        this.imageComboBoxItem4,

        this.imageComboBoxItem6,

        this.imageComboBoxItem3,
        this.imageComboBoxItem28,
        this.imageComboBoxItem24,

        this.imageComboBoxItem23,

        this.imageComboBoxItem22,

        this.imageComboBoxItem32,

        this.imageComboBoxItem8
                                                                           };

      // Like Pro_15 up to position 10, then 11 OCV; twelve items in all.
      this.toolItemCollectionPro_14 = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem1,

        this.imageComboBoxItem2,

        this.imageComboBoxItem7,

        this.imageComboBoxItem5,

        this.imageComboBoxItem4,

        this.imageComboBoxItem6,

        this.imageComboBoxItem3,
        this.imageComboBoxItem28,
        this.imageComboBoxItem24,

        this.imageComboBoxItem23,

        this.imageComboBoxItem22,

        this.imageComboBoxItem8
                                                                           };

      // Positions 0 to 6 as in Basic, then 7 OCV, 8 MatrixReader, 9 BarcodeReader.
      this.toolItemCollectionPro_13 = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem1,

        this.imageComboBoxItem2,

        this.imageComboBoxItem7,

        this.imageComboBoxItem5,

        this.imageComboBoxItem4,

        this.imageComboBoxItem6,

        this.imageComboBoxItem3,

        this.imageComboBoxItem8,

        this.imageComboBoxItem22,

        this.imageComboBoxItem23
                                                                           };

      // The tool list shows the Basic tools from construction until ModelType or a refill method
      // replaces them.
      this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
      // Locator items 11 and 12 repeat the texts and icons of tool items 7 and 6 as separate
      // objects, so each gets its own entry in itemKeyTexts.
      this.imageComboBoxItem11.Font = null;
      this.imageComboBoxItem11.Image = "5";
      this.imageComboBoxItem11.ImageIndex = 5;
      this.imageComboBoxItem11.IndentLevel = 0;
      this.imageComboBoxItem11.Item = null;
      this.imageComboBoxItem11.Text = "Position";
      // 
      // imageComboBoxItem12
      // 
      this.imageComboBoxItem12.Font = null;
      this.imageComboBoxItem12.Image = "6";
      this.imageComboBoxItem12.ImageIndex = 6;
      this.imageComboBoxItem12.IndentLevel = 0;
      this.imageComboBoxItem12.Item = null;
      this.imageComboBoxItem12.Text = "Pattern Match";
      //
      // imageComboBoxItem26
      //
      this.imageComboBoxItem26.Font = null;
      this.imageComboBoxItem26.Image = "14";
      this.imageComboBoxItem26.ImageIndex = 14;
      this.imageComboBoxItem26.IndentLevel = 0;
      this.imageComboBoxItem26.Item = null;
      // Picked from the locator list, this item yields the key "AdvContourLocatorLOCATOR".
      this.imageComboBoxItem26.Text = "Adv Contour Locator";
      //
      // imageComboBoxItem18
      //
      this.imageComboBoxItem18.Font = null;
      this.imageComboBoxItem18.Image = "10";
      this.imageComboBoxItem18.ImageIndex = 10;
      this.imageComboBoxItem18.IndentLevel = 0;
      this.imageComboBoxItem18.Item = null;
      // Picked from the locator list, this item yields the key "GmcPatternMatchLOCATOR".
      this.imageComboBoxItem18.Text = "Gmc Pattern Match";

      this.imageComboBoxItem27.Font = null;
      this.imageComboBoxItem27.Image = "10";
      this.imageComboBoxItem27.ImageIndex = 10;
      this.imageComboBoxItem27.IndentLevel = 0;
      this.imageComboBoxItem27.Item = null;
      this.imageComboBoxItem27.Text = "Template Match";
      //
      // imageComboBoxItem21
      // (None)
      this.imageComboBoxItem21.Font = null;
      this.imageComboBoxItem21.Image = "(none)";
      this.imageComboBoxItem21.ImageIndex = -1;
      this.imageComboBoxItem21.IndentLevel = 0;
      this.imageComboBoxItem21.Item = null;
      // The NONE entry; in the locator handler its key is "NONELOCATOR", and nothing is raised
      // when that resource is missing or reads "NONE".
      this.imageComboBoxItem21.Text = "NONE";

      // Positions: 0 Position, 1 Pattern Match, 2 NONE.
      this.locatorItemCollectionBasic = new ImageComboBox.ImageComboBoxItem[] {
                                                                                this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem21
                                                                              };

      // Positions: 0 Position, 1 Pattern Match, 2 Gmc Pattern Match, 3 NONE.
      this.locatorItemCollectionAdv = new ImageComboBox.ImageComboBoxItem[] {
                                                                              this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem18,

        this.imageComboBoxItem21
                                                                            };

      // Same three entries as the Basic locators.
      this.locatorItemCollectionId = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem21
                                                                           };

      this.locatorItemCollectionSVS1 = new ImageComboBox.ImageComboBoxItem[] {
                                                                              this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem21
                                                                            };

      this.locatorItemCollectionDmx = new ImageComboBox.ImageComboBoxItem[] {
                                                                             this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem21
                                                                           };

      // Positions: 0 Position, 1 Pattern Match, 2 Gmc Pattern Match, 3 Adv Contour Locator, 4
      // Barcode, 5 Matrix, 6 QRCode, 7 NONE.
      this.locatorItemCollectionPro_15 = new ImageComboBox.ImageComboBoxItem[] {
                                                                                this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem18,

        this.imageComboBoxItem26,
        this.imageComboBoxItem31,
        this.imageComboBoxItem30,
        this.imageComboBoxItem33,
        this.imageComboBoxItem21
                                                                              };

      // Pro_15 without QRCode, so NONE is at position 6 of seven.
      this.locatorItemCollectionPro_14 = new ImageComboBox.ImageComboBoxItem[] {
                                                                                this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem18,

        this.imageComboBoxItem26,
        this.imageComboBoxItem31,
        this.imageComboBoxItem30,
                                                                                 this.imageComboBoxItem21

                                                                              };

      // Positions: 0 Position, 1 Pattern Match, 2 Gmc Pattern Match, 3 NONE.
      this.locatorItemCollectionPro_13 = new ImageComboBox.ImageComboBoxItem[] {
                                                                                this.imageComboBoxItem11,

        this.imageComboBoxItem12,

        this.imageComboBoxItem18,

        this.imageComboBoxItem21
                                                                              };

      // Every item of the other lists is in the Pro_15 lists.
      foreach (ImageComboBox.ImageComboBoxItem item in this.toolItemCollectionPro_15)
        this.itemKeyTexts[item] = item.ToString().Trim();
      // The stored strings are the items' ToString() results taken now, trimmed, before any
      // culture change, and later renames leave them unchanged. A new item added to another array
      // must also be in a Pro_15 array, or the handlers' indexer lookup throws
      // KeyNotFoundException.
      foreach (ImageComboBox.ImageComboBoxItem item in this.locatorItemCollectionPro_15)
        this.itemKeyTexts[item] = item.ToString().Trim();

      // The dictionary is filled before this selection because selecting the last locator can run
      // imageComboBox3_SelectedIndexChanged, which looks the selected item up in it.
      this.imageComboBox3.Items.AddRange(this.locatorItemCollectionBasic);
      this.imageComboBox3.SelectedIndex = this.locatorItemCollectionBasic.Length - 1;

      // Only these two handlers react to the indicator; MouseDown decides whether the press counts
      // and MouseUp acts on it.
      this.tableLayoutPanel2.MouseDown += new MouseEventHandler(panel1_MouseDown);
      this.tableLayoutPanel2.MouseUp += new MouseEventHandler(panel1_MouseUp);
    }

    /// <summary>
    /// Stores the value only; set it before ModelType, or call the Update or Reset methods
    /// afterwards, for the lists to follow it.
    /// </summary>
    public int MenuType
    {
      get { return _menuType; }
      set { _menuType = value; }
    }

    public int ModelType
    {
      get { return _modelType; }
      set
      {
        // Both lists are cleared and refilled at once from the arrays chosen by this value and the
        // current _menuType, discarding any selection.
        _modelType = value;
        imageComboBox2.Items.Clear();
        imageComboBox3.Items.Clear();
        switch (_modelType)
        {
          case 0: // BASIC        
            imageComboBox2.Items.AddRange(toolItemCollectionBasic);
            imageComboBox3.Items.AddRange(locatorItemCollectionBasic);
            // Length - 1 is the NONE entry in every locator array, e.g. index 2 of Basic's three.
            // No update flag is raised here, so the locator handler runs normally for this
            // selection.
            imageComboBox3.SelectedIndex = locatorItemCollectionBasic.Length - 1;
            break;
          case 1:  // ADVANCED
            imageComboBox2.Items.AddRange(toolItemCollectionAdv);
            imageComboBox3.Items.AddRange(locatorItemCollectionAdv);
            imageComboBox3.SelectedIndex = locatorItemCollectionAdv.Length - 1;
            break;
          // For model 2 only the tool list depends on the menu type; the locator list is always
          // locatorItemCollectionId.
          case 2:  // ID
            switch (_menuType)
            {
              case 0:
              case 1:
                imageComboBox2.Items.AddRange(toolItemCollectionId);
                imageComboBox3.Items.AddRange(locatorItemCollectionId);
                imageComboBox3.SelectedIndex = locatorItemCollectionId.Length - 1;
                break;
              case 2:
              // Menu 2 and any unknown menu value both take the _15 arrays.
              default:
                imageComboBox2.Items.AddRange(toolItemCollectionId_15);
                imageComboBox3.Items.AddRange(locatorItemCollectionId);
                imageComboBox3.SelectedIndex = locatorItemCollectionId.Length - 1;
                break;
            }
            break;
          case 3:
            imageComboBox2.Items.AddRange(toolItemCollectionSVS1);
            imageComboBox3.Items.AddRange(locatorItemCollectionSVS1);
            imageComboBox3.SelectedIndex = locatorItemCollectionSVS1.Length - 1;
            break;
          case 4:
            imageComboBox2.Items.AddRange(toolItemCollectionDmx);
            imageComboBox3.Items.AddRange(locatorItemCollectionDmx);
            imageComboBox3.SelectedIndex = locatorItemCollectionDmx.Length - 1;
            break;
          // Menu 0 shows the _13 arrays (10 tools, 4 locators), menu 1 the _14 arrays (12 and 7),
          // anything else the _15 arrays (13 and 8).
          case 255: // PRO
            switch (_menuType)
            {
              case 0:
                imageComboBox2.Items.AddRange(toolItemCollectionPro_13);
                imageComboBox3.Items.AddRange(locatorItemCollectionPro_13);
                imageComboBox3.SelectedIndex = locatorItemCollectionPro_13.Length - 1;
                break;
              case 1:
                imageComboBox2.Items.AddRange(toolItemCollectionPro_14);
                imageComboBox3.Items.AddRange(locatorItemCollectionPro_14);
                imageComboBox3.SelectedIndex = locatorItemCollectionPro_14.Length - 1;
                break;
              case 2:
              default:
                imageComboBox2.Items.AddRange(toolItemCollectionPro_15);
                imageComboBox3.Items.AddRange(locatorItemCollectionPro_15);
                imageComboBox3.SelectedIndex = locatorItemCollectionPro_15.Length - 1;
                break;
            }
            break;
          // Unknown model values show the Basic lists, while SetToolComboBoxIndex yields -1 for
          // every type and SetLocatorComboBoxIndex for every type except None.
          default: // BASIC        
            imageComboBox2.Items.AddRange(toolItemCollectionBasic);
            imageComboBox3.Items.AddRange(locatorItemCollectionBasic);
            imageComboBox3.SelectedIndex = locatorItemCollectionBasic.Length -1;        
            break;
        }
      }
    }

    private void comboBox2_SelectedIndexChanged(object sender,
                               EventArgs e)
    {
      // Acts only on a real selection that no Set...Index call announced; every other call falls
      // to the else branch.
      if (imageComboBox2.SelectedIndex != -1 && !_updatingToolSelection)
      {
        // The resource key is the item's designer text with the spaces removed, e.g. "Contour
        // Match" becomes "ContourMatch". The designer text is kept in itemKeyTexts, so the key
        // does not follow a culture change.
        string strType = this.itemKeyTexts[(ImageComboBox.ImageComboBoxItem)imageComboBox2.SelectedItem];
        string[] words = strType.Split(' ');
        strType = "";
        for (int i = 0; i < words.Length; i++) strType = strType + words[i];
        // ResourceManager.GetString returns null for a missing key, and the null is still sent
        // with the event.
        string strToolType = rm.GetString(strType, culture);

        // Codes (2, 3) go with a tool pick; the handlers run synchronously before the text is
        // reset below.
        ActivateStepEvent(new StepEventArgs(2, 3, strToolType));
        // Clears the displayed text once the event has been raised.
        imageComboBox2.ResetText();
      }
      else
      {
        // Clears the flag on the call that a programmatic change produced, and also on any call
        // with no selection.
        _updatingToolSelection = false;
      }
    }

    private void imageComboBox2_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter rebuilds the tool list from the current model and menu, keeping the selected
      // position if it still fits.
      if (e.KeyChar == '\r')
      {
        UpdateToolsComboBox();
      }
    }

    private void imageComboBox3_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter rebuilds the locator list from the current model and menu, keeping the selected
      // position if it still fits.
      if (e.KeyChar == '\r')
      {
        UpdateLocatorComboBox();
      }
    }

    private void panel1_MouseUp(object sender, MouseEventArgs e)
    {
      // A disabled step ignores the release entirely.
      if (!_enabled) return;
      // A press rejected by panel1_MouseDown swallows its own release, and clearing the flag lets
      // the next click through.
      if (_returned)
      {
        _returned = false;
        return;
      }
      // The selection event with codes (2, 1) fires only on the first accepted click; later clicks
      // only redraw.
      if (!_selected)
      {
        _selected = true;
        this.ActivateStepEvent(new StepEventArgs(2, 1, null));
      }
      // Shown after every accepted release, replacing the pressed image set on mouse down.
      this.panel1.BackgroundImage = Resources.step2sel;
    }

    private void panel1_MouseDown(object sender, MouseEventArgs e)
    {
      if (!_enabled) return;
      // Width and height are ints, so height / 2 / width truncates twice; at the designer size 53
      // x 117 it is 58 / 53 = 1, a 45-degree slope.
      int width = this.panel1.Size.Width;
      int height = this.panel1.Size.Height;
      // Reads Cursor.Position when the handler runs and converts it to panel1 client coordinates.
      Point pos = this.panel1.PointToClient(Cursor.Position);
      // Top half: a point above the line y = slope * x is outside the shape, e.g. (40, 20) with
      // slope 1 since 20 < 40.
      if (pos.Y <= this.panel1.Size.Height / 2)
      {
        if (pos.Y < height / 2 / width * pos.X) _returned = true;
      }
      else
      {
        // Bottom half mirrors it: with slope 1 and height 117, (40, 100) is rejected because 100 >
        // 117 - 40 = 77. If the panel is wider than half its height, the slope truncates to 0 and
        // neither test rejects a point inside the panel.
        if (pos.Y > height - height / 2 / width * pos.X) _returned = true;
      }
      if (_returned)
      {
        return;
      }
      // Both branches show step2premuto, so a press looks the same whether or not the step is
      // already selected.
      if (!_selected)
      {
        this.panel1.BackgroundImage = Resources.step2premuto;
      }
      else
      {
        this.panel1.BackgroundImage = Resources.step2premuto;
      }
    }

    private void UpdateCulture()
    {
      // Culture may be set from another thread; Invoke reruns this method on the UI thread and
      // waits for it to finish.
      if (this.InvokeRequired)
      {
        UpdateCultureCallBack d = new UpdateCultureCallBack(UpdateCulture);
        this.Invoke(d);
      }
      else
      {
        // Fresh manager for the same base name; all lookups below use the culture field just
        // stored by the Culture setter.
        rm = new System.Resources.ResourceManager("CustomSteps.Labels.ConfigurationStep2.culture", this.GetType().Assembly);
        // Layout stays suspended while labels and items are renamed and until both lists have been
        // rebuilt.
        this.SuspendLayout();
        // 
        // Update item collections
        // 
        this.label2.Text = this.rm.GetString("label2", culture);
        this.label4.Text = this.rm.GetString("label4", culture);
        this.label5.Text = this.rm.GetString("label5", culture);
        // The button's text comes from the "customButton1" key.
        this.customButton4.Text = this.rm.GetString("customButton1", culture);
        // Renaming items leaves itemKeyTexts alone, so the keys the handlers build stay the same
        // in every culture.
        this.imageComboBoxItem1.Text = rm.GetString("imageComboBox2_item0", culture);
        this.imageComboBoxItem2.Text = rm.GetString("imageComboBox2_item1", culture);
        this.imageComboBoxItem3.Text = rm.GetString("imageComboBox2_item2", culture);
        this.imageComboBoxItem4.Text = rm.GetString("imageComboBox2_item3", culture);
        this.imageComboBoxItem5.Text = rm.GetString("imageComboBox2_item4", culture);
        this.imageComboBoxItem6.Text = rm.GetString("imageComboBox2_item5", culture);
        this.imageComboBoxItem7.Text = rm.GetString("imageComboBox2_item6", culture);
        this.imageComboBoxItem8.Text = rm.GetString("imageComboBox2_item8", culture);
        this.imageComboBoxItem22.Text = rm.GetString("imageComboBox2_item22", culture);
        this.imageComboBoxItem23.Text = rm.GetString("imageComboBox2_item23", culture);
        this.imageComboBoxItem24.Text = rm.GetString("imageComboBox2_item24", culture);
        this.imageComboBoxItem28.Text = rm.GetString("imageComboBox2_item28", culture);
        // Refills the tool list with the renamed items and tries to restore its previous position.
        this.UpdateToolsComboBox();

        // Locator items take their texts from the imageComboBox3_item keys.
        this.imageComboBoxItem11.Text = rm.GetString("imageComboBox3_item0", culture);
        this.imageComboBoxItem12.Text = rm.GetString("imageComboBox3_item1", culture);
        this.imageComboBoxItem18.Text = rm.GetString("imageComboBox3_item2", culture);
        this.imageComboBoxItem21.Text = rm.GetString("imageComboBox3_item3", culture);
        this.imageComboBoxItem26.Text = rm.GetString("imageComboBox3_item4", culture);
        this.imageComboBoxItem31.Text = rm.GetString("imageComboBox3_item6", culture);
        this.imageComboBoxItem30.Text = rm.GetString("imageComboBox3_item7", culture);
        // imageComboBoxItem32 sits in the tool arrays but takes an imageComboBox3 key, next to its
        // twin imageComboBoxItem33.
        this.imageComboBoxItem32.Text = rm.GetString("imageComboBox3_item32", culture);
        this.imageComboBoxItem33.Text = rm.GetString("imageComboBox3_item33", culture);


        // Refills the locator list with the renamed items, restoring its previous position where
        // possible.
        this.UpdateLocatorComboBox();
        this.ResumeLayout();
      }
    }

    private void UpdateToolsComboBox()
    {
      // Callable from any thread; it marshals to the UI thread the same way UpdateCulture does.
      if (this.InvokeRequired)
      {
        UpdateToolsComboBoxCallback d = new UpdateToolsComboBoxCallback(UpdateToolsComboBox);
        this.Invoke(d);
      }
      else
      {
        // The position is saved before Clear so that it can be reapplied to the refilled list.
        int selectedIndex = imageComboBox2.SelectedIndex;

        imageComboBox2.Items.Clear();
        // The array is chosen by the same rules ModelType uses for the tool list.
        switch (_modelType)
        {
          case 0: // BASIC        
            imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
            break;
          case 1:  // ADVANCED
            imageComboBox2.Items.AddRange(this.toolItemCollectionAdv);
            break;
          case 2:  // ID
            switch (_menuType)
            {
              case 0:
              case 1:
                imageComboBox2.Items.AddRange(this.toolItemCollectionId);
                break;
              case 2:
              default:
                imageComboBox2.Items.AddRange(this.toolItemCollectionId_15);
                break;
            }
            break;
          case 3:
            imageComboBox2.Items.AddRange(this.toolItemCollectionSVS1);
            break;
          case 4:
            imageComboBox2.Items.AddRange(this.toolItemCollectionDmx);
            break;
          case 255: // PRO
            switch (_menuType)
            {
              case 0:
                imageComboBox2.Items.AddRange(this.toolItemCollectionPro_13);
                break;
              case 1:
                imageComboBox2.Items.AddRange(this.toolItemCollectionPro_14);
                break;
              case 2:
              default:
                imageComboBox2.Items.AddRange(this.toolItemCollectionPro_15);
                break;
            }
            break;
          default: // BASIC        
            imageComboBox2.Items.AddRange(toolItemCollectionBasic);
            break;
        }

        // Restoring can raise SelectedIndexChanged, and the tool handler then sends a StepEvent
        // unless _updatingToolSelection is set. An index past the end, e.g. 12 after a switch from
        // the 13-item Pro_15 list to the 10-item Pro_13 list, throws and is swallowed, so the
        // refilled list keeps no restored position.
        try
        {
          if (selectedIndex != -1)
          {
            imageComboBox2.SelectedIndex = selectedIndex;
          }
        }
        catch
        { }
      }
    }

    private void UpdateLocatorComboBox()
    {
      if (this.InvokeRequired)
      {
        UpdateLocatorsComboBoxCallBack d = new UpdateLocatorsComboBoxCallBack(UpdateLocatorComboBox);
        this.Invoke(d);
      }
      else
      {
        // The position is saved before Clear so that it can be reapplied to the refilled list.
        int selectedIndex = imageComboBox3.SelectedIndex;
        imageComboBox3.Items.Clear();
        switch (_modelType)
        {
          case 0: // BASIC        
            imageComboBox3.Items.AddRange(this.locatorItemCollectionBasic);
            break;
          case 1:  // ADVANCED
            imageComboBox3.Items.AddRange(this.locatorItemCollectionAdv);
            break;
          case 2:  // ID
            // Model 2 uses one locator array for every menu type.
            imageComboBox3.Items.AddRange(this.locatorItemCollectionId);
            break;
          case 3:
            imageComboBox3.Items.AddRange(this.locatorItemCollectionSVS1);
            break;
          case 4:
            imageComboBox3.Items.AddRange(this.locatorItemCollectionDmx);
            break;
          case 255:// PRO
            switch (_menuType)
            {
              case 0:
                imageComboBox3.Items.AddRange(this.locatorItemCollectionPro_13);
                break;
              case 1:
                imageComboBox3.Items.AddRange(this.locatorItemCollectionPro_14);
                break;
              case 2:
              default:
                imageComboBox3.Items.AddRange(this.locatorItemCollectionPro_15);
                break;
            }
            break;
          default: // BASIC        
            imageComboBox3.Items.AddRange(this.locatorItemCollectionBasic);
            break;
        }
        // Same restore and swallow as the tool list; when Pro_15's 8 locators give way to Pro_13's
        // 4, a saved 7 cannot be restored.
        try
        {
          if (selectedIndex != -1)
          {
            imageComboBox3.SelectedIndex = selectedIndex;
          }
        }
        catch
        { }
      }
    }

    public Control.ControlCollection StepControls
    {
      // Returns panel2's own collection, which already holds tableLayoutPanel4 with both lists and
      // the button; changes made through it alter this control directly.
      get { return panel2.Controls; }
    }

    public bool OutputsButtonEnabled
    {
      get { return _outputButtonEnabled;}
      set
      {
        // Applied to the button right away without consulting StepEnabled; StepEnabled combines
        // the two only when the enabled state itself changes.
        _outputButtonEnabled = value;
        if (_outputButtonEnabled)
        {
          customButton4.Enabled = _outputButtonEnabled;
        }
        else
        {
          customButton4.Enabled = _outputButtonEnabled;
        }
      }
    }

    public bool StepSelected
    {
      get { return _selected; }
      set
      {
        // Only a real change on an enabled step is stored; on a disabled step the write is
        // dropped, not kept for later.
        if (_selected != value)
        {
          if (_enabled)
          {
            _selected = value;
            // Unlike a click on the indicator, this raises no StepEvent.
            if (_selected)
            {
              this.panel1.BackgroundImage = Resources.step2sel;
            }
            else
            {
              this.panel1.BackgroundImage = Resources.step2attivo;
            }
          }
        }
      }
    }

    public bool StepEnabled
    {
      get { return _enabled; }
      set
      {
        // Writes the previous value to the console on every set, even when nothing changes.
        Console.WriteLine("QQUI: " + _enabled.ToString());
        // Only an actual change updates the image and the child controls.
        if (_enabled != value)
        {
          _enabled = value;
          if (!_enabled)
          {
            this.panel1.BackgroundImage = Resources.step2disattivo;
          }
          else
          {
            // Re-enabling restores step2sel or step2attivo depending on _selected.
            if (_selected)
            {
              this.panel1.BackgroundImage = Resources.step2sel;
            }
            else
            {
              this.panel1.BackgroundImage = Resources.step2attivo;
            }
          }
          this.imageComboBox2.Enabled = _enabled;
          this.imageComboBox3.Enabled = _enabled;
          // The button is enabled only when the step is enabled and OutputsButtonEnabled was last
          // set to true.
          this.customButton4.Enabled = (_enabled && _outputButtonEnabled);
        }
      }
    }
    public string Etichetta
    {
      get { return label1.Text; }
      set
      {
        string val = value;
        // Only empty or one-character values are accepted; longer values are ignored, and a null
        // value throws NullReferenceException on Length.
        if (val.Length <= 1)
        {
          label1.Text = val;
        }
      }
    }

    public bool LocatorBoxEnabled
    {
      get { return imageComboBox3.Enabled; }
      set
      {
        imageComboBox3.Enabled = value;
        // The current locator array, chosen by the same rules as UpdateLocatorComboBox.
        ImageComboBox.ImageComboBoxItem[] collection;
        switch (_modelType)
        {
          case 0: // BASIC        
            collection = this.locatorItemCollectionBasic;
            break;
          case 1:  // ADVANCED
            collection = this.locatorItemCollectionAdv;
            break;
          case 2:  // ID
            collection = this.locatorItemCollectionId;
            break;
          case 3:
            collection = this.locatorItemCollectionSVS1;
            break;
          case 4:
            collection = this.locatorItemCollectionDmx;
            break;
          case 255:
            switch (_menuType)
            {
              case 0:
                collection = this.locatorItemCollectionPro_13;
                break;
              case 1:
                collection = this.locatorItemCollectionPro_14;
                break;
              case 2:
              default:
                collection = this.locatorItemCollectionPro_15;
                break;
            }
            break;
          default: // BASIC        
            collection = this.locatorItemCollectionBasic;
            break;
        }
        // Disabling while the last entry (NONE) is selected refills the list and empties its text;
        // any other selection stays as it is.
        if (!value && imageComboBox3.SelectedIndex == collection.Length - 1)
        {
          imageComboBox3.Items.Clear();
          imageComboBox3.Items.AddRange(collection);
          imageComboBox3.Text = "";
        }
      }
    }

    public System.Globalization.CultureInfo Culture
    {
      get
      {
        return culture;
      }
      set
      {
        // Stored first because UpdateCulture reads the field, possibly after marshalling to the UI
        // thread.
        culture = value;
        UpdateCulture();
      }
    }

    public void ResetToolComboBox()
    {
      // Unlike UpdateToolsComboBox, no position is restored, no flag is raised and there is no
      // InvokeRequired check, so callers must be on the UI thread.
      imageComboBox2.Items.Clear();
      switch (_modelType)
      {
        case 0: // BASIC        
          imageComboBox2.Items.AddRange(toolItemCollectionBasic);
          break;
        case 1:  // ADVANCED
          imageComboBox2.Items.AddRange(toolItemCollectionAdv);
          break;
        case 2:  // ID
          switch (_menuType)
          {
            case 0:
            case 1:
              imageComboBox2.Items.AddRange(toolItemCollectionId);
              break;
            case 2:
            default:
              imageComboBox2.Items.AddRange(toolItemCollectionId_15);
              break;
          }
          break;
        case 3:
          imageComboBox2.Items.AddRange(toolItemCollectionSVS1);
          break;
        case 4:
          imageComboBox2.Items.AddRange(toolItemCollectionDmx);
          break;
        case 255:// PRO
          switch (_menuType)
          {
            case 0:
              imageComboBox2.Items.AddRange(toolItemCollectionPro_13);
              break;
            case 1:
              imageComboBox2.Items.AddRange(toolItemCollectionPro_14);
              break;
            case 2:
            default:
              imageComboBox2.Items.AddRange(toolItemCollectionPro_15);
              break;
          }
          break;
        default: // BASIC        
          imageComboBox2.Items.AddRange(toolItemCollectionBasic);
          break;
      }
      // Empties the displayed text after the refill.
      imageComboBox2.Text = "";
    }
    public void ResetLocatorComboBox()
    {
      // Runs on the calling thread with no InvokeRequired check and picks the array by the same
      // rules as UpdateLocatorComboBox.
      imageComboBox3.Items.Clear();
      ImageComboBox.ImageComboBoxItem[] collection;
      switch (_modelType)
      {
        case 0: // BASIC        
          collection = locatorItemCollectionBasic;
          break;
        case 1:  // ADVANCED
          collection = locatorItemCollectionAdv;
          break;
        case 2:  // ID
          collection = locatorItemCollectionId;
          break;
        case 3:
          collection = locatorItemCollectionSVS1;
          break;
        case 4:
          collection = locatorItemCollectionDmx;
          break;
        case 255:// PRO
          switch (_menuType)
          {
            case 0:
              collection = locatorItemCollectionPro_13;
              break;
            case 1:
              collection = locatorItemCollectionPro_14;
              break;
            case 2:
            default:
              collection = locatorItemCollectionPro_15;
              break;
          }
          break;
        default: // BASIC        
          collection = locatorItemCollectionBasic;
          break;
      }

      imageComboBox3.Items.AddRange(collection);
      // After Clear the box has no selection, so SetLocatorComboBoxIndex raises
      // _updatingLocatorSelection before selecting the NONE entry, and this selection sends no
      // StepEvent.
      SetLocatorComboBoxIndex(ToolType.None);
    }

    public void SetToolComboBoxIndex(WPFResourceLibrary.Shared.ToolType type)
    {
      // Maps a tool type to the position of one fixed item in whichever tool array the current
      // model and menu show; -1 means that item is not shown.
      int index = -1;
      switch (type)
      {
        // Always imageComboBoxItem23: position 0 in both Id arrays and 9 in all three Pro arrays.
        case ToolType.BarcodeReader:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              index = 0;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 9;
              break;
            default: // BASIC        
              break;
          }
          break;
        // imageComboBoxItem1, first in every array that has it.
        case ToolType.Brightness:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 0;
              break;
            case 1:  // ADVANCED
              index = 0;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = 0;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 0;
              break;
            default: // BASIC        
              break;
          }
          break;
        // imageComboBoxItem3 at position 6; the SVS1 array does not contain it.
        case ToolType.ContourMatch:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 6;
              break;
            case 1:  // ADVANCED
              index = 6;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 6;
              break;
            default: // BASIC        
              break;
          }
          break;

        // imageComboBoxItem2 at position 1 in every array that has it.
        case ToolType.Contrast:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 1;
              break;
            case 1:  // ADVANCED
              index = 1;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = 1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 1;
              break;
            default: // BASIC        
              break;
          }
          break;
        
      
        // imageComboBoxItem22: 1 in the Id arrays, 0 in Dmx, 8 in Pro_13 and 10 in Pro_14 and
        // Pro_15.
        case ToolType.GmcPatternMatch:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              index = 1;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = 0;
              break;
            case 255: // PRO
              if (_menuType == 0)
              {
                index = 8;
              }
              else
              {
                index = 10;
              }
              break;
            default: // BASIC        
              break;
          }
          break;
       case ToolType.PatternMatch:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              // imageComboBoxItem32 (QRCode) is only in the menu 2 ID list.
              index = (_menuType == 0 || _menuType == 1) ? -1 : 2;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              // imageComboBoxItem32 is only in the menu 2 Pro list, at position 11.
              index = (_menuType == 0 || _menuType == 1) ? -1 : 11;
              break;
            default: // BASIC        
              break;
          }
          break;
        // imageComboBoxItem4: 4 in Basic, Adv and Pro, 2 in SVS1.
        case ToolType.EdgeCount:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 4;
              break;
            case 1:  // ADVANCED
              index = 4;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = 2;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 4;
              break;
            default: // BASIC        
              break;
          }
          break;
        // Lands on imageComboBoxItem7, the "Position" item: 2 in Basic, Adv and Pro, 5 in SVS1.
        case ToolType.OCV:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 2;
              break;
            case 1:  // ADVANCED
              index = 2;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = 5;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 2;
              break;
            default: // BASIC        
              break;
          }
          break;

        // Every model gives -1, which leads to UpdateToolsComboBox below, so the list is rebuilt
        // and its current position restored rather than cleared.
        case ToolType.None:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = -1;
              break;
            default: // BASIC        
              break;
          }
          break;
        // Lands on imageComboBoxItem6, the "Pattern Match" item: 5 in Basic, Adv and Pro, 4 in
        // SVS1.
        case ToolType.Position:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 5;
              break;
            case 1:  // ADVANCED
              index = 5;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = 4;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 5;
              break;
            default: // BASIC        
              break;
          }
          break;

        // Lands on imageComboBoxItem5, the "Width" item, at position 3 in every array that has it.
        case ToolType.Protocol:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = 3;
              break;
            case 1:  // ADVANCED
              index = 3;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = 3;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              index = 3;
              break;
            default: // BASIC        
              break;
          }
          break;

        // Lands on imageComboBoxItem8: 2 or 3 in the Id arrays, 6 in SVS1, and 7, 11 or 12 in
        // Pro_13, Pro_14 and Pro_15; e.g. model 255 with menu 1 gives 11, the last of Pro_14's 12
        // items.
        case ToolType.Reader:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              if (_menuType == 2)
              {
                index = 3;
              }
              else
              {
                index = 2;
              }
              break;
            case 3:
              index = 6;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              if (_menuType == 0)
              {
                index = 7;
              }
              else if (_menuType == 1)
              {
                index = 11;
              }
              else
              {
                index = 12;
              }
              break;
            default: // BASIC        
              break;
          }
          break;

        // imageComboBoxItem24 at position 8 in Pro_14 and Pro_15; Pro_13 does not contain it.
        case ToolType.Template:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              if (_menuType == 0)
              {
                index = -1;
              }
              else
              {
                index = 8;
              }
              break;
            default: // BASIC        
              break;
          }
          break;

        // imageComboBoxItem28 at position 7 in Pro_14 and Pro_15; Pro_13 does not contain it.
        case ToolType.PatternMatch2D:
          switch (_modelType)
          {
            case 0: // BASIC        
              index = -1;
              break;
            case 1:  // ADVANCED
              index = -1;
              break;
            case 2:  // ID
              index = -1;
              break;
            case 3:
              index = -1;
              break;
            case 4:
              index = -1;
              break;
            case 255: // PRO
              if (_menuType == 0)
              {
                index = -1;
              }
              else
              {
                index = 7;
              }
              break;
            default: // BASIC        
              break;
          }
          break;
        // Any other tool type keeps -1.
        default:
          break;
      }

      // The flag is raised only when the position will move, so it is consumed by the
      // SelectedIndexChanged call that move causes; an equal index leaves it clear because no
      // change event is expected.
      if (index != imageComboBox2.SelectedIndex)
      {
        _updatingToolSelection = true;
      }
      if (index >= 0)
      {
        // A programmatic selection; the handler sees the flag and sends no StepEvent for it.
        imageComboBox2.SelectedIndex = index;
      }
      else
      {
        // For -1 the list is rebuilt and its previous position restored, not cleared.
        UpdateToolsComboBox();
      }
    }

    public void SetLocatorComboBoxIndex(ToolType type)
    {
      // Maps a locator type to the position of one fixed item in the current locator array; None
      // is handled below by taking the array's last entry.
      int index = -1;
      if (type != ToolType.None)
      {
      switch (type)
      {
        // imageComboBoxItem11 at position 0 for models 0, 1, 3 and 255; models 2 and 4 give -1.
        case ToolType.Find:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = 0;
                break;
              case 1:  // ADVANCED
                index = 0;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = 0;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                index = 0;
                break;
              default: // BASIC        
                break;
            }
          }
          break;
        // imageComboBoxItem18 at position 2, present in the Adv array and in all three Pro arrays.
        case ToolType.Pattern:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = -1;
                break;
              case 1:  // ADVANCED
                index = 2;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = -1;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                index = 2;
                break;
              default: // BASIC        
                break;
            }
          }
          break;

        // imageComboBoxItem12 at position 1 for models 0, 1, 3 and 255.
        case ToolType.PatternLocator:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = 1;
                break;
              case 1:  // ADVANCED
                index = 1;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = 1;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                index = 1;
                break;
              default: // BASIC        
                break;
            }
          }
          break;

        // imageComboBoxItem26, at position 3 in Pro_14 and Pro_15.
        case ToolType.GmcPatternLocator:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = -1;
                break;
              case 1:  // ADVANCED
                index = -1;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = -1;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                // The 4-item menu 0 list ends at the "NONE" entry, position 3.
                index = (_menuType == 0) ? -1 : 3;
                break;
              default: // BASIC        
                break;
            }
          }
          break;

        // imageComboBoxItem31, at position 4 in Pro_14 and Pro_15.
        case ToolType.NgSearchPattern:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = -1;
                break;
              case 1:  // ADVANCED
                index = -1;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = -1;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                // The 4-item menu 0 list ends at the "NONE" entry, position 3.
                index = (_menuType == 0) ? -1 : 4;
                break;
              default: // BASIC        
                break;
            }
          }
          break;

        // imageComboBoxItem30, at position 5 in Pro_14 and Pro_15.
        case ToolType.AdvancedContourMatch:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = -1;
                break;
              case 1:  // ADVANCED
                index = -1;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = -1;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                // The 4-item menu 0 list ends at the "NONE" entry, position 3.
                index = (_menuType == 0) ? -1 : 5;
                break;
              default: // BASIC        
                break;
            }
          }
          break;

        // imageComboBoxItem33 at position 6, present only in Pro_15.
        case ToolType.AdvancedPatternMatch:
          {
            switch (_modelType)
            {
              case 0: // BASIC        
                index = -1;
                break;
              case 1:  // ADVANCED
                index = -1;
                break;
              case 2:  // ID
                index = -1;
                break;
              case 3:
                index = -1;
                break;
              case 4:
                index = -1;
                break;
              case 255: // PRO
                if (_menuType == 2)
                {
                  index = 6;
                }
                else
                  index = -1;
                break;
              default: // BASIC        
                break;
            }
          }

          break;

        default:
          break;
      }
      }
      else
      {
        // For None, the array the list currently shows is chosen and its last entry, the NONE
        // item, is selected; e.g. model 255 with menu 1 gives Pro_14's length 7 minus 1 = 6.
        ImageComboBox.ImageComboBoxItem[] collection = null;
        switch (_modelType)
        {
          case 0: // BASIC        
            collection = this.locatorItemCollectionBasic;
            break;
          case 1:  // ADVANCED
            collection = this.locatorItemCollectionAdv;
            break;
          case 2:  // ID
            collection = this.locatorItemCollectionId;
            break;
          case 3:
            collection = this.locatorItemCollectionSVS1;
            break;
          case 4:
            collection = this.locatorItemCollectionDmx;
            break;
          case 255:
            switch (_menuType)
            {
              case 0:
                collection = this.locatorItemCollectionPro_13;
                break;
              case 1:
                collection = this.locatorItemCollectionPro_14;
                break;
              case 2:
              default:
                collection = this.locatorItemCollectionPro_15;
                break;
            }
            break;
          default: // BASIC        
            collection = this.locatorItemCollectionBasic;
            break;
        }
        index = collection.Length - 1;
      }

      // Same flag rule as the tool list: raised only when the position will change.
      if (index != imageComboBox3.SelectedIndex)
      {
        _updatingLocatorSelection = true;
      }
      if (index >= 0)
      {
        imageComboBox3.SelectedIndex = index;
      }
      else
      {
        // An unsupported type rebuilds the list and restores its current position.
        UpdateLocatorComboBox();
      }
    }

    #endregion

    #region ActivateStepEvent

    /// <summary>
    /// The StepEvent event.
    /// </summary>
    public event StepEventHandler StepEvent = null;

    /// <summary>
    /// Invokes the StepEvent event.
    /// </summary>
    /// <param name="stepArgs">The arguments for the event.</param>
    public virtual void ActivateStepEvent(StepEventArgs stepArgs)
    {
      // With no subscribers the call does nothing; subscribers run synchronously on the calling
      // thread.
      if (StepEvent != null)
      {
        StepEvent(this, stepArgs);
      }
    }

    /// <summary>
    /// The delegate declaration for ActivateStepEvent(). Arguments
    /// must match those of the corresponding event handler.
    /// </summary>
    public delegate void StepEventHandler(object sender, StepEventArgs se);
    #endregion

    private void imageComboBox3_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Same gate as the tool handler: a real selection that no SetLocatorComboBoxIndex call
      // announced.
      if (imageComboBox3.SelectedIndex != -1 && !_updatingLocatorSelection)
      {
        // The lookup uses the text stored at construction, so a renamed item still yields its
        // original key.
        string strType = this.itemKeyTexts[(ImageComboBox.ImageComboBoxItem)imageComboBox3.SelectedItem];
        string[] words = strType.Split(' ');
        strType = "";
        for (int i = 0; i < words.Length; i++) strType = strType + words[i];
        // Appends "LOCATOR" to the joined text, e.g. "Pattern Match" gives "PatternMatchLOCATOR".
        string strLocatorType = rm.GetString(strType + "LOCATOR", culture);
        // A missing resource, or one whose value is "NONE", sends nothing and leaves the selection
        // shown; this is what keeps the NONE entry selected.
        if (strLocatorType != null && !strLocatorType.Equals("NONE"))
        {
          // Codes (2, 4) go with a locator pick.
          ActivateStepEvent(new StepEventArgs(2, 4, strLocatorType));
          imageComboBox3.ResetText();
        }
      }
      else
      {
        // Clears the flag on the call that a programmatic change produced, or on any call with no
        // selection.
        _updatingLocatorSelection = false;
      }
    }

    /// <summary>
    /// Parameterless delegates that the Update methods pass to Control.Invoke to rerun themselves
    /// on the UI thread.
    /// </summary>
    private delegate void UpdateCultureCallBack();
    private delegate void UpdateToolsComboBoxCallback();
    private delegate void UpdateLocatorsComboBoxCallBack();
    private delegate void UpdateTriggerComboBoxCallBack();

    private void label4_Click(object sender, EventArgs e)
    {
    }

    private void customButton4_Click(object sender, EventArgs e)
    {
      // Codes (3, 2), with no text, go with the Output Setup click.
      ActivateStepEvent(new StepEventArgs(3, 2, null));
    }

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The designer container owns imageList1, which was constructed with it; the child
        // controls are disposed by the base class.
        if (components != null) components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion
    #region Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationStep2));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
      this.customButton4 = new DotNetSkin.SkinControls.SkinButton();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.imageComboBox2 = new ImageComboBox.ImageComboBox();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.imageComboBox3 = new ImageComboBox.ImageComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.tableLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.tableLayoutPanel3.SuspendLayout();
      this.panel2.SuspendLayout();
      this.tableLayoutPanel4.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
      this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(231, 127);
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // panel1
      // 
      this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2disattivo;
      this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.panel1.Controls.Add(this.tableLayoutPanel2);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(2, 5);
      this.panel1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(53, 117);
      this.panel1.TabIndex = 0;
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.ColumnCount = 2;
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 3;
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
      this.tableLayoutPanel2.Size = new System.Drawing.Size(53, 117);
      this.tableLayoutPanel2.TabIndex = 0;
      // 
      // tableLayoutPanel3
      // 
      this.tableLayoutPanel3.ColumnCount = 3;
      this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
      this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 93.87514F));
      this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 6.12486F));
      this.tableLayoutPanel3.Controls.Add(this.panel2, 1, 1);
      this.tableLayoutPanel3.Controls.Add(this.label2, 1, 0);
      this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel3.Location = new System.Drawing.Point(60, 3);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      this.tableLayoutPanel3.RowCount = 3;
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
      this.tableLayoutPanel3.Size = new System.Drawing.Size(168, 121);
      this.tableLayoutPanel3.TabIndex = 1;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.tableLayoutPanel4);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel2.Location = new System.Drawing.Point(8, 18);
      this.panel2.Margin = new System.Windows.Forms.Padding(0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(150, 99);
      this.panel2.TabIndex = 0;
      // 
      // tableLayoutPanel4
      // 
      this.tableLayoutPanel4.ColumnCount = 1;
      this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel4.Controls.Add(this.customButton4, 0, 4);
      this.tableLayoutPanel4.Controls.Add(this.label5, 0, 2);
      this.tableLayoutPanel4.Controls.Add(this.label4, 0, 0);
      this.tableLayoutPanel4.Controls.Add(this.imageComboBox2, 0, 3);
      this.tableLayoutPanel4.Controls.Add(this.imageComboBox3, 0, 1);
      this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      this.tableLayoutPanel4.RowCount = 5;
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
      this.tableLayoutPanel4.Size = new System.Drawing.Size(150, 99);
      this.tableLayoutPanel4.TabIndex = 5;
      // 
      // customButton4
      // 
      this.customButton4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.customButton4.Enabled = false;
      this.customButton4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.customButton4.ForeColor = System.Drawing.Color.DarkBlue;
      this.customButton4.Location = new System.Drawing.Point(0, 74);
      this.customButton4.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
      this.customButton4.Name = "customButton4";
      this.customButton4.Size = new System.Drawing.Size(150, 23);
      this.customButton4.TabIndex = 8;
      this.customButton4.Text = "Output Setup";
      this.customButton4.UseVisualStyleBackColor = true;
      this.customButton4.Click += new System.EventHandler(this.customButton4_Click);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.label5.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label5.ForeColor = System.Drawing.Color.DarkBlue;
      this.label5.Location = new System.Drawing.Point(3, 36);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(144, 10);
      this.label5.TabIndex = 7;
      this.label5.Text = "Select Control ";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.label4.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label4.ForeColor = System.Drawing.Color.DarkBlue;
      this.label4.Location = new System.Drawing.Point(3, 0);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(144, 10);
      this.label4.TabIndex = 6;
      this.label4.Text = "Select Locator";
      this.label4.Click += new System.EventHandler(this.label4_Click);
      // 
      // imageComboBox2
      // 
      this.imageComboBox2.BackColor = System.Drawing.SystemColors.Window;
      this.imageComboBox2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.imageComboBox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.imageComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.imageComboBox2.DropDownWidth = 150;
      this.imageComboBox2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.imageComboBox2.ForeColor = System.Drawing.Color.DarkBlue;
      this.imageComboBox2.ImageList = this.imageList1;
      this.imageComboBox2.Indent = 0;
      this.imageComboBox2.ItemHeight = 15;
      this.imageComboBox2.Location = new System.Drawing.Point(0, 46);
      this.imageComboBox2.Margin = new System.Windows.Forms.Padding(0);
      this.imageComboBox2.Name = "imageComboBox2";
      this.imageComboBox2.Size = new System.Drawing.Size(150, 21);
      this.imageComboBox2.TabIndex = 3;
      this.imageComboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
      this.imageComboBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.imageComboBox2_KeyPress);
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "brightness_16x16.png");
      this.imageList1.Images.SetKeyName(1, "contrast_16x16.png");
      this.imageList1.Images.SetKeyName(2, "contourmatch_16x16.png");
      this.imageList1.Images.SetKeyName(3, "edgecount_16x16.png");
      this.imageList1.Images.SetKeyName(4, "width_16x16.png");
      this.imageList1.Images.SetKeyName(5, "position_16x16.png");
      this.imageList1.Images.SetKeyName(6, "patternmatch_16x16.png");
      this.imageList1.Images.SetKeyName(7, "ocv_16x16.png");
      this.imageList1.Images.SetKeyName(8, "barcode_16x16.png");
      this.imageList1.Images.SetKeyName(9, "datamatrix_16x16.png");
      this.imageList1.Images.SetKeyName(10, "pm360_16x16.png");
      this.imageList1.Images.SetKeyName(11, "chicken_match_23x23.png");
      this.imageList1.Images.SetKeyName(12, "patternmatch_count_16x16.png.png");
      this.imageList1.Images.SetKeyName(13, "contour_counter_trans.gif");
      this.imageList1.Images.SetKeyName(14, "contour_match_trans.gif");
      this.imageList1.Images.SetKeyName(15, "detect_finder_trans.gif");
      this.imageList1.Images.SetKeyName(16, "qrcode_16x16.png");
      // 
      // imageComboBox3
      // 
      this.imageComboBox3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.imageComboBox3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.imageComboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.imageComboBox3.DropDownWidth = 150;
      this.imageComboBox3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.imageComboBox3.ForeColor = System.Drawing.Color.DarkBlue;
      this.imageComboBox3.ImageList = this.imageList1;
      this.imageComboBox3.Indent = 0;
      this.imageComboBox3.ItemHeight = 15;
      this.imageComboBox3.Location = new System.Drawing.Point(0, 10);
      this.imageComboBox3.Margin = new System.Windows.Forms.Padding(0);
      this.imageComboBox3.Name = "imageComboBox3";
      this.imageComboBox3.Size = new System.Drawing.Size(150, 21);
      this.imageComboBox3.TabIndex = 4;
      this.imageComboBox3.SelectedIndexChanged += new System.EventHandler(this.imageComboBox3_SelectedIndexChanged);
      this.imageComboBox3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.imageComboBox3_KeyPress);
      // 
      // label2
      // 
      this.label2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.ForeColor = System.Drawing.Color.DarkBlue;
      this.label2.Location = new System.Drawing.Point(11, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(144, 18);
      this.label2.TabIndex = 1;
      this.label2.Text = "Teach";
      this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.label1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.ForeColor = System.Drawing.Color.Gainsboro;
      this.label1.Location = new System.Drawing.Point(3, 38);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(39, 50);
      this.label1.TabIndex = 0;
      this.label1.Text = "2";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // ConfigurationStep2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Transparent;
      this.BackgroundImage = global::CustomSteps.Properties.Resources.rettangolo2;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "ConfigurationStep2";
      this.Size = new System.Drawing.Size(231, 127);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.tableLayoutPanel3.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.tableLayoutPanel4.ResumeLayout(false);
      this.tableLayoutPanel4.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

   
  }
}
