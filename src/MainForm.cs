/*
 * Runs the main window of a journaling card game. It loads the live journey from a fixed file in
 * the user's local application data, shows it on a desk control and routes toolbar buttons and
 * desk requests into dialogs or game actions. Direct edits are marked by Edited and written out by
 * Flush after a 700 ms pause. Game moves go through Commit, which first flushes pending edits,
 * then applies the change to a clone, saves it and only then replaces State. Before another
 * journey replaces the live one, the live one is archived under its Id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace TheWay
{
    public sealed class MainForm : Form
    {
        /// <summary>
        /// The journey on screen. Commit, NewJourney and OpenJourney swap in a new object rather
        /// than changing it, while changes made to this object directly reach disk only after
        /// Edited marks it dirty and Flush runs.
        /// </summary>
        public Journey State;
        private Label status = new Label();
        private Label next = new Label();
        /// <summary>
        /// current.way, the Id-named archives and the copies of unreadable saves all live in this
        /// one folder.
        /// </summary>
        public readonly string SaveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Veltarel", "TheWay", "Journeys");
        private string CurrentPath { get { return Path.Combine(SaveFolder, "current.way"); } }
        private readonly Desk desk = new Desk();
        private readonly Button begin = new Button();
        private readonly Button sound = new Button();
        /// <summary>
        /// Each Edited call restarts this timer, so the autosave fires 700 ms after the last edit,
        /// not after the first.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 700 };
        /// <summary>
        /// True from an Edited call until a Flush or Commit saves successfully; a failed save
        /// leaves it set so a later Flush retries.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// The constructor assigns these inside a try, so the player can stay null if loading
        /// throws early; later code checks for null before using it.
        /// </summary>
        private readonly SoundPlayer shuffleSound;
        private readonly Stream soundStream;

        public MainForm()
        {
            Text = "The Way: A Journey of Faith — " + Content.Version;
            MinimumSize = new Size(1040, 760);
            Size = new Size(1360, 920);
            StartPosition = FormStartPosition.CenterScreen;
            AutoScaleMode = AutoScaleMode.Dpi;
            Font = new Font("Segoe UI", 10f);
            BackColor = Color.FromArgb(38, 56, 46);
            ForeColor = Color.FromArgb(253, 242, 218);
            // The icon is cloned so the form keeps a copy that outlives the disposed resource
            // stream and source icon.
            using (Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TheWay.Icon.ico"))
            using (Icon source = new Icon(iconStream))
                Icon = (Icon)source.Clone();
            // Read before any controls are built; if the save and its backup both fail, the
            // exception leaves the constructor.
            State = ReadInitial();
            // Rows hold the toolbar (48 px), the desk (all remaining height), the next-step line
            // (52 px) and the status line (28 px).
            var root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 48));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 52));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            Controls.Add(root);

            var top = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, WrapContents = false, Padding = new Padding(8, 5, 8, 0) };
            top.Controls.Add(Button("New journey", NewJourney));
            top.Controls.Add(Button("Open journey", OpenJourney));
            top.Controls.Add(Button("Save copy", SaveCopy));
            top.Controls.Add(Button("Export story", Export));
            top.Controls.Add(Button("How to play", delegate { ShowText("How to play", Content.Rules + "\n\n" + Content.Boundaries); }));
            top.Controls.Add(Button("Reading book", OpenBook));
            top.Controls.Add(Button("Feedback", delegate { OpenUrl("https://journey-feedback.example/the-way-a-journey-of-faith-feedback/"); }));
            sound.Text = ""; sound.AutoSize = true; sound.Height = 34;
            // Mute goes through Commit, so the setting is saved at once instead of waiting for the
            // timer.
            sound.Click += delegate { Commit(delegate(Journey j) { j.Muted = !j.Muted; }); };
            StyleButton(sound); top.Controls.Add(sound);
            begin.AutoSize = true; begin.Height = 34;
            // If Game.Begin runs and saves, the journal opens. If it throws or a save fails,
            // Commit shows the message and the player is sent to the first unfinished preparation
            // sheet.
            begin.Click += delegate { if (Commit(Game.Begin)) using (JournalForm f = new JournalForm(this)) f.ShowDialog(this); else OpenPreparation(); };
            StyleButton(begin); top.Controls.Add(begin);
            root.Controls.Add(top, 0, 0); root.Controls.Add(desk, 0, 1);
            next.Dock = DockStyle.Fill; next.Padding = new Padding(14, 5, 14, 0);
            next.Font = new Font("Segoe UI", 11f, FontStyle.Bold);
            root.Controls.Add(next, 0, 2);
            status.Dock = DockStyle.Fill; status.Padding = new Padding(14, 0, 0, 0); status.Text = "Your journal stays on this computer.";
            root.Controls.Add(status, 0, 3);
            desk.Requested += OpenObject;
            // The timer saves with tell set to false, so an autosave failure shows only in the
            // status line, not in a message box.
            timer.Tick += delegate { Flush(false); };
            try
            {
                soundStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TheWay.Shuffle.wav");
                shuffleSound = new SoundPlayer(soundStream);
                shuffleSound.Load();
            }
            catch (Exception)
            {
                status.Text = "Shuffle sound could not load; the game will still work.";
            }
            // Closing is cancelled when pending edits cannot be saved, and the error is shown
            // because tell is true.
            FormClosing += delegate(object s, FormClosingEventArgs e) { if (!Flush(true)) e.Cancel = true; };
            // Runs after the window is on its screen, so the 1040x760 minimum and 1360x920 size
            // set above can be shrunk to fit a smaller working area.
            Shown += delegate { FitToScreen(this); };
            UpdateDesk();
        }

        /// <summary>
        /// With no save file, a fresh journey starts. If the file cannot be read and a .bak exists,
        /// the user may recover from it. Otherwise an exception names the folder to keep. A failure
        /// to load the backup itself also propagates.
        /// </summary>
        private Journey ReadInitial()
        {
            if (!File.Exists(CurrentPath)) return Game.New();
            try { return Game.Load(CurrentPath); }
            catch (Exception problem)
            {
                string backup = CurrentPath + ".bak";
                if (File.Exists(backup) && MessageBox.Show("Your current save could not be read. Try the previous saved version? The unreadable file will be preserved." + "\n\n" + problem.Message, "Recover journal", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    Journey recovered = Game.Load(backup);
                    // The unreadable file is copied aside under a UTC timestamp down to
                    // milliseconds, so repeated recoveries get separate names. Copying happens
                    // before the next line overwrites current.way.
                    File.Copy(CurrentPath, Path.Combine(SaveFolder, "unreadable-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmssfff") + ".way"));
                    Game.Save(recovered, CurrentPath);
                    return recovered;
                }
                throw new InvalidDataException("Please preserve current.way and its .bak file in " + SaveFolder + " for recovery." + "\n" + problem.Message);
            }
        }
        /// <summary>
        /// With a 1280x720 working area, the minimum becomes 1000x660 and a 1360x920 form shrinks
        /// to 1260x700, placed 10 px in from the left and top. The minimum is lowered first so that
        /// it does not block the shrink.
        /// </summary>
        public static void FitToScreen(Form form)
        {
            Rectangle area = Screen.FromControl(form).WorkingArea;
            form.MinimumSize = new Size(Math.Min(1000, area.Width - 30), Math.Min(660, area.Height - 30));
            form.Size = new Size(Math.Min(form.Width, area.Width - 20), Math.Min(form.Height, area.Height - 20));
            form.Location = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
        }
        public static Button Button(string label, Action action)
        {
            Button b = new Button { Text = label, AutoSize = true, Height = 34, Margin = new Padding(3) };
            StyleButton(b); b.Click += delegate { action(); }; return b;
        }
        private static void StyleButton(Button b)
        {
            b.BackColor = Color.FromArgb(239, 222, 182); b.ForeColor = Color.FromArgb(40, 53, 42); b.FlatStyle = FlatStyle.Flat; b.Padding = new Padding(5, 2, 5, 2);
        }
        /// <summary>
        /// Meant for code that changes State in place. Restarting the timer keeps delaying the save
        /// while edits continue.
        /// </summary>
        public void Edited() { dirty = true; timer.Stop(); timer.Start(); status.Text = "Unsaved changes…"; }
        /// <summary>
        /// Returns true when nothing is pending or the save succeeds. On failure it returns false
        /// and leaves dirty set.
        /// </summary>
        public bool Flush(bool tell)
        {
            // Stopping the timer first means a tick already queued finds nothing left to save
            // after a manual flush.
            timer.Stop(); if (!dirty) return true;
            try { Game.Save(State, CurrentPath); dirty = false; status.Text = "Saved on this computer at " + DateTime.Now.ToString("t"); UpdateDesk(); return true; }
            catch (Exception e) { status.Text = "SAVE FAILED — keep the game open. Export your writing or retry."; if (tell) MessageBox.Show(e.Message, "Could not save", MessageBoxButtons.OK, MessageBoxIcon.Error); return false; }
        }
        /// <summary>
        /// Pending edits must be saved before the action runs; if that fails, nothing is applied.
        /// The action works on a clone, so if it or the save throws, State stays as it was and the
        /// exception text is shown to the player.
        /// </summary>
        public bool Commit(Action<Journey> action)
        {
            if (!Flush(true)) return false;
            // Inside this try, next is the cloned journey, not the label field; UpdateDesk still
            // uses the label.
            try { Journey next = Game.Clone(State); action(next); Game.Save(next, CurrentPath); State = next; dirty = false; status.Text = "Saved on this computer at " + DateTime.Now.ToString("t"); UpdateDesk(); return true; }
            catch (Exception e) { MessageBox.Show(e.Message, "The Way — next step", MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }
        }
        public void UpdateDesk()
        {
            // Begin is enabled only at stage 0; its label never changes.
            desk.Bind(State); next.Text = "NEXT  •  " + Game.Next(State); sound.Text = State.Muted ? "Sound: off" : "Sound: on"; begin.Text = "Begin Your Journey"; begin.Enabled = State.Stage == 0;
        }
        private void OpenPreparation()
        {
            // Sheets are checked in order: character, then people, and threads once both are
            // ready.
            if (!Game.CharacterReady(State)) OpenObject("character");
            else if (!Game.PeopleReady(State)) OpenObject("people");
            else OpenObject("threads");
        }
        /// <summary>
        /// Ids the switch does not list are ignored. Each modal sheet is followed by UpdateDesk, so
        /// changes made in the dialog show on the desk.
        /// </summary>
        private void OpenObject(string id)
        {
            switch (id)
            {
                case "character": using (SheetForm f = new SheetForm(this, "character")) f.ShowDialog(this); UpdateDesk(); break;
                case "people": using (SheetForm f = new SheetForm(this, "people")) f.ShowDialog(this); UpdateDesk(); break;
                case "threads": using (SheetForm f = new SheetForm(this, "threads")) f.ShowDialog(this); UpdateDesk(); break;
                case "journal": using (JournalForm f = new JournalForm(this)) f.ShowDialog(this); UpdateDesk(); break;
                case "epilogue": using (EpilogueForm f = new EpilogueForm(this)) f.ShowDialog(this); UpdateDesk(); break;
                case "glance": case "faceup":
                    Entry now = Game.Current(State);
                    // Stage 0 shows Preparation, stage 2 or above shows Epilogue, and any other
                    // stage shows the chapter with "Entry n of 12". The face-up section appears
                    // only when the current entry exists and has a card index of 0 or more.
                    ShowText("At a Glance", (State.Stage == 0 ? "Preparation" : State.Stage >= 2 ? "Epilogue" : Content.Chapter(now.Number) + "\nEntry " + now.Number + " of 12") + "\n\nProvision: " + State.Provision + " / 6\nStrain: " + State.Strain + " / 4\nCards remaining: " + State.Deck.Count + "\n\nNEXT\n" + Game.Next(State) + (now != null && now.Card >= 0 ? "\n\nFACE-UP CARD\n" + Content.CardNames[now.Card] + "\n\n" + Content.CardTexts[now.Card] : "\n\nNo face-up card for this entry.") + "\n\n" + Content.Boundaries);
                    break;
                case "shuffle":
                    // The sound plays only after a shuffle that was saved, only when not muted,
                    // and only if a player exists. A failure to play changes just the status text.
                    if (State.Deck.Count < 2) MessageBox.Show("Fewer than two undrawn cards remain.");
                    else if (Commit(Game.Shuffle) && !State.Muted && shuffleSound != null) { try { shuffleSound.Play(); } catch (Exception) { status.Text = "Cards shuffled and saved. Sound was unavailable."; } }
                    break;
                case "deck":
                    // The drawn card is saved before the journal opens.
                    if (Commit(Game.Draw)) using (JournalForm f = new JournalForm(this)) f.ShowDialog(this);
                    break;
                case "die":
                    if (Commit(Game.Roll)) using (ResolutionForm f = new ResolutionForm(this)) f.ShowDialog(this);
                    break;
            }
        }
        /// <summary>
        /// The file name comes from the journey's Id, so archiving the same journey again replaces
        /// its earlier archive.
        /// </summary>
        private void ArchiveCurrent()
        {
            Game.Save(State, Path.Combine(SaveFolder, State.Id + ".way"));
        }
        private void NewJourney()
        {
            if (MessageBox.Show("Start a new journey? Your current journey will be saved in your journey folder so you can open it again.", "New journey", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            if (!Flush(true)) return;
            // The new journey keeps the mute setting and is saved before it replaces State. A
            // failure in any step leaves State unchanged.
            try { ArchiveCurrent(); Journey n = Game.New(); n.Muted = State.Muted; Game.Save(n, CurrentPath); State = n; UpdateDesk(); OpenPreparation(); }
            catch (Exception e) { MessageBox.Show(e.Message, "Could not start a new journey"); }
        }
        private void OpenJourney()
        {
            if (!Flush(true)) return;
            using (OpenFileDialog d = new OpenFileDialog { Filter = "The Way journeys (*.way;*.bak)|*.way;*.bak", InitialDirectory = SaveFolder, Title = "Open a journey" })
            {
                if (d.ShowDialog(this) != DialogResult.OK) return;
                // The chosen file is loaded before anything is archived or overwritten, so a bad
                // file changes nothing. It accepts .bak files as well.
                try { Journey opened = Game.Load(d.FileName); ArchiveCurrent(); Game.Save(opened, CurrentPath); State = opened; UpdateDesk(); }
                catch (Exception e) { MessageBox.Show(e.Message, "Could not open journey"); }
            }
        }
        private void SaveCopy()
        {
            if (!Flush(true)) return;
            // Writes only the chosen file; current.way is not touched. Flushing first makes the
            // copy match what is on disk.
            using (SaveFileDialog d = new SaveFileDialog { Filter = "The Way journey (*.way)|*.way", FileName = "The-Way-Journey.way" })
                if (d.ShowDialog(this) == DialogResult.OK) { try { Game.Save(State, d.FileName); status.Text = "Journey copy saved."; } catch (Exception e) { MessageBox.Show(e.Message, "Could not save copy"); } }
        }
        public void Export()
        {
            // Exports State as it is in memory, including edits the timer has not saved yet.
            using (SaveFileDialog d = new SaveFileDialog { Filter = "Printable web page (*.html)|*.html|Text journal (*.txt)|*.txt", FileName = "The-Way-My-Journey.html" })
            {
                if (d.ShowDialog(this) != DialogResult.OK) return;
                try {
                    string story = Game.Export(State);
                    // FilterIndex counts from 1, so 1 is the HTML choice. The story is
                    // HTML-encoded inside a pre element, and the text choice writes it unchanged.
                    if (d.FilterIndex == 1) story = "<!doctype html><html lang=\"en\"><meta charset=\"utf-8\"><title>The Way — My Journey</title><style>body{max-width:800px;margin:40px auto;padding:24px;color:#24372d;font:18px/1.6 Georgia,serif}pre{white-space:pre-wrap;overflow-wrap:anywhere;font:inherit}@media print{body{margin:0;padding:0;font-size:12pt}}</style><h1>The Way: A Journey of Faith</h1><p>Print this page or choose your browser’s Save as PDF option.</p><pre>" + System.Net.WebUtility.HtmlEncode(story) + "</pre></html>";
                    // The text is written as UTF-8 with no byte-order mark.
                    File.WriteAllText(d.FileName, story, new UTF8Encoding(false));
                    status.Text = "Story exported. Open the file to read or print it.";
                } catch (Exception e) { MessageBox.Show(e.Message, "Could not export"); }
            }
        }
        public void ShowText(string title, string text)
        {
            using (PaperForm f = new PaperForm(this, title))
            {
                // Newlines become CRLF because a multiline TextBox breaks lines only on CRLF.
                f.Body.Controls.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Text = text.Replace("\n", "\r\n"), Font = new Font("Georgia", 12f), BackColor = PaperForm.Paper, ForeColor = Color.FromArgb(36, 49, 39) });
                f.ShowDialog(this);
            }
        }
        private void OpenBook()
        {
            // The reading book is given a Reference folder beside the journeys folder, and
            // whatever path it returns is opened through the shell.
            try { Process.Start(new ProcessStartInfo(EmbeddedAssets.ReadingBook(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Veltarel", "TheWay", "Reference"))) { UseShellExecute = true }); }
            catch (Exception e) { MessageBox.Show("The reading book could not be opened. Your game progress is unchanged.\n\n" + e.Message); }
        }
        private static void OpenUrl(string url)
        {
            // If the shell cannot open the address, it is shown in a message box so the user can
            // open it by hand.
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch (Exception e) { MessageBox.Show("Open this address in your browser:\n" + url + "\n\n" + e.Message); }
        }
        protected override void Dispose(bool disposing)
        { if (disposing) { timer.Dispose(); if (shuffleSound != null) shuffleSound.Dispose(); if (soundStream != null) soundStream.Dispose(); } base.Dispose(disposing); }
    }
}
