using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Generator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GamePrinter.Tests {
    // Needs a display (Xvfb) and, for the previews, a printer (stubs/printer/start-cups-pdf.sh).
    public class MainFormTests {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        // The Czech tests leave the thread's cultures in Czech; each test starts in English.
        public MainFormTests() {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>
        /// GetField gives null for an unknown name, so a renamed field fails here with a
        /// NullReferenceException.
        /// </summary>
        private static T Get<T>(MainForm form, string field) {
            return (T) typeof(MainForm).GetField(field, Private).GetValue(form);
        }

        private static object Call(MainForm form, string method, params object[] args) {
            return typeof(MainForm).GetMethod(method, Private).Invoke(form, args);
        }

        // Sets the controls as a user would and runs the document the way the preview dialog does.
        // Gives, per page, the boards drawn and whether the footer line is there.
        private static List<Tuple<int, bool>> Preview(MainForm form, string size, string difficulty, string perPage, int count) {
            foreach (var radio in new[] {size, difficulty, perPage}) Get<RadioButton>(form, radio).Checked = true;
            Get<TrackBar>(form, "GameCountBar").Value = count;
            Get<TrackBar>(form, "SpacingTrackBar").Value = 20;
            Call(form, "UpdateSettings");
            return Pages(form);
        }

        private static List<Tuple<int, bool>> Pages(MainForm form) {
            // Renders the pages into images instead of sending them to the printer.
            var controller = new PreviewPrintController();
            var document = Get<PrintDocument>(form, "document");
            document.PrintController = controller;
            document.Print();
            return controller.GetPreviewPageInfo().Select(p => Shapes((Bitmap) p.Image)).ToList();
        }

        // Dark shapes of the page: boards (thick border and cage lines, at least 100 px each way;
        // labels are smaller) and the footer line (long and thin).
        private static Tuple<int, bool> Shapes(Bitmap page) {
            int w = page.Width, h = page.Height, boards = 0;
            var footer = false;
            // Locked as 32bpp ARGB, so each pixel is one int and rows have no padding. This makes
            // px[y*w + x] the pixel at (x, y).
            var data = page.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var px = new int[w*h];
            Marshal.Copy(data.Scan0, px, 0, px.Length);
            page.UnlockBits(data);
            // Black (borders, labels, footer), not the gray grid lines nor the white or empty background.
            var dark = px.Select(Color.FromArgb).Select(c => c.A > 128 && c.R + c.G + c.B < 300).ToArray();
            var stack = new Stack<int>();
            for (var start = 0; start < dark.Length; start++) {
                if (!dark[start]) continue;
                int x0 = w, y0 = h, x1 = 0, y1 = 0;
                // A pixel is cleared before it is pushed, so each pixel is visited once and the
                // outer loop skips pixels already in a shape.
                dark[start] = false;
                stack.Push(start);
                while (stack.Count > 0) {
                    var p = stack.Pop();
                    int x = p%w, y = p/w;
                    x0 = Math.Min(x0, x); x1 = Math.Max(x1, x); y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
                    // The left and right steps check x, so a pixel never joins the end of the row
                    // above or the start of the row below. Up and down steps past the image fail
                    // the bounds test below.
                    foreach (var n in new[] {x > 0 ? p - 1 : -1, x < w - 1 ? p + 1 : -1, p - w, p + w})
                        if (n >= 0 && n < dark.Length && dark[n]) {
                            dark[n] = false;
                            stack.Push(n);
                        }
                }
                // Differences of 100 and 400 mean shapes at least 101 and 401 px across. A footer
                // is at most 4 px tall.
                if (x1 - x0 >= 100 && y1 - y0 >= 100) boards++;
                else if (x1 - x0 >= 400 && y1 - y0 < 4) footer = true;
            }
            return Tuple.Create(boards, footer);
        }

        [Fact]
        public void PreviewDrawsChosenBoardsPerPageTheRestOnTheLastAndTheSameOnTheNextRun() {
            using (var form = new MainForm()) {
                var pages = Preview(form, "Size6", "radioButton6", "radioButton3", 10);
                Assert.Equal(new[] {4, 4, 2}, pages.Select(p => p.Item1));
                Assert.All(pages, p => Assert.True(p.Item2));
                // Printing from the preview runs the document again with the same settings.
                Assert.Equal(new[] {4, 4, 2}, Pages(form).Select(p => p.Item1));
            }
        }

        [Fact]
        public void ExpertAndMixedGiveBoardsExpertWithoutOperators() {
            using (var form = new MainForm()) {
                Assert.Equal(new[] {3}, Preview(form, "Size10", "radioButton7", "radioButton5", 3).Select(p => p.Item1));
                Assert.Equal(new[] {1, 1}, Preview(form, "Size7", "radioButton8", "radioButton1", 2).Select(p => p.Item1));
                Assert.All((List<Board>) Call(form, "GetBoards", 4, 5, 3), b => Assert.True(b.NoOp));
                // Relies on forty boards being enough for all three difficulties and both NoOp
                // values to appear.
                var mixed = (List<Board>) Call(form, "GetBoards", 40, 4, 4);
                Assert.Equal(new[] {0, 1, 2}, mixed.Select(b => b.Difficulty).Distinct().OrderBy(d => d));
                Assert.Equal(new[] {false, true}, mixed.Select(b => b.NoOp).Distinct().OrderBy(n => n));
            }
        }

        [Fact]
        public void CzechAndBackChangesEveryTextAndKeepsTheCount() {
            using (var form = new MainForm()) {
                var controls = new List<Control>();
                Call(form, "BuildControlList", form.Controls, controls);
                Get<TrackBar>(form, "GameCountBar").Value = 7;
                Get<TrackBar>(form, "SpacingTrackBar").Value = 25;
                // Recorded after the track bars move, so the counts shown in the text boxes are
                // part of what must come back.
                var english = controls.ToDictionary(c => c, c => c.Text);
                // Texts that read the same in both languages.
                var same = new[] {"Size4", "Size5", "Size6", "Size7", "Size8", "Size9", "Size10", "radioButton7", "Link",
                    "GameCountBox", "SpacingTextBox", "GameCountBar", "SpacingTrackBar"};

                Get<RadioButton>(form, "LanguageCzech").Checked = true;
                Assert.All(controls.Where(c => !same.Contains(c.Name)), c => Assert.NotEqual(english[c], c.Text));
                Assert.Equal("7", Get<TextBox>(form, "GameCountBox").Text);
                Assert.Equal("25", Get<TextBox>(form, "SpacingTextBox").Text);

                Get<RadioButton>(form, "LanguageEnglish").Checked = true;
                Assert.All(controls, c => Assert.Equal(english[c], c.Text));
            }
        }

        [Fact]
        public void StartedUnderCzechCultureOpensInCzech() {
            // Only the format culture is Czech, and that alone must select the Czech language.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            using (var form = new MainForm()) {
                Assert.True(Get<RadioButton>(form, "LanguageCzech").Checked);
                Assert.Equal("Vytvorit nahled", Get<Button>(form, "GeneratePreviewButton").Text);
            }
        }

        [Fact]
        public void WithoutPrinterGenerateSaysNoPrintersInstalled() {
            using (var form = new MainForm())
            using (var timer = new System.Windows.Forms.Timer {Interval = 500}) {
                // Mono's printer name on a machine without print queues.
                Get<PrintDocument>(form, "document").PrinterSettings.PrinterName = "";
                var opened = new List<Form>();
                // The click blocks in a modal message box. The timer ticks inside its loop,
                // records every open form and closes it, so the click returns.
                timer.Tick += (s, e) => {
                    foreach (Form f in Application.OpenForms) opened.Add(f);
                    opened.ForEach(f => f.Close());
                };
                timer.Start();
                Call(form, "GeneratePreviewButton_Click", null, EventArgs.Empty);
                // The same box can be recorded on more than one tick before it closes, hence
                // Distinct.
                Assert.Equal("Error", Assert.Single(opened.Distinct()).Text);
            }
        }
    }
}
