/*
 * Runs the rules of a twelve-entry solo journaling game on a Journey: setup sheets, a shuffled
 * 52-card deck, two tracks (Provision 0–6, Strain 0–4) and a list of entries. Stage runs from 0
 * (setup) to 1 (entries in play), 2 (epilogue) and 3 (finished). Each action checks its
 * preconditions through Require, which throws InvalidOperationException with a player-facing
 * message, and only then changes the journey. Within an entry the order is Recover if needed,
 * Draw, then Roll and Apply or NoRoll, then Complete. Next reports these same gates as a prompt,
 * and Validate checks the invariants whenever a journey is saved or loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TheWay
{
    public static class Game
    {
        static readonly RandomNumberGenerator Rng = RandomNumberGenerator.Create();

        /// <summary>
        /// Returns a uniform value in 0..max-1 by rejection. The limit is the largest multiple of
        /// max not above 2^32, and any draw at or above it is discarded so that no remainder is
        /// favoured. For max 6 the limit is 4294967292, so the four highest 32-bit values are drawn
        /// again. For max 1 nothing is rejected and the result is always 0.
        /// </summary>
        public static int Random(int max)
        {
            if (max < 1) throw new ArgumentOutOfRangeException("max");
            byte[] b = new byte[4];
            uint x; ulong limit = (ulong)0x100000000 / (uint)max * (uint)max;
            do { Rng.GetBytes(b); x = BitConverter.ToUInt32(b, 0); }
            while (x >= limit);
            return (int)(x % (uint)max);
        }

        public static Journey New()
        {
            // All sheet fields start empty: ten Character fields, twelve People fields and three
            // Threads. The deck holds cards 0 through 51 before it is shuffled.
            Journey j = new Journey { Character = Enumerable.Repeat("", 10).ToArray(), People = Enumerable.Repeat("", 12).ToArray(), Threads = Enumerable.Repeat("", 3).ToArray(), Deck = Enumerable.Range(0, 52).ToList() };
            Shuffle(j); return j;
        }

        public static void Shuffle(Journey j)
        {
            // Fisher–Yates shuffle: each position, working back from the end, swaps with a random
            // position at or below it, which gives every ordering an equal chance.
            for (int i = j.Deck.Count - 1; i > 0; i--)
            {
                int k = Random(i + 1); int t = j.Deck[i]; j.Deck[i] = j.Deck[k]; j.Deck[k] = t;
            }
        }

        public static bool Filled(string s) { return !string.IsNullOrWhiteSpace(s); }
        public static bool CharacterReady(Journey j) { return j.Character.All(Filled); }
        public static bool PeopleReady(Journey j) { return j.People.All(Filled); }

        /// <summary>
        /// Returns the first unmet setup requirement as a message, or an empty string once all
        /// Character fields, all twelve People fields and at least one thread are filled. Begin and
        /// Next both treat the empty string as ready.
        /// </summary>
        public static string Missing(Journey j)
        {
            if (!CharacterReady(j)) return "Complete every field on your Character sheet.";
            if (!PeopleReady(j)) return "Complete the three people on People Who Matter.";
            if (!j.Threads.Any(Filled)) return "Add one unresolved concern on Threads and Consequences.";
            return "";
        }

        public static Entry Current(Journey j) { return j.Entries.Count == 0 ? null : j.Entries[j.Entries.Count - 1]; }

        public static void Begin(Journey j)
        {
            Require(j.Stage == 0, "This journey has already begun.");
            Require(Missing(j) == "", Missing(j));
            // Entry 1 is created with the current tracks as both its before and after values.
            j.Stage = 1; AddEntry(j);
        }

        static void AddEntry(Journey j)
        {
            // Recovery counts as already done unless Provision is zero or Strain is at four, which
            // are the only cases Recover changes.
            j.Entries.Add(new Entry { Number = j.Entries.Count + 1, BeforeP = j.Provision, BeforeS = j.Strain, AfterP = j.Provision, AfterS = j.Strain, RecoveryDone = j.Provision > 0 && j.Strain < 4 });
        }

        /// <summary>
        /// Every in-entry action goes through Active, so none of them works before Begin or after
        /// entry 12 moves Stage to 2.
        /// </summary>
        public static Entry Active(Journey j) { Require(j.Stage == 1, "Begin your journey, or open Your Epilogue after Entry 12."); return Current(j); }

        public static void Recover(Journey j)
        {
            Entry e = Active(j);
            Require(!e.RecoveryDone, "Recovery is already complete.");
            Require(Filled(e.Recovery), "Describe seeking help or rest in the Journal Entry first.");
            // Recovery only lifts the extremes: Provision 0 becomes 1 and Strain 4 becomes 2. The
            // after values are refreshed so the live tracks still match the last entry.
            if (j.Provision == 0) j.Provision = 1;
            if (j.Strain == 4) j.Strain = 2;
            e.AfterP = j.Provision; e.AfterS = j.Strain; e.RecoveryDone = true;
        }

        public static bool NeedsScripture(Entry e) { return e.Number == 7 || e.Number == 9 || e.Number == 10 || e.Number == 11; }

        public static void Draw(Journey j)
        {
            Entry e = Active(j);
            // These guards run in the same order as the prompts in Next.
            Require(e.Card < 0, "You already drew this entry’s card. Open your Journal Entry.");
            Require(e.RecoveryDone, "First describe recovery in Journal Entry, then choose Apply recovery.");
            Require(e.Number != 6 || j.Route >= 0, "Choose an encounter route in Journal Entry before drawing.");
            Require(!NeedsScripture(e) || e.ScriptureRead, "Read the required passage in your Bible, then check the acknowledgment in Journal Entry.");
            Require(j.Deck.Count > 0, "No undrawn cards remain.");
            // Cards are taken from the top of the deck and removed, so each card sits either in
            // Deck or in one entry. Validate checks that these together form exactly 52 cards.
            e.Card = j.Deck[0]; j.Deck.RemoveAt(0);
        }

        public static void Roll(Journey j)
        {
            Entry e = Active(j); ReadyToResolve(e);
            Require(Filled(e.Intent) && Filled(e.Risk), "In Journal Entry, state your intended practical result and a plausible complication before rolling.");
            // Random(6)+1 gives a value from 1 to 6. A nonzero Roll marks a pending consequence
            // for Apply.
            e.Roll = Random(6) + 1;
        }

        static void ReadyToResolve(Entry e)
        {
            // Roll stays 0 until the die is rolled, so this check blocks rolling or skipping twice
            // on the same entry.
            Require(e.Card >= 0, "Draw this entry’s card first."); Require(e.Roll == 0 && !e.Resolved, "This entry already has a resolution. Write what happened."); Require(Filled(e.Choice), "Write your character’s choice in Journal Entry first.");
        }

        public static void NoRoll(Journey j)
        {
            // Resolves the entry without a roll. Roll stays 0 and the after values copy the
            // unchanged tracks.
            Entry e = Active(j); ReadyToResolve(e); e.Resolved = true; e.Consequence = "No roll needed; tracks unchanged."; e.AfterP = j.Provision; e.AfterS = j.Strain;
        }

        public static void Apply(Journey j, string action)
        {
            Entry e = Active(j); Require(e.Roll > 0 && !e.Resolved, "There is no pending consequence to apply.");
            // Rolls 1 to 4 cost one track step, and 5 or 6 give a benefit or no change. The
            // complication cost is open only when both other costs are blocked, at Provision 0 and
            // Strain 4. For example, a roll of 3 with Provision 0 and Strain 2 allows only s+.
            if (e.Roll <= 4)
            {
                if (action == "p-") { Require(j.Provision > 0, "Provision cannot go below zero."); j.Provision -= 1; e.Consequence = "Provision −1"; }
                else if (action == "s+") { Require(j.Strain < 4, "Strain cannot go above four."); j.Strain += 1; e.Consequence = "Strain +1"; }
                else { Require(action == "complication" && j.Provision == 0 && j.Strain == 4, "Choose an available cost."); Require(Filled(e.Risk), "Describe the new complication in the complication field."); e.Consequence = "New complication: " + e.Risk; }
            }
            else
            {
                if (action == "p+") { Require(j.Provision < 6, "Provision is already at six."); j.Provision += 1; e.Consequence = "Provision +1 (resources in the scene)"; }
                else if (action == "s-") { Require(j.Strain > 0, "Strain is already zero."); j.Strain -= 1; e.Consequence = "Strain −1 (relief in the scene)"; }
                else { Require(action == "none", "Choose a benefit or no change."); e.Consequence = "Progress; no track change."; }
            }
            // Recording the after values keeps the next entry's before values and Validate's final
            // track check in line with the live tracks.
            e.AfterP = j.Provision; e.AfterS = j.Strain; e.Resolved = true;
        }

        public static void Complete(Journey j)
        {
            Entry e = Active(j); Require(e.Resolved, "Resolve the practical outcome before completing this entry."); Require(Filled(e.Journal), "Write a few words in your journal before completing this entry."); Require(e.Number != 11 || Content.Responses.Contains(e.Response), "Choose your character’s response at Entry 11. No roll decides this."); e.Complete = true;
            // Entry 12 ends play and opens the epilogue stage. Any other entry immediately starts
            // the next one, with the tracks carried forward.
            if (e.Number == 12) j.Stage = 2; else AddEntry(j);
        }

        /// <summary>
        /// Stage 3 can only be reached from stage 2, and only with an epilogue written.
        /// </summary>
        public static void Finish(Journey j) { Require(j.Stage == 2, "Complete all twelve entries first."); Require(Filled(j.Epilogue), "Write your epilogue before finishing."); j.Stage = 3; }

        /// <summary>
        /// Each prompt tests the condition behind the next action's guard, in the order the actions
        /// must be taken, so the first unmet step is the one reported.
        /// </summary>
        public static string Next(Journey j)
        {
            if (j.Stage == 0) return Missing(j) == "" ? "Ready. Press Begin Your Journey." : Missing(j);
            if (j.Stage >= 2) return j.Stage == 2 ? "Open Your Epilogue and write your next season." : "Journey complete. Revisit or export your journal.";
            Entry e = Current(j);
            if (!e.RecoveryDone) return "Open Journal Entry and describe recovery.";
            if (e.Number == 6 && j.Route < 0) return "Open Journal Entry and choose your encounter route.";
            if (NeedsScripture(e) && !e.ScriptureRead) return "Open Journal Entry, read the Scripture passage, and acknowledge it.";
            if (e.Card < 0) return "Read your milestone in Journal Entry, then draw one card.";
            if (!Filled(e.Choice)) return "Open Journal Entry and write your character’s choice.";
            if (!e.Resolved && e.Roll == 0) return "Choose No roll needed, or record intent and complication and roll the die.";
            if (!e.Resolved) return "Open Journal Entry and apply one consequence.";
            return "Write what happened in Journal Entry, then complete the entry.";
        }

        static void Require(bool condition, string message) { if (!condition) throw new InvalidOperationException(message); }

        public static void Validate(Journey j)
        {
            // Rejects any journey that is not at schema 1, lacks the expected content tag, or has
            // an Id that is not 32 lowercase hex characters.
            if (j == null || j.Schema != 1 || j.ContentVersion != "book-v0.1" || j.Id == null || !Regex.IsMatch(j.Id, "^[a-f0-9]{32}$")) throw new InvalidDataException("Unsupported or damaged journey.");
            if (j.Character == null || j.Character.Length != 10 || j.People == null || j.People.Length != 12 || j.Threads == null || j.Threads.Length != 3 || j.Deck == null || j.Entries == null || j.Epilogue == null || j.ThreadHistory == null) throw new InvalidDataException("Missing journal sheets.");
            if (j.Character.Concat(j.People).Concat(j.Threads).Any(x => x == null) || j.Provision < 0 || j.Provision > 6 || j.Strain < 0 || j.Strain > 4 || j.Stage < 0 || j.Stage > 3 || j.Route < -1 || j.Route > 2) throw new InvalidDataException("Invalid sheet or track values.");
            // Stage 0 must have no entries. Later stages need one to twelve entries and complete
            // setup sheets, and stages 2 and 3 need all twelve entries.
            if (j.Stage == 0 && j.Entries.Count != 0 || (j.Stage > 0 && (j.Entries.Count < 1 || j.Entries.Count > 12 || !CharacterReady(j) || !PeopleReady(j))) || (j.Stage >= 2 && j.Entries.Count != 12)) throw new InvalidDataException("Inconsistent campaign progress.");
            // Starts from the undrawn deck and adds each drawn card below. Together they must be
            // exactly the cards 0..51 with no repeats.
            List<int> cards = new List<int>(j.Deck);
            for (int n = 0; n < j.Entries.Count; n++)
            {
                Entry e = j.Entries[n];
                if (e == null || e.Number != n + 1 || e.Card < -1 || e.Card > 51 || e.Roll < 0 || e.Roll > 6 || e.Journal == null || e.Choice == null || e.Intent == null || e.Risk == null || e.Recovery == null || e.Response == null || e.Consequence == null || e.BeforeP < 0 || e.BeforeP > 6 || e.AfterP < 0 || e.AfterP > 6 || e.BeforeS < 0 || e.BeforeS > 4 || e.AfterS < 0 || e.AfterS > 4) throw new InvalidDataException("Invalid journal entry.");
                // Every entry except the last must be complete. The last entry counts as complete
                // only once Stage has reached 2.
                bool last = n == j.Entries.Count - 1, completed = !last || j.Stage >= 2;
                if (e.Complete != completed || (e.Resolved && e.Card < 0) || (e.Roll > 0 && e.Card < 0) || (e.Card >= 0 && !e.RecoveryDone) || (e.Complete && (!e.Resolved || !Filled(e.Journal) || !Filled(e.Choice))) || (e.Card >= 0 && NeedsScripture(e) && !e.ScriptureRead)) throw new InvalidDataException("Inconsistent entry state.");
                if (e.Card >= 0) cards.Add(e.Card);
                // A drawn entry numbered 6 or later requires the route chosen at entry 6 to still
                // be set.
                if (e.Number >= 6 && e.Card >= 0 && j.Route < 0) throw new InvalidDataException("Missing encounter route.");
                if (e.Number == 11 && e.Complete && !Content.Responses.Contains(e.Response)) throw new InvalidDataException("Missing response.");
            }
            if (cards.Count != 52 || cards.Any(x => x < 0 || x >= 52) || cards.Distinct().Count() != 52) throw new InvalidDataException("The deck is incomplete or contains duplicate cards.");
            // The live tracks must equal the last entry's after values, which every track-changing
            // action updates.
            if (j.Entries.Count > 0 && (Current(j).AfterP != j.Provision || Current(j).AfterS != j.Strain)) throw new InvalidDataException("Tracks do not match the journal.");
            if (j.Stage == 3 && !Filled(j.Epilogue)) throw new InvalidDataException("Missing epilogue.");
        }

        /// <summary>
        /// Makes a deep copy by writing the journey to JSON in memory and reading it back, so the
        /// copy shares no lists or arrays with the source.
        /// </summary>
        public static Journey Clone(Journey j) { using (MemoryStream m = new MemoryStream()) { DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(Journey)); s.WriteObject(m, j); m.Position = 0; return (Journey)s.ReadObject(m); } }

        public static void Save(Journey j, string path)
        {
            // Validation runs before anything touches disk, so an inconsistent journey throws
            // InvalidDataException instead of being written.
            Validate(j);
            string dir = Path.GetDirectoryName(Path.GetFullPath(path)); Directory.CreateDirectory(dir);
            // The temporary file sits in the target's folder, so the final replace or move happens
            // within the same directory.
            string tmp = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".tmp");
            j.SavedUtc = DateTime.UtcNow.ToString("o");
            try
            {
                // CreateNew fails rather than overwrite an existing file, and Flush(true) pushes
                // the bytes to disk before the swap.
                using (FileStream f = new FileStream(tmp, FileMode.CreateNew, FileAccess.Write, FileShare.None)) { new DataContractJsonSerializer(typeof(Journey)).WriteObject(f, j); f.Flush(true); }
                // An existing save is replaced and its previous copy is kept as path plus .bak.
                // Otherwise the temporary file is moved into place.
                if (File.Exists(path)) File.Replace(tmp, path, path + ".bak"); else File.Move(tmp, path);
            }
            finally { if (File.Exists(tmp)) { try { File.Delete(tmp); } catch (IOException) { } } }
        }

        public static Journey Load(string path)
        {
            // Files larger than 20,000,000 bytes are refused before parsing, and the parsed
            // journey must pass Validate before it is returned.
            if (new FileInfo(path).Length > 20000000L) throw new InvalidDataException("This save is too large.");
            using (FileStream f = File.OpenRead(path)) { Journey j = (Journey)new DataContractJsonSerializer(typeof(Journey)).ReadObject(f); Validate(j); return j; }
        }

        public static string Export(Journey j)
        {
            StringBuilder r = new StringBuilder("THE WAY: A JOURNEY OF FAITH\r\n" + Content.Version + "\r\n\r\n");
            r.AppendLine("CHARACTER");
            string[] labels = { "Name", "Gender", "Home", "Livelihood", "Household", "Ambition", "Fear", "Starting belief", "Skill", "What wears you down" };
            for (int i = 0; i < 10; i++) r.AppendLine(labels[i] + ": " + j.Character[i]);
            r.AppendLine("\r\nPEOPLE WHO MATTER");
            // The twelve People fields print as three lines of four, joined by bullets.
            for (int i = 0; i < 3; i++) r.AppendLine(string.Join(" • ", j.People.Skip(i * 4).Take(4)));
            r.AppendLine("\r\nACTIVE THREADS"); foreach (string t in j.Threads.Where(Filled)) r.AppendLine(t);
            r.AppendLine("\r\nTHREADS / CONSEQUENCES NOTES\r\n" + j.ThreadHistory);
            foreach (Entry e in j.Entries)
            {
                // Titles and Milestones are looked up by entry number minus one. An unfinished
                // last entry is marked as in progress.
                r.AppendLine("\r\nENTRY " + e.Number + ": " + Content.Titles[e.Number - 1] + (e.Complete ? "" : " (in progress)"));
                r.AppendLine(Content.Milestones[e.Number - 1]);
                // Card name and text appear only once a card has been drawn, looked up by card
                // index.
                if (e.Card >= 0) r.AppendLine(Content.CardNames[e.Card] + "\r\n" + Content.CardTexts[e.Card]);
                r.AppendLine("Recovery: " + e.Recovery + "\r\nChoice: " + e.Choice + "\r\nIntent: " + e.Intent + "\r\nComplication: " + e.Risk + "\r\nRoll: " + (e.Roll == 0 ? "none" : e.Roll.ToString()) + "\r\nConsequence: " + e.Consequence + "\r\nProvision " + e.BeforeP + " → " + e.AfterP + "; Strain " + e.BeforeS + " → " + e.AfterS + "\r\nResponse: " + e.Response + "\r\n\r\n" + e.Journal);
            }
            r.AppendLine("\r\nYOUR EPILOGUE\r\n" + j.Epilogue);
            return r.ToString();
        }
    }
}
