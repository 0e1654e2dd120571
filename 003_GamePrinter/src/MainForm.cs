/*
 * Windows Forms window that collects settings for printing cage-style number puzzles and renders
 * them on pages through a print preview dialog. Pressing the preview button runs UpdateSettings,
 * which copies the checked radio buttons' Tag numbers and the two slider values into fields. The
 * PrintPage handler then splits the page into 1, 2, 4, 6 or 8 square slots, builds that many new
 * Board objects and draws each one's grid, cage borders and labels. The count field is shared
 * across PrintPage calls: each page subtracts the per-page number, and the last page restores it
 * from countBackup so the document can be rendered again. The language buttons switch the UI
 * culture and reapply localized resources to every control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Generator;

namespace GamePrinter {
    /// <summary>
    /// The designer-style fields below hold the controls. Each option group stores its numeric
    /// meaning as a string in each radio button's Tag, which UpdateIntFromBox parses.
    /// </summary>
    public class MainForm : Form {
        private GroupBox SettingsGroupBox;
        private Button GeneratePreviewButton;
        private GroupBox GameCountGroupBox;
        private TextBox GameCountBox;
        private TrackBar GameCountBar;
        private GroupBox DifficultyGroupBox;
        private RadioButton radioButton10;
        private RadioButton radioButton9;
        private RadioButton radioButton8;
        private RadioButton radioButton7;
        private RadioButton radioButton6;
        private GroupBox PerPageGroupBox;
        private RadioButton radioButton5;
        private RadioButton radioButton4;
        private RadioButton radioButton3;
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private GroupBox LanguageGroupBox;
        private RadioButton LanguageCzech;
        private RadioButton LanguageEnglish;
        private GroupBox SizeGroupBox;
        private RadioButton Size5;
        private RadioButton Size6;
        private RadioButton Size7;
        private RadioButton Size8;
        private RadioButton Size10;
        private RadioButton Size9;
        private RadioButton Size4;
        private GroupBox SpacingGroupBox;
        private TextBox SpacingTextBox;
        private TrackBar SpacingTrackBar;
        private LinkLabel Link;
        private Label label1;
        private PrintPreviewDialog previewControl;
        private PrintDocument document;

        /// <summary>
        /// Container for designer components; Dispose releases it with the form.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// These start equal to what InitializeComponent pre-checks: Size4, difficulty Tag "0", six
        /// per page, count slider 1 and spacing slider 15. count is consumed page by page during
        /// printing, and countBackup keeps the value it is restored to after the last page.
        /// </summary>
        private int gameSize = 4,
            difficulty = 0,
            gamesPerPage = 6,
            count = 1,
            countBackup = 1,
            space = 15;

        /// <summary>
        /// Standard form disposal: owned components are released only on an explicit dispose, then
        /// the base form cleans up its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree with layout suspended, so the many property changes cause no
        /// relayout until the final ResumeLayout calls. ApplyResources pulls each control's text
        /// and geometry from the form's resources, and ApplyLanguage reuses the same control names
        /// later. The difficulty Tags do not follow the button numbering: radioButton8 carries "4",
        /// the value GetBoards treats as a random difficulty per board.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(MainForm));
            SettingsGroupBox = new GroupBox();
            label1 = new Label();
            Link = new LinkLabel();
            SpacingGroupBox = new GroupBox();
            SpacingTextBox = new TextBox();
            SpacingTrackBar = new TrackBar();
            GeneratePreviewButton = new Button();
            GameCountGroupBox = new GroupBox();
            GameCountBox = new TextBox();
            GameCountBar = new TrackBar();
            SizeGroupBox = new GroupBox();
            Size5 = new RadioButton();
            Size6 = new RadioButton();
            Size7 = new RadioButton();
            Size8 = new RadioButton();
            Size10 = new RadioButton();
            Size9 = new RadioButton();
            Size4 = new RadioButton();
            DifficultyGroupBox = new GroupBox();
            radioButton10 = new RadioButton();
            radioButton9 = new RadioButton();
            radioButton8 = new RadioButton();
            radioButton7 = new RadioButton();
            radioButton6 = new RadioButton();
            PerPageGroupBox = new GroupBox();
            radioButton5 = new RadioButton();
            radioButton4 = new RadioButton();
            radioButton3 = new RadioButton();
            radioButton2 = new RadioButton();
            radioButton1 = new RadioButton();
            LanguageGroupBox = new GroupBox();
            LanguageCzech = new RadioButton();
            LanguageEnglish = new RadioButton();
            SettingsGroupBox.SuspendLayout();
            SpacingGroupBox.SuspendLayout();
            ((ISupportInitialize) SpacingTrackBar).BeginInit();
            GameCountGroupBox.SuspendLayout();
            ((ISupportInitialize) GameCountBar).BeginInit();
            SizeGroupBox.SuspendLayout();
            DifficultyGroupBox.SuspendLayout();
            PerPageGroupBox.SuspendLayout();
            LanguageGroupBox.SuspendLayout();
            SuspendLayout();

            // SettingsGroupBox
            SettingsGroupBox.Controls.Add(label1);
            SettingsGroupBox.Controls.Add(Link);
            SettingsGroupBox.Controls.Add(SpacingGroupBox);
            SettingsGroupBox.Controls.Add(GeneratePreviewButton);
            SettingsGroupBox.Controls.Add(GameCountGroupBox);
            SettingsGroupBox.Controls.Add(SizeGroupBox);
            SettingsGroupBox.Controls.Add(DifficultyGroupBox);
            SettingsGroupBox.Controls.Add(PerPageGroupBox);
            SettingsGroupBox.Controls.Add(LanguageGroupBox);
            resources.ApplyResources(SettingsGroupBox, "SettingsGroupBox");
            SettingsGroupBox.Name = "SettingsGroupBox";
            SettingsGroupBox.TabStop = false;

            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";

            // Link
            resources.ApplyResources(Link, "Link");
            Link.Name = "Link";
            Link.TabStop = true;
            Link.LinkClicked += Link_LinkClicked;

            // SpacingGroupBox
            SpacingGroupBox.Controls.Add(SpacingTextBox);
            SpacingGroupBox.Controls.Add(SpacingTrackBar);
            resources.ApplyResources(SpacingGroupBox, "SpacingGroupBox");
            SpacingGroupBox.Name = "SpacingGroupBox";
            SpacingGroupBox.TabStop = false;

            // SpacingTextBox
            SpacingTextBox.BackColor = SystemColors.Control;
            SpacingTextBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(SpacingTextBox, "SpacingTextBox");
            SpacingTextBox.Name = "SpacingTextBox";
            SpacingTextBox.TabStop = false;

            // SpacingTrackBar
            resources.ApplyResources(SpacingTrackBar, "SpacingTrackBar");
            SpacingTrackBar.Maximum = 30;
            SpacingTrackBar.Minimum = 5;
            SpacingTrackBar.Name = "SpacingTrackBar";
            SpacingTrackBar.SmallChange = 5;
            SpacingTrackBar.TickFrequency = 5;
            SpacingTrackBar.TickStyle = TickStyle.None;
            SpacingTrackBar.Value = 15;
            SpacingTrackBar.ValueChanged += SpacingTrackBar_ValueChanged;

            // GeneratePreviewButton
            resources.ApplyResources(GeneratePreviewButton, "GeneratePreviewButton");
            GeneratePreviewButton.Name = "GeneratePreviewButton";
            GeneratePreviewButton.UseVisualStyleBackColor = true;
            GeneratePreviewButton.Click += GeneratePreviewButton_Click;

            // GameCountGroupBox
            GameCountGroupBox.Controls.Add(GameCountBox);
            GameCountGroupBox.Controls.Add(GameCountBar);
            resources.ApplyResources(GameCountGroupBox, "GameCountGroupBox");
            GameCountGroupBox.Name = "GameCountGroupBox";
            GameCountGroupBox.TabStop = false;

            // GameCountBox
            GameCountBox.BackColor = SystemColors.Control;
            GameCountBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(GameCountBox, "GameCountBox");
            GameCountBox.Name = "GameCountBox";
            GameCountBox.TabStop = false;

            // GameCountBar
            resources.ApplyResources(GameCountBar, "GameCountBar");
            GameCountBar.LargeChange = 1;
            GameCountBar.Maximum = 24;
            GameCountBar.Minimum = 1;
            GameCountBar.Name = "GameCountBar";
            GameCountBar.TickFrequency = 5;
            GameCountBar.TickStyle = TickStyle.None;
            GameCountBar.Value = 1;
            GameCountBar.ValueChanged += GameCountBar_ValueChanged;

            // SizeGroupBox
            SizeGroupBox.Controls.Add(Size5);
            SizeGroupBox.Controls.Add(Size6);
            SizeGroupBox.Controls.Add(Size7);
            SizeGroupBox.Controls.Add(Size8);
            SizeGroupBox.Controls.Add(Size10);
            SizeGroupBox.Controls.Add(Size9);
            SizeGroupBox.Controls.Add(Size4);
            resources.ApplyResources(SizeGroupBox, "SizeGroupBox");
            SizeGroupBox.Name = "SizeGroupBox";
            SizeGroupBox.TabStop = false;

            // Size5
            resources.ApplyResources(Size5, "Size5");
            Size5.Name = "Size5";
            Size5.Tag = "5";
            Size5.UseVisualStyleBackColor = true;

            // Size6
            resources.ApplyResources(Size6, "Size6");
            Size6.Name = "Size6";
            Size6.Tag = "6";
            Size6.UseVisualStyleBackColor = true;

            // Size7
            resources.ApplyResources(Size7, "Size7");
            Size7.Name = "Size7";
            Size7.Tag = "7";
            Size7.UseVisualStyleBackColor = true;

            // Size8
            resources.ApplyResources(Size8, "Size8");
            Size8.Name = "Size8";
            Size8.Tag = "8";
            Size8.UseVisualStyleBackColor = true;

            // Size10
            resources.ApplyResources(Size10, "Size10");
            Size10.Name = "Size10";
            Size10.Tag = "10";
            Size10.UseVisualStyleBackColor = true;

            // Size9
            resources.ApplyResources(Size9, "Size9");
            Size9.Name = "Size9";
            Size9.Tag = "9";
            Size9.UseVisualStyleBackColor = true;

            // Size4
            resources.ApplyResources(Size4, "Size4");
            Size4.Checked = true;
            Size4.Name = "Size4";
            Size4.TabStop = true;
            Size4.Tag = "4";
            Size4.UseVisualStyleBackColor = true;

            // DifficultyGroupBox
            DifficultyGroupBox.Controls.Add(radioButton10);
            DifficultyGroupBox.Controls.Add(radioButton9);
            DifficultyGroupBox.Controls.Add(radioButton8);
            DifficultyGroupBox.Controls.Add(radioButton7);
            DifficultyGroupBox.Controls.Add(radioButton6);
            resources.ApplyResources(DifficultyGroupBox, "DifficultyGroupBox");
            DifficultyGroupBox.Name = "DifficultyGroupBox";
            DifficultyGroupBox.TabStop = false;

            // radioButton10
            resources.ApplyResources(radioButton10, "radioButton10");
            radioButton10.Checked = true;
            radioButton10.Name = "radioButton10";
            radioButton10.TabStop = true;
            radioButton10.Tag = "0";
            radioButton10.UseVisualStyleBackColor = true;

            // radioButton9
            resources.ApplyResources(radioButton9, "radioButton9");
            radioButton9.Name = "radioButton9";
            radioButton9.Tag = "1";
            radioButton9.UseVisualStyleBackColor = true;

            // radioButton8
            resources.ApplyResources(radioButton8, "radioButton8");
            radioButton8.Name = "radioButton8";
            radioButton8.Tag = "4";
            radioButton8.UseVisualStyleBackColor = true;

            // radioButton7
            resources.ApplyResources(radioButton7, "radioButton7");
            radioButton7.Name = "radioButton7";
            radioButton7.Tag = "3";
            radioButton7.UseVisualStyleBackColor = true;

            // radioButton6
            resources.ApplyResources(radioButton6, "radioButton6");
            radioButton6.Name = "radioButton6";
            radioButton6.Tag = "2";
            radioButton6.UseVisualStyleBackColor = true;

            // PerPageGroupBox
            PerPageGroupBox.Controls.Add(radioButton5);
            PerPageGroupBox.Controls.Add(radioButton4);
            PerPageGroupBox.Controls.Add(radioButton3);
            PerPageGroupBox.Controls.Add(radioButton2);
            PerPageGroupBox.Controls.Add(radioButton1);
            resources.ApplyResources(PerPageGroupBox, "PerPageGroupBox");
            PerPageGroupBox.Name = "PerPageGroupBox";
            PerPageGroupBox.TabStop = false;

            // radioButton5
            resources.ApplyResources(radioButton5, "radioButton5");
            radioButton5.Name = "radioButton5";
            radioButton5.Tag = "8";
            radioButton5.UseVisualStyleBackColor = true;

            // radioButton4
            resources.ApplyResources(radioButton4, "radioButton4");
            radioButton4.Name = "radioButton4";
            radioButton4.Tag = "2";
            radioButton4.UseVisualStyleBackColor = true;

            // radioButton3
            resources.ApplyResources(radioButton3, "radioButton3");
            radioButton3.Name = "radioButton3";
            radioButton3.Tag = "4";
            radioButton3.UseVisualStyleBackColor = true;

            // radioButton2
            resources.ApplyResources(radioButton2, "radioButton2");
            radioButton2.Checked = true;
            radioButton2.Name = "radioButton2";
            radioButton2.TabStop = true;
            radioButton2.Tag = "6";
            radioButton2.UseVisualStyleBackColor = true;

            // radioButton1
            resources.ApplyResources(radioButton1, "radioButton1");
            radioButton1.Name = "radioButton1";
            radioButton1.Tag = "1";
            radioButton1.UseVisualStyleBackColor = true;

            // LanguageGroupBox
            LanguageGroupBox.Controls.Add(LanguageCzech);
            LanguageGroupBox.Controls.Add(LanguageEnglish);
            resources.ApplyResources(LanguageGroupBox, "LanguageGroupBox");
            LanguageGroupBox.Name = "LanguageGroupBox";
            LanguageGroupBox.TabStop = false;

            // LanguageCzech
            resources.ApplyResources(LanguageCzech, "LanguageCzech");
            LanguageCzech.Name = "LanguageCzech";
            LanguageCzech.UseVisualStyleBackColor = true;
            LanguageCzech.CheckedChanged += LanguageCzech_CheckedChanged;

            // LanguageEnglish
            resources.ApplyResources(LanguageEnglish, "LanguageEnglish");
            LanguageEnglish.Checked = true;
            LanguageEnglish.Name = "LanguageEnglish";
            LanguageEnglish.TabStop = true;
            LanguageEnglish.UseVisualStyleBackColor = true;
            LanguageEnglish.CheckedChanged += LanguageEnglish_CheckedChanged;

            // MainForm
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(SettingsGroupBox);
            Name = "MainForm";
            SettingsGroupBox.ResumeLayout(false);
            SettingsGroupBox.PerformLayout();
            SpacingGroupBox.ResumeLayout(false);
            SpacingGroupBox.PerformLayout();
            ((ISupportInitialize) SpacingTrackBar).EndInit();
            GameCountGroupBox.ResumeLayout(false);
            GameCountGroupBox.PerformLayout();
            ((ISupportInitialize) GameCountBar).EndInit();
            SizeGroupBox.ResumeLayout(false);
            SizeGroupBox.PerformLayout();
            DifficultyGroupBox.ResumeLayout(false);
            DifficultyGroupBox.PerformLayout();
            PerPageGroupBox.ResumeLayout(false);
            PerPageGroupBox.PerformLayout();
            LanguageGroupBox.ResumeLayout(false);
            LanguageGroupBox.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// The constructor creates the PrintDocument and the preview dialog itself, so they sit
        /// outside the designer code and the components container.
        /// </summary>
        public MainForm() {
            InitializeComponent();

            // Initialize print document 
            document = new PrintDocument();
            // Every page the preview renders goes through document_PrintPage, which both draws the
            // page and decides whether another follows.
            document.PrintPage += document_PrintPage;

            // Initialize print preview control.
            previewControl = new PrintPreviewDialog();
            previewControl.Icon = Icon;
            previewControl.SetDesktopBounds(0, 0, 800, 600);
            previewControl.Name = "Print preview";

            // Assign the document to the preview control.
            previewControl.Document = document;

            // Set up the print preview control.
            previewControl.UseAntiAlias = true;

            // Checking LanguageCzech fires its CheckedChanged handler, which is already wired, so
            // a cs-CZ thread culture switches the UI to Czech at startup.
            if (Thread.CurrentThread.CurrentCulture.ToString() == "cs-CZ") LanguageCzech.Checked = true;
        }

        /// <summary>
        /// Mirrors the slider into the borderless read-only text box. It also updates countBackup,
        /// so a count change takes effect even before UpdateSettings runs.
        /// </summary>
        private void GameCountBar_ValueChanged(object sender, EventArgs e) {
            GameCountBox.Text = GameCountBar.Value.ToString();
            countBackup = GameCountBar.Value;
        }

        /// <summary>
        /// Shows the spacing value next to its slider. The field space is only read from the slider
        /// in UpdateSettings.
        /// </summary>
        private void SpacingTrackBar_ValueChanged(object sender, EventArgs e) {
            SpacingTextBox.Text = SpacingTrackBar.Value.ToString();
        }


        /// <summary>
        /// The handler runs on both check and uncheck. The Checked test makes only the newly
        /// selected language act, because the other button's uncheck event also fires.
        /// </summary>
        private void LanguageCzech_CheckedChanged(object sender, EventArgs e) {
            if (LanguageCzech.Checked) {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("cs-CZ");
                ApplyLanguage(CultureInfo.CurrentUICulture);
            }
        }

        private void LanguageEnglish_CheckedChanged(object sender, EventArgs e) {
            if (LanguageEnglish.Checked) {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en");
                ApplyLanguage(CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Reapplies resources for the given culture to every control in the form, nested ones
        /// included. The lookup uses each control's Name, which matches the resource keys used in
        /// InitializeComponent.
        /// </summary>
        private void ApplyLanguage(CultureInfo culture) {
            var controls = new List<Control>();
            BuildControlList(Controls, controls);

            var resources = new ComponentResourceManager(typeof(MainForm));

            foreach (var control in controls)
                resources.ApplyResources(control, control.Name, culture);

            // ApplyResources resets control texts from resources, which resets the count and
            // spacing displays. Calling the handlers rewrites them from the slider values.
            GameCountBar_ValueChanged(new object(), new EventArgs());
            SpacingTrackBar_ValueChanged(new object(), new EventArgs());
        }

        /// <summary>
        /// Depth-first walk that appends a parent before its children, collecting every descendant
        /// of the given collection into formControls.
        /// </summary>
        private void BuildControlList(Control.ControlCollection controls, List<Control> formControls) {
            foreach (Control control in controls) {
                formControls.Add(control);
                BuildControlList(control.Controls, formControls);
            }
        }

        /// <summary>
        /// Settings are read only here, so slider and radio changes made while the preview is
        /// closed take effect at the next click. With no valid printer the preview is not shown and
        /// an error box appears instead.
        /// </summary>
        private void GeneratePreviewButton_Click(object sender, EventArgs e) {
            UpdateSettings();

            // Open the print preview control.                                                 
            if (document.PrinterSettings.IsValid) previewControl.ShowDialog();
            else
                MessageBox.Show("No printers installed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Creates count new boards with one shared Random. A difficulty of 4 makes each board draw
        /// its own level from 0 to 3. The third Board argument is true only when the resolved level
        /// is 3.
        /// </summary>
        private List<Board> GetBoards(int count, int size, int difficulty) {
            var boards = new List<Board>();
            var r = new Random();

            for (var i = 0; i < count; i++) {
                var diffLocal = difficulty;
                if (difficulty == 4) diffLocal = r.Next(0, 4);
                var board = new Board(size, diffLocal, diffLocal == 3);
                boards.Add(board);
            }

            return boards;
        }

        /// <summary>
        /// Copies every option from the controls into fields that the print handlers read. count
        /// and countBackup are both reset so a new print run starts from the full total.
        /// </summary>
        private void UpdateSettings() {
            gameSize = UpdateIntFromBox(SizeGroupBox.Controls);
            difficulty = UpdateIntFromBox(DifficultyGroupBox.Controls);
            gamesPerPage = UpdateIntFromBox(PerPageGroupBox.Controls);
            count = GameCountBar.Value;
            countBackup = count;
            space = SpacingTrackBar.Value;
        }

        /// <summary>
        /// Returns the parsed Tag of the first checked radio button in the collection, or -1 when
        /// none is checked. Non-radio controls are skipped.
        /// </summary>
        private int UpdateIntFromBox(Control.ControlCollection controls) {
            foreach (var c in controls) {
                if (c is RadioButton) {
                    var b = c as RadioButton;
                    if (b.Checked) return int.Parse((string) b.Tag);
                }
            }
            return -1;
        }

        /// <summary>
        /// Draws one page. The count passed in tells the layout method how many slots to fill, and
        /// any value outside 1, 2, 4, 6 or 8 falls back to one per page.
        /// </summary>
        private void document_PrintPage(object sender, PrintPageEventArgs e) {
            switch (gamesPerPage) {
                case 1:
                    Print1(e, count);
                    break;
                case 2:
                    Print2(e, count);
                    break;
                case 4:
                    Print4(e, count);
                    break;
                case 6:
                    Print6(e, count);
                    break;
                case 8:
                    Print8(e, count);
                    break;
                default:
                    Print1(e, count);
                    break;
            }

            // A rule five units below the margin area separates the puzzles from the footer text.
            e.Graphics.DrawLine(Pens.Black,
                new Point(e.MarginBounds.X, e.MarginBounds.Y + e.MarginBounds.Height + 5),
                new Point(e.MarginBounds.X + e.MarginBounds.Width, e.MarginBounds.Y + e.MarginBounds.Height + 5));

            var footerFont = new Font("Arial", 8);
            e.Graphics.DrawString("Thank you for using Cage Math Game Printer - Enjoy the game - http://puzzles.example",
                footerFont,
                Brushes.Black,
                new Point(e.MarginBounds.X, e.MarginBounds.Y + e.MarginBounds.Height + 10));
            footerFont.Dispose();

            // Example: 10 games at 4 per page gives pages entered with count 10, 6 and 2. The
            // third page fills only two slots and ends with count -2, so HasMorePages turns false
            // and count returns to 10 for the next rendering.
            count -= gamesPerPage;
            if (count > 0) e.HasMorePages = true;
            else {
                e.HasMorePages = false;
                count = countBackup;
            }
        }

        /// <summary>
        /// The slot is a square as wide as the margin area, centred vertically.
        /// </summary>
        private void Print1(PrintPageEventArgs e, int count) {
            var board = GetBoards(1, gameSize, difficulty)[0];
            var rect = new Rectangle();
            rect.Width = e.MarginBounds.Width;
            rect.Height = e.MarginBounds.Width;
            rect.X = e.MarginBounds.X;
            rect.Y = e.MarginBounds.Y + e.MarginBounds.Height/2 - rect.Height/2;

            if (count > 0) DrawBoard(e, rect, board);
        }

        private void Print2(PrintPageEventArgs e, int count) {
            var boards = GetBoards(2, gameSize, difficulty);
            // Each half-height band holds one square. The side is limited by the width or by half
            // the height less the spacing, whichever is smaller.
            var size = Math.Min(e.MarginBounds.Width, e.MarginBounds.Height/2 - space);
            var rect1 = CenteredRectangle(new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width, e.MarginBounds.Height/2), size);
            var rect2 = CenteredRectangle(new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + e.MarginBounds.Height/2, e.MarginBounds.Width, e.MarginBounds.Height/2), size);

            if (count > 0) DrawBoard(e, rect1, boards[0]);
            if (count > 1) DrawBoard(e, rect2, boards[1]);
        }

        private void Print4(PrintPageEventArgs e, int count) {
            var boards = GetBoards(4, gameSize, difficulty);
            // A 2×2 grid of quarter cells, each square shrunk by the spacing in both directions,
            // with slots filled in row order.
            var size = Math.Min(e.MarginBounds.Width/2 - space, e.MarginBounds.Height/2 - space);
            var rects = new Rectangle[4];
            rects[0] = CenteredRectangle(new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width/2,
                e.MarginBounds.Height/2), size);
            rects[1] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y, e.MarginBounds.Width/2,
                    e.MarginBounds.Height/2), size);
            rects[2] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + e.MarginBounds.Height/2, e.MarginBounds.Width/2,
                    e.MarginBounds.Height/2), size);
            rects[3] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y + e.MarginBounds.Height/2,
                    e.MarginBounds.Width/2, e.MarginBounds.Height/2), size);

            for (var i = 0; i < 4; i++)
                if (count > i) DrawBoard(e, rects[i], boards[i]);
        }

        /// <summary>
        /// A 2×3 grid. The height limit subtracts twice the spacing. Example: margins 650×900 with
        /// space 15 give min(310, 270) = 270.
        /// </summary>
        private void Print6(PrintPageEventArgs e, int count) {
            var boards = GetBoards(6, gameSize, difficulty);
            var size = Math.Min(e.MarginBounds.Width/2 - space, e.MarginBounds.Height/3 - 2*space);
            var rects = new Rectangle[6];
            rects[0] = CenteredRectangle(new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width/2,
                e.MarginBounds.Height/3), size);
            rects[1] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y, e.MarginBounds.Width/2,
                    e.MarginBounds.Height/3), size);
            rects[2] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + e.MarginBounds.Height/3, e.MarginBounds.Width/2,
                    e.MarginBounds.Height/3), size);
            rects[3] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y + e.MarginBounds.Height/3,
                    e.MarginBounds.Width/2, e.MarginBounds.Height/3), size);
            rects[4] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + 2*(e.MarginBounds.Height/3), e.MarginBounds.Width/2,
                    e.MarginBounds.Height/3), size);
            rects[5] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y + 2*(e.MarginBounds.Height/3),
                    e.MarginBounds.Width/2, e.MarginBounds.Height/3), size);

            for (var i = 0; i < 6; i++)
                if (count > i) DrawBoard(e, rects[i], boards[i]);
        }

        /// <summary>
        /// A 2×4 grid. Even indices are the left column and odd indices the right, so filling
        /// indices in order runs across each row before moving down.
        /// </summary>
        private void Print8(PrintPageEventArgs e, int count) {
            var boards = GetBoards(8, gameSize, difficulty);
            var size = Math.Min(e.MarginBounds.Width/2 - space, e.MarginBounds.Height/4 - 3*space);
            var rects = new Rectangle[8];
            rects[0] = CenteredRectangle(new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width/2,
                e.MarginBounds.Height/4), size);
            rects[2] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + e.MarginBounds.Height/4, e.MarginBounds.Width/2,
                    e.MarginBounds.Height/4), size);
            rects[4] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + 2*(e.MarginBounds.Height/4), e.MarginBounds.Width/2,
                    e.MarginBounds.Height/4), size);
            rects[6] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X, e.MarginBounds.Y + 3*(e.MarginBounds.Height/4), e.MarginBounds.Width/2,
                    e.MarginBounds.Height/4), size);

            rects[1] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y, e.MarginBounds.Width/2,
                    e.MarginBounds.Height/4), size);
            rects[3] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2, e.MarginBounds.Y + e.MarginBounds.Height/4,
                    e.MarginBounds.Width/2, e.MarginBounds.Height/4), size);
            rects[5] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2,
                    e.MarginBounds.Y + 2*(e.MarginBounds.Height/4), e.MarginBounds.Width/2, e.MarginBounds.Height/4),
                size);
            rects[7] = CenteredRectangle(
                new Rectangle(e.MarginBounds.X + e.MarginBounds.Width/2,
                    e.MarginBounds.Y + 3*(e.MarginBounds.Height/4), e.MarginBounds.Width/2, e.MarginBounds.Height/4),
                size);

            for (var i = 0; i < 8; i++)
                if (count > i) DrawBoard(e, rects[i], boards[i]);
        }

        /// <summary>
        /// Returns a size×size square centred in the given rectangle using integer division.
        /// Example: a 300×200 cell at (0,0) with size 150 gives (75, 25, 150, 150).
        /// </summary>
        private Rectangle CenteredRectangle(Rectangle rectangle, int size) {
            return new Rectangle {
                X = rectangle.X + rectangle.Width/2 - size/2,
                Y = rectangle.Y + rectangle.Height/2 - size/2,
                Width = size,
                Height = size
            };
        }

        /// <summary>
        /// Cell side is the slot width divided by the board size, and the rectangle is trimmed to a
        /// whole number of cells. Example: 270 wide with Size 4 gives 67-unit cells and a 268
        /// square. The font scales to a quarter of a cell.
        /// </summary>
        private void DrawBoard(PrintPageEventArgs e, Rectangle rectangle, Board board) {
            var size = rectangle.Width/board.Size; //square size
            rectangle.Width = size*board.Size;
            rectangle.Height = size*board.Size;


            var font = new Font("Arial", size/4);

            var topLeft = new Point(rectangle.X, rectangle.Y);
            var topRight = new Point(rectangle.X + rectangle.Width, rectangle.Y);
            var bottomLeft = new Point(rectangle.X, rectangle.Y + rectangle.Height);
            var bottomRight = new Point(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);

            var cagePen = new Pen(Brushes.Black, 4f);
            var gridPen = new Pen(Brushes.Gray, 1f);

            // Thin grid lines are drawn at offsets 0 to Size-1. The far right and bottom edges
            // come from the thick outline drawn next.
            for (var i = 0; i < board.Size; i++)
                e.Graphics.DrawLine(gridPen, new Point(rectangle.X, rectangle.Y + i*size),
                    new Point(rectangle.X + rectangle.Width, rectangle.Y + i*size));

            for (var i = 0; i < board.Size; i++)
                e.Graphics.DrawLine(gridPen, new Point(rectangle.X + i*size, rectangle.Y),
                    new Point(rectangle.X + i*size, rectangle.Y + rectangle.Height));

            e.Graphics.DrawLine(cagePen, topLeft, bottomLeft);
            e.Graphics.DrawLine(cagePen, topLeft, topRight);
            e.Graphics.DrawLine(cagePen, bottomRight, topRight);
            e.Graphics.DrawLine(cagePen, bottomRight, bottomLeft);

            // Maps each cell to the index of its cage. A cell coordinate splits into coor/Size as
            // the first index and coor%Size as the second, and the drawing below uses the first
            // index for x.
            var cageOfCell = new int[board.Size, board.Size];
            var cageIndex = 0;
            foreach (var cage in board.Cages) {
                foreach (var cell in cage.Cells) {
                    var coor = cell.Coor;
                    cageOfCell[coor/board.Size, coor%board.Size] = cageIndex;
                }
                cageIndex++;
            }

            // A thick line is drawn on each side of a cell whose neighbour belongs to a different
            // cage. Shared borders are drawn from both cells, and the outer edges are skipped
            // because the outline already covers them.
            for (var i = 0; i < board.Size; i++) {
                for (var ii = 0; ii < board.Size; ii++) {
                    var value = cageOfCell[i, ii];
                    var topleft = new Point(rectangle.X + i*size, rectangle.Y + ii*size);
                    var topright = new Point(rectangle.X + (i + 1)*size, rectangle.Y + ii*size);
                    var bottomleft = new Point(rectangle.X + i*size, rectangle.Y + (ii + 1)*size);
                    var bottomright = new Point(rectangle.X + (i + 1)*size, rectangle.Y + (ii + 1)*size);

                    if (i > 0 && cageOfCell[i - 1, ii] != value) e.Graphics.DrawLine(cagePen, topleft, bottomleft);
                    if (ii > 0 && cageOfCell[i, ii - 1] != value) e.Graphics.DrawLine(cagePen, topleft, topright);
                    if (i < board.Size - 1 && cageOfCell[i + 1, ii] != value) e.Graphics.DrawLine(cagePen, topright, bottomright);
                    if (ii < board.Size - 1 && cageOfCell[i, ii + 1] != value) e.Graphics.DrawLine(cagePen, bottomleft, bottomright);
                }
            }

            // Each cage is labelled in its first listed cell, horizontally centred and near the
            // top. It shows the result alone when the board's NoOp is set, otherwise the operator
            // and the result.
            foreach (var cage in board.Cages) {
                var coor = cage.Cells[0].Coor;
                var i = coor/board.Size; //x
                var ii = coor%board.Size; //y

                var text = "";
                if (board.NoOp) text = cage.Result.ToString();
                else text = cage.Operator + " " + cage.Result;
                var width = e.Graphics.MeasureString(text, font).Width;
                e.Graphics.DrawString(text, font, Brushes.Black,
                    new Point(rectangle.X + i*size + size/2 - (int) width/2, rectangle.Y + ii*size + size/11));
            }

            // Font and pens are created per board, so they are released before the next board is
            // drawn.
            font.Dispose();
            cagePen.Dispose();
            gridPen.Dispose();
        }

        /// <summary>
        /// Opens the fixed target through the operating system's shell, since Process.Start is
        /// given a plain string.
        /// </summary>
        private void Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            System.Diagnostics.Process.Start("www.puzzles.example");
        }
    }
}
