using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Every test sets XDG_DATA_HOME, where Mono keeps LocalApplicationData, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheWay.Tests
{
    static class Play
    {
        /// <summary>A MainForm as Program.Main creates it, saving under a new temporary folder unless one is given.</summary>
        public static MainForm Main(string data = null)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data ?? Path.Combine(Path.GetTempPath(), "theway-" + Guid.NewGuid().ToString("N")));
            return new MainForm();
        }
        public static string Current(MainForm m) { return Path.Combine(m.SaveFolder, "current.way"); }
        public static Journey Saved(MainForm m) { return Game.Load(Current(m)); }
        public static IEnumerable<Control> All(Control c) { yield return c; foreach (Control k in c.Controls) foreach (Control x in All(k)) yield return x; }
        public static T Find<T>(Control c, Func<T, bool> match) where T : Control { return All(c).OfType<T>().First(match); }
        public static void Click(Control c, string text) { Find<Button>(c, b => b.Text == text).PerformClick(); }
        public static TextBox Box(Control c, string name) { return Find<TextBox>(c, b => b.AccessibleName == name); }
        public static Label Status(MainForm m) { return All(m).OfType<Label>().Last(); }
        /// <summary>Runs the form's message loop long enough for the 700 ms autosave timer.</summary>
        public static void Wait() { DateTime end = DateTime.Now.AddSeconds(1.2); while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); } }

        public static Journey Ready()
        {
            Journey j = Game.New();
            for (int i = 0; i < 10; i++) j.Character[i] = "c" + i;
            for (int i = 0; i < 12; i++) j.People[i] = "p" + i;
            j.Threads[0] = "An unpaid debt";
            return j;
        }
        /// <summary>Plays the current entry to its end without a roll.</summary>
        public static void Through(Journey j)
        {
            Entry e = Game.Current(j);
            if (e.Number == 6) j.Route = 1;
            e.ScriptureRead = Game.NeedsScripture(e);
            Game.Draw(j); e.Choice = "Stay"; Game.NoRoll(j);
            if (e.Number == 11) e.Response = Content.Responses[1];
            e.Journal = "Written."; Game.Complete(j);
        }
        /// <summary>A begun journey at the start of the given entry; 13 gives the epilogue stage.</summary>
        public static Journey At(int entry)
        {
            Journey j = Ready(); Game.Begin(j);
            while (j.Stage == 1 && Game.Current(j).Number < entry) Through(j);
            return j;
        }
    }
}
