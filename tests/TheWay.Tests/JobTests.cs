/*
 * Drives the game through its forms and through Game's static methods, with one test per numbered
 * job, and checks both what is on screen and what reaches the save file. Each test gets its
 * MainForm from Play.Main, which points XDG_DATA_HOME at a fresh temporary folder, so no
 * current.way exists at the start. Play.At and Play.Through build journeys partway along without
 * using the forms. Most assertions reload current.way through Play.Saved, so they only pass if a
 * Commit, click or autosave actually wrote to disk. Play.Wait pumps the message loop for tests
 * that depend on the autosave timer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TheWay.Tests
{
    /// <summary>One test for each job in shared/JOBS.md, numbered as there.</summary>
    public class JobTests
    {
        [Fact]
        public void J01_StartsWithNewJourneyThenLoadsCurrentSave()
        {
            // Keeps the XDG_DATA_HOME folder that the first form used, so the second form below
            // opens the same save folder.
            string data;
            using (MainForm m = Play.Main())
            {
                // A new journey is at stage 0 with all 52 cards, and nothing is written until a
                // change is committed.
                Assert.Equal(0, m.State.Stage); Assert.Equal(52, m.State.Deck.Count); Assert.False(File.Exists(Play.Current(m)));
                // Commit with an action that does nothing still writes current.way, and the test
                // relies on that to create the save.
                m.State = Play.At(3); m.Commit(j => { });
                data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            }
            // Passing the same data folder makes the new form load current.way. Matching Ids show
            // that it loaded the journey written above rather than starting a fresh one.
            using (MainForm m = Play.Main(data)) { Assert.Equal(3, Game.Current(m.State).Number); Assert.Equal(m.State.Id, Play.Saved(m).Id); }
        }

        [Fact]
        public void J01_DamagedSaveWithoutBackupIsRefusedAndKept()
        {
            string folder;
            // This first form only supplies the folder path. It is disposed before the damaged
            // file is written.
            using (MainForm m = Play.Main()) { folder = m.SaveFolder; }
            // No current.way.bak is written, so there is no backup to fall back on.
            Directory.CreateDirectory(folder); File.WriteAllText(Path.Combine(folder, "current.way"), "{damaged");
            // A bare MainForm constructor reuses the XDG_DATA_HOME that Play.Main set above, so it
            // reads the damaged file.
            InvalidDataException x = Assert.Throws<InvalidDataException>(() => new MainForm());
            // The error names the folder, and the damaged file is left unchanged rather than
            // replaced by a new journey.
            Assert.Contains(folder, x.Message); Assert.Equal("{damaged", File.ReadAllText(Path.Combine(folder, "current.way")));
        }

        [Fact]
        public void J02_DeskAndNextFollowTheJourney()
        {
            using (MainForm m = Play.Main())
            {
                // UpdateDesk is called after State is replaced, so the NEXT label shows the ready
                // journey before it is read.
                m.Show(); m.State = Play.Ready(); m.UpdateDesk();
                // This one Label instance is checked before and after the commits below.
                Label next = Play.Find<Label>(m, l => l.Text.StartsWith("NEXT"));
                Assert.Equal("NEXT  •  Ready. Press Begin Your Journey.", next.Text);
                // The label must follow Game.Next after each Commit without another UpdateDesk
                // call.
                m.Commit(Game.Begin); m.Commit(Game.Draw);
                Assert.Equal("NEXT  •  " + Game.Next(m.State), next.Text); Assert.Contains("write your character’s choice", next.Text);
                // Once the journey has begun, the Begin button is disabled.
                Assert.False(Play.Find<Button>(m, b => b.Text == "Begin Your Journey").Enabled);
                Desk desk = Play.Find<Desk>(m, d => true);
                // The desk carries the same hint in AccessibleDescription.
                Assert.Equal(Game.Next(m.State), desk.AccessibleDescription);
                // Renders the desk in its drawn state to check that painting works; no pixels are
                // compared here.
                using (Bitmap b = new Bitmap(desk.Width, desk.Height)) desk.DrawToBitmap(b, desk.ClientRectangle);
            }
        }

        [Fact]
        public void J03_CharacterSheetWritesTenFieldsAndSaves()
        {
            using (MainForm m = Play.Main())
            using (SheetForm s = new SheetForm(m, "character"))
            {
                s.Show(m);
                // Play.All walks the whole control tree, so boxes inside nested panels are counted
                // too.
                TextBox[] boxes = Play.All(s).OfType<TextBox>().ToArray(); ComboBox[] choices = Play.All(s).OfType<ComboBox>().ToArray();
                // Eight boxes and two drop-downs make up the ten character fields.
                Assert.Equal(8, boxes.Length); Assert.Equal(2, choices.Length);
                // Each box gets the first four characters of its own accessible name, which gives
                // a distinct value per field; this needs every name to be at least four characters
                // long.
                foreach (TextBox b in boxes) b.Text = b.AccessibleName.Substring(0, 4);
                choices[0].SelectedIndex = 1; choices[1].SelectedIndex = 4;
                // These values are checked before Save & close, so the fields write into State as
                // they change. Slots 1 and 3 come from the two drop-downs, between the text
                // fields.
                Assert.Equal("Name", m.State.Character[0]); Assert.Equal("Man", m.State.Character[1]); Assert.Equal(Content.Backgrounds[4], m.State.Character[3]);
                Play.Click(s, "Save & close");
                // With all ten fields filled, the saved journey passes CharacterReady.
                Journey saved = Play.Saved(m); Assert.Equal(m.State.Character, saved.Character); Assert.True(Game.CharacterReady(saved));
            }
        }

        [Fact]
        public void J04_PeopleSheetWritesThreePeopleOfFourFields()
        {
            using (MainForm m = Play.Main())
            using (SheetForm s = new SheetForm(m, "people"))
            {
                s.Show(m);
                TextBox[] boxes = Play.All(s).OfType<TextBox>().ToArray();
                Assert.Equal(12, boxes.Length);
                // i / 4 is the person and i % 4 the field. For example, i = 8 gives "person 2
                // field 0", which must land in People[8]; this shows the boxes map in order to
                // People, four per person.
                for (int i = 0; i < 12; i++) boxes[i].Text = "person " + i / 4 + " field " + i % 4;
                Play.Click(s, "Save & close");
                Journey saved = Play.Saved(m); Assert.Equal("person 2 field 0", saved.People[8]); Assert.True(Game.PeopleReady(saved));
            }
        }

        [Fact]
        public void J05_ThreadsSheetKeepsThreadsAndListsConsequences()
        {
            using (MainForm m = Play.Main())
            {
                // At(2) plays entry 1 through with no roll, so exactly one consequence exists to
                // be listed.
                m.State = Play.At(2);
                using (SheetForm s = new SheetForm(m, "threads"))
                {
                    s.Show(m);
                    // The box labelled thread 3 maps to Threads[2], the third slot counting from
                    // zero.
                    Play.Box(s, "Active thread 3").Text = "A broken promise";
                    Play.Box(s, "Resolved threads, carried-forward concerns, and personal consequences").Text = "The debt is paid.";
                    // The consequence list is the only read-only text box on the sheet.
                    TextBox recorded = Play.Find<TextBox>(s, b => b.ReadOnly);
                    // Entry 2 is still in progress, so it has no line yet.
                    Assert.StartsWith("Entry 1: No roll needed; tracks unchanged.", recorded.Text); Assert.DoesNotContain("Entry 2", recorded.Text);
                    Play.Click(s, "Save & close");
                }
                // The history box is stored whole in ThreadHistory.
                Journey saved = Play.Saved(m); Assert.Equal("A broken promise", saved.Threads[2]); Assert.Equal("The debt is paid.", saved.ThreadHistory);
            }
        }

        [Fact]
        public void J06_BeginStartsEntryOneOnlyWhenPrepared()
        {
            using (MainForm m = Play.Main())
            {
                // Begin is tried on a clone so the refusal cannot touch m.State. The empty
                // character sheet is the first thing reported missing.
                Assert.Equal("Complete every field on your Character sheet.", Assert.Throws<InvalidOperationException>(() => Game.Begin(Game.Clone(m.State))).Message);
                m.State = Play.Ready();
                // Commit returns true when the action succeeded, and the save is then checked on
                // disk.
                Assert.True(m.Commit(Game.Begin));
                Journey saved = Play.Saved(m);
                Assert.Equal(1, saved.Stage); Assert.Equal(1, Game.Current(saved).Number);
            }
        }

        [Fact]
        public void J07_JournalWritesTheEntryAndCompletesIt()
        {
            using (MainForm m = Play.Main())
            {
                // Entry 1 is drawn and resolved in memory, so only the journal writing stands
                // between it and Complete.
                m.State = Play.At(1); Game.Draw(m.State); Game.Current(m.State).Choice = "Mend the nets"; Game.NoRoll(m.State);
                using (JournalForm f = new JournalForm(m))
                {
                    f.Show(m);
                    TextBox guide = Play.Box(f, "Scene, card, and guidance");
                    // CRLF in the box is turned into LF before comparing, so the multi-line
                    // milestone text matches.
                    Assert.Contains(Content.Milestones[0], guide.Text.Replace("\r\n", "\n")); Assert.Contains(Content.CardNames[Game.Current(m.State).Card], guide.Text);
                    Play.Box(f, "Your journal writing").Text = "The smell of fish at dawn.";
                    Play.Click(f, "Complete this entry");
                }
                Journey saved = Play.Saved(m);
                // Completing the entry makes entry 2 the current one.
                Assert.Equal("The smell of fish at dawn.", saved.Entries[0].Journal); Assert.True(saved.Entries[0].Complete); Assert.Equal(2, Game.Current(saved).Number);
            }
        }

        [Fact]
        public void J08_ChoiceAndOutcomeDrawsRollsAndApplies()
        {
            using (MainForm m = Play.Main())
            {
                m.State = Play.At(1);
                using (ResolutionForm f = new ResolutionForm(m))
                {
                    f.Show(m);
                    Play.Click(f, "Draw this entry’s card");
                    // Roll needs the choice, the intent and the complication all filled in, so the
                    // three boxes are set first.
                    Play.Box(f, "My character chooses to…").Text = "Ask for an advance";
                    Play.Box(f, "Intended practical result").Text = "The buyer pays early";
                    Play.Box(f, "A plausible complication if this proves difficult").Text = "He wants a discount";
                    Play.Click(f, "Roll the die");
                    // The die is random, so the test reads it back and picks a button that is
                    // valid for it: 1–4 shows a cost, 5–6 a benefit.
                    int roll = Game.Current(m.State).Roll;
                    Play.Click(f, roll <= 4 ? "Cost: Provision −1" : "The scene provides resources: Provision +1");
                    Assert.Contains("Recorded: Provision", Play.All(f).OfType<Label>().Select(l => l.Text).First(t => t.StartsWith("Recorded")));
                }
                Journey saved = Play.Saved(m); Entry e = Game.Current(saved);
                // The expected values imply that Provision starts at 3. A roll of 3 gives 3 − 1 =
                // 2, and a roll of 6 gives 3 + 1 = 4.
                Assert.True(e.Resolved); Assert.Equal("Ask for an advance", e.Choice); Assert.Equal(e.Roll <= 4 ? 2 : 4, saved.Provision);
            }
        }

        [Fact]
        public void J09_DrawTakesTheTopCard()
        {
            using (MainForm m = Play.Main())
            {
                // Deck[0] is the top card, the one Draw takes.
                m.State = Play.At(1); int top = m.State.Deck[0];
                Assert.True(m.Commit(Game.Draw));
                Journey saved = Play.Saved(m);
                // The card leaves the deck entirely, so 51 remain.
                Assert.Equal(top, Game.Current(saved).Card); Assert.Equal(51, saved.Deck.Count); Assert.DoesNotContain(top, saved.Deck);
            }
        }

        [Fact]
        public void J10_ShuffleFromTheDeskReordersAndSaves()
        {
            using (MainForm m = Play.Main())
            {
                // The form is shown so its desk buttons can be clicked; PerformClick has no effect
                // on a control that cannot be selected.
                m.Show(); int[] before = m.State.Deck.ToArray();
                Play.Find<Button>(m, b => b.AccessibleName == "Shuffle remaining cards").PerformClick();
                int[] after = Play.Saved(m).Deck.ToArray();
                // The order must change while the set of cards stays the same. A shuffle that
                // happened to return the same order would fail this test.
                Assert.NotEqual(before, after); Assert.Equal(before.OrderBy(x => x), after.OrderBy(x => x));
            }
        }

        [Fact]
        public void J11_RollRecordsOneToSix()
        {
            using (MainForm m = Play.Main())
            {
                m.State = Play.At(1); Game.Draw(m.State);
                // Sets directly the three fields that Roll requires.
                Entry e = Game.Current(m.State); e.Choice = "Go"; e.Intent = "Arrive"; e.Risk = "Rain";
                Assert.True(m.Commit(Game.Roll));
                Assert.InRange(Game.Current(Play.Saved(m)).Roll, 1, 6);
            }
        }

        [Fact]
        public void J12_FaceUpCardOnTheDeskFollowsTheDraw()
        {
            using (MainForm m = Play.Main())
            {
                m.State = Play.At(1); m.Show(); m.UpdateDesk();
                Desk desk = Play.Find<Desk>(m, d => true);
                // The bounds of the face-up card button mark the area of the desk to compare.
                Rectangle card = Play.Find<Button>(desk, b => b.AccessibleName == "Read the current face-up card").Bounds;
                // Builds one string from the ARGB value of every pixel in that area, row by row: i
                // % width gives x and i / width gives y.
                Func<string> picture = () => { using (Bitmap b = new Bitmap(desk.Width, desk.Height)) { desk.DrawToBitmap(b, desk.ClientRectangle); return string.Concat(Enumerable.Range(0, card.Width * card.Height).Select(i => b.GetPixel(card.X + i % card.Width, card.Y + i / card.Width).ToArgb())); } };
                string undrawn = picture();
                m.Commit(Game.Draw);
                // Drawing must change how the face-up card looks.
                Assert.NotEqual(undrawn, picture());
            }
        }

        [Fact]
        public void J13_EpilogueOpensAfterEntryTwelveAndFinishes()
        {
            using (MainForm m = Play.Main())
            {
                // At(12) stops at the start of entry 12, still at stage 1.
                m.State = Play.At(12);
                // Before the epilogue stage, the epilogue form offers no text boxes.
                using (EpilogueForm f = new EpilogueForm(m)) Assert.Empty(Play.All(f).OfType<TextBox>());
                // Completing entry 12 moves the journey to stage 2.
                Play.Through(m.State); Assert.Equal(2, m.State.Stage);
                using (EpilogueForm f = new EpilogueForm(m))
                {
                    f.Show(m);
                    Play.Box(f, "The road ahead").Text = "Back to the boats, but not alone.";
                    // Typing in the box updates State at once, before any save.
                    Assert.Equal("Back to the boats, but not alone.", m.State.Epilogue);
                    Assert.True(m.Commit(Game.Finish));
                }
                // Finish moves the journey to stage 3, and that is what gets saved.
                Assert.Equal(3, Play.Saved(m).Stage);
            }
        }

        [Fact]
        public void J14_NewJourneyArchivesTheCurrentOne()
        {
            using (MainForm m = Play.Main())
            {
                m.State = Play.At(2);
                // ArchiveCurrent is private and is called by reflection, so renaming it breaks
                // this test.
                typeof(MainForm).GetMethod("ArchiveCurrent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m, null);
                // The archive is written as the journey's Id plus .way in the save folder.
                Assert.Equal(2, Game.Current(Game.Load(Path.Combine(m.SaveFolder, m.State.Id + ".way"))).Number);
                Journey fresh = Game.New();
                // A new journey gets a different Id, 52 distinct cards and stage 0.
                Assert.NotEqual(m.State.Id, fresh.Id); Assert.Equal(52, fresh.Deck.Distinct().Count()); Assert.Equal(0, fresh.Stage);
            }
        }

        [Fact]
        public void J15_OpenLoadsWayAndBakAndRefusesOthers()
        {
            // The folder is not created here, so Save has to create it.
            string folder = Path.Combine(Path.GetTempPath(), "theway-" + Guid.NewGuid().ToString("N")), path = Path.Combine(folder, "mine.way");
            // Saving twice to the same path turns the first save into mine.way.bak.
            Journey j = Play.At(2); Game.Save(j, path); Play.Through(j); Game.Save(j, path);
            // The current file is at entry 3 and the backup is one step behind, at entry 2.
            Assert.Equal(3, Game.Current(Game.Load(path)).Number); Assert.Equal(2, Game.Current(Game.Load(path + ".bak")).Number);
            // A file holding only a Schema value of 2 must be refused.
            File.WriteAllText(path, "{\"Schema\":2}");
            Assert.Throws<InvalidDataException>(() => Game.Load(path));
        }

        [Fact]
        public void J16_SaveCopyWritesTheChosenFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "theway-" + Guid.NewGuid().ToString("N"), "The-Way-Journey.way");
            // At(4) has three completed entries plus the current one, which is four entries in
            // all.
            Journey j = Play.At(4); Game.Save(j, path);
            Journey copy = Game.Load(path);
            Assert.Equal(j.Id, copy.Id); Assert.Equal(j.Deck, copy.Deck); Assert.Equal(4, copy.Entries.Count);
        }

        [Fact]
        public void J17_ExportTellsTheStory()
        {
            // The angle brackets check that the export keeps the name's text unchanged.
            Journey j = Play.At(2); j.Character[0] = "Miriam <of Magdala>";
            string story = Game.Export(j);
            // A completed entry's title ends with a newline and no suffix. The current entry is
            // marked "(in progress)".
            Assert.Contains("Name: Miriam <of Magdala>", story); Assert.Contains("ENTRY 1: The work of your hands" + Environment.NewLine, story);
            Assert.Contains(Content.CardNames[j.Entries[0].Card], story); Assert.Contains("ENTRY 2: The life expected of you (in progress)", story);
        }

        [Fact]
        public void J19_ReadingBookIsWrittenOnlyWhenItDiffers()
        {
            string folder = Path.Combine(Path.GetTempPath(), "theway-" + Guid.NewGuid().ToString("N"));
            // ReadingBook writes the embedded book into the folder and returns its path. The file
            // is expected to begin with the PDF signature.
            string path = EmbeddedAssets.ReadingBook(folder);
            byte[] book = File.ReadAllBytes(path);
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(book, 0, 4));
            // The timestamp is moved back. When the contents are identical, a second call must
            // leave the file untouched, so the old time survives.
            DateTime old = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc); File.SetLastWriteTimeUtc(path, old);
            EmbeddedAssets.ReadingBook(folder); Assert.Equal(old, File.GetLastWriteTimeUtc(path));
            // After the file is changed, the next call restores the embedded bytes and returns the
            // same path.
            File.WriteAllText(path, "changed");
            Assert.Equal(path, EmbeddedAssets.ReadingBook(folder)); Assert.Equal(book, File.ReadAllBytes(path));
        }

        [Fact]
        public void J21_SoundButtonTogglesMutedAndSaves()
        {
            using (MainForm m = Play.Main())
            {
                // The button label shows the current state, so clicking "Sound: on" mutes the
                // game.
                m.Show(); Play.Click(m, "Sound: on");
                Assert.True(Play.Saved(m).Muted); Assert.Equal("Sound: off", Play.Find<Button>(m, b => b.Text.StartsWith("Sound")).Text);
            }
        }

        [Fact]
        public void J22_AutosaveAfterTypingStopsAndKeepsBackup()
        {
            using (MainForm m = Play.Main())
            using (SheetForm s = new SheetForm(m, "threads"))
            {
                s.Show(m);
                Play.Box(s, "Active thread 1").Text = "First";
                // Play.Status reads the last label on the form. It reports unsaved changes as soon
                // as the text changes.
                Assert.Equal("Unsaved changes…", Play.Status(m).Text);
                // Waiting 1.2 s runs past the 700 ms autosave timer.
                Play.Wait();
                Assert.StartsWith("Saved on this computer", Play.Status(m).Text); Assert.Equal("First", Play.Saved(m).Threads[0]);
                Play.Box(s, "Active thread 1").Text = "Second"; Play.Wait();
                // The second autosave moves the first one into the .bak file.
                Assert.Equal("Second", Play.Saved(m).Threads[0]); Assert.Equal("First", Game.Load(Play.Current(m) + ".bak").Threads[0]);
            }
        }

        [Fact]
        public void J22_FailedAutosaveKeepsTheEditsUnsaved()
        {
            using (MainForm m = Play.Main())
            {
                // A directory placed at the path of current.way makes writing the file fail.
                Directory.CreateDirectory(Play.Current(m));
                // Edited marks the journey as changed and starts the autosave timer.
                m.State.Threads[0] = "Kept"; m.Edited(); Play.Wait();
                Assert.StartsWith("SAVE FAILED", Play.Status(m).Text);
                // With the directory removed, another Edited makes the save succeed, and the
                // earlier edit is still in State.
                Directory.Delete(Play.Current(m)); m.Edited(); Play.Wait();
                Assert.Equal("Kept", Play.Saved(m).Threads[0]);
            }
        }
    }
}
