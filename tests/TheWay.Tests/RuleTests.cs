/*
 * Checks Game's rules directly on Journey objects built with Play.Ready, Play.At and Play.Through,
 * without opening any form. Most tests push a journey up to a refusal, check the exact
 * InvalidOperationException message, then meet the rule and go on. Each assert therefore depends
 * on the ones before it in the same test. The last tests cover Validate, Load's size limit and
 * Content.Scripture.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace TheWay.Tests
{
    /// <summary>The rules, refusals and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Returns the message so each test can check the exact wording, or its start.
        /// </summary>
        static string Refusal(Action action) { return Assert.Throws<InvalidOperationException>(action).Message; }

        [Fact]
        public void MissingNamesTheFirstUnfinishedSheetAndBeginRefuses()
        {
            // A single space counts as missing, just as an empty string does.
            Journey j = Play.Ready(); j.Character[9] = " "; j.People[11] = ""; j.Threads[0] = "";
            // Missing reports the first unfinished sheet, checking in order Character, People,
            // then Threads.
            Assert.Equal("Complete every field on your Character sheet.", Game.Missing(j));
            j.Character[9] = "Tired hands";
            // Begin refuses with the same text that Missing gives.
            Assert.Equal("Complete the three people on People Who Matter.", Refusal(() => Game.Begin(j)));
            j.People[11] = "Tense";
            Assert.Equal("Add one unresolved concern on Threads and Consequences.", Game.Missing(j));
            // Any one thread slot is enough; here it is Threads[2], not the first slot.
            j.Threads[2] = "A question"; Game.Begin(j);
            Assert.Equal("This journey has already begun.", Refusal(() => Game.Begin(j)));
        }

        [Fact]
        public void RecoveryLiftsOnlyTheLimitsAndNeedsADescription()
        {
            // Provision 0 and Strain 4 are set before entry 2 is completed, so entry 3 opens
            // needing recovery.
            Journey j = Play.At(2); j.Provision = 0; j.Strain = 4; Play.Through(j);
            Entry e = Game.Current(j);
            Assert.False(e.RecoveryDone); Assert.Equal("Open Journal Entry and describe recovery.", Game.Next(j));
            Assert.StartsWith("First describe recovery", Refusal(() => Game.Draw(j)));
            Assert.StartsWith("Describe seeking help", Refusal(() => Game.Recover(j)));
            e.Recovery = "My brother shares his bread."; Game.Recover(j);
            // Recovery raises Provision from 0 to 1 and lowers Strain from 4 to 2, and records
            // both in AfterP and AfterS.
            Assert.Equal(1, j.Provision); Assert.Equal(2, j.Strain); Assert.Equal(1, e.AfterP); Assert.Equal(2, e.AfterS);
            Assert.Equal("Recovery is already complete.", Refusal(() => Game.Recover(j)));
        }

        [Fact]
        public void DrawWaitsForRouteAndScriptureAndKeepsFiftyTwoCards()
        {
            // At entry 6, Draw waits until a route has been chosen.
            Journey j = Play.At(6);
            Assert.StartsWith("Choose an encounter route", Refusal(() => Game.Draw(j)));
            // Play.Through sets Route 1 at entry 6. Entry 7 then needs its passage read before a
            // card can be drawn.
            Play.Through(j);
            Assert.StartsWith("Read the required passage", Refusal(() => Game.Draw(j)));
            Game.Current(j).ScriptureRead = true; Game.Draw(j);
            Assert.StartsWith("You already drew", Refusal(() => Game.Draw(j)));
            // Every card is either still in the deck or held by an entry, so together they always
            // total 52.
            Assert.Equal(52, j.Deck.Count + j.Entries.Count(e => e.Card >= 0));
            // Every entry has drawn by this point, so the deck and the entry cards together are
            // exactly 0–51 with no repeats.
            Assert.Equal(Enumerable.Range(0, 52), j.Deck.Concat(j.Entries.Select(e => e.Card)).OrderBy(x => x));
            Journey empty = Play.At(1); empty.Deck.Clear();
            Assert.Equal("No undrawn cards remain.", Refusal(() => Game.Draw(empty)));
        }

        [Fact]
        public void RollNeedsCardChoiceIntentAndComplication()
        {
            Journey j = Play.At(1);
            // Roll checks in order: card, choice, then intent and complication.
            Assert.Equal("Draw this entry’s card first.", Refusal(() => Game.Roll(j)));
            Game.Draw(j); Entry e = Game.Current(j);
            Assert.StartsWith("Write your character’s choice", Refusal(() => Game.Roll(j)));
            e.Choice = "Sell the catch"; e.Intent = "A fair price";
            // Intent is set but Risk is empty, and the refusal still starts with the
            // intended-result wording, so this one message covers both fields.
            Assert.StartsWith("In Journal Entry, state your intended practical result", Refusal(() => Game.Roll(j)));
            e.Risk = "The buyer haggles"; Game.Roll(j);
            Assert.InRange(e.Roll, 1, 6);
            Assert.StartsWith("This entry already has a resolution", Refusal(() => Game.Roll(j)));
        }

        [Fact]
        public void NoRollAndRollThenApplyExcludeEachOther()
        {
            Journey j = Play.At(1); Game.Draw(j); Entry e = Game.Current(j); e.Choice = "Wait";
            // Apply needs a rolled result; with no roll there is nothing to apply.
            Assert.Equal("There is no pending consequence to apply.", Refusal(() => Game.Apply(j, "none")));
            Game.NoRoll(j);
            Assert.True(e.Resolved); Assert.Equal("No roll needed; tracks unchanged.", e.Consequence);
            Assert.StartsWith("This entry already has a resolution", Refusal(() => Game.NoRoll(j)));
            Journey r = Play.At(1); Game.Draw(r); e = Game.Current(r); e.Choice = "Go"; e.Intent = "Arrive"; e.Risk = "Rain"; Game.Roll(r);
            // A rolled entry cannot be switched to no roll either.
            Assert.StartsWith("This entry already has a resolution", Refusal(() => Game.NoRoll(r)));
        }

        /// <summary>
        /// Sets the die result and the tracks directly, skipping Game.Roll, so Apply can be tested
        /// against chosen numbers.
        /// </summary>
        static Journey Rolled(int roll, int provision, int strain)
        {
            Journey j = Play.At(1); Game.Draw(j); Entry e = Game.Current(j);
            e.Choice = "Go"; e.Intent = "Arrive"; e.Risk = "The cart breaks"; e.Roll = roll; j.Provision = provision; j.Strain = strain;
            return j;
        }

        [Fact]
        public void ApplyCostsBenefitsLimitsAndComplication()
        {
            // Rolls 1–4 ask for a cost. For example, a roll of 3 with Provision 3 and "p-" leaves
            // Provision at 2.
            Journey j = Rolled(3, 3, 0); Game.Apply(j, "p-");
            Assert.Equal(2, j.Provision); Assert.Equal("Provision −1", Game.Current(j).Consequence); Assert.Equal(2, Game.Current(j).AfterP);
            j = Rolled(1, 3, 2); Game.Apply(j, "s+"); Assert.Equal(3, j.Strain);
            // A benefit is never offered on a roll of 1–4.
            Assert.Equal("Choose an available cost.", Refusal(() => Game.Apply(Rolled(2, 3, 2), "p+")));
            Assert.Equal("Provision cannot go below zero.", Refusal(() => Game.Apply(Rolled(4, 0, 1), "p-")));
            Assert.Equal("Strain cannot go above four.", Refusal(() => Game.Apply(Rolled(4, 1, 4), "s+")));
            // A complication is refused while Strain can still rise from 3 to 4.
            Assert.Equal("Choose an available cost.", Refusal(() => Game.Apply(Rolled(4, 0, 3), "complication")));
            // With Provision at 0 and Strain at 4, no track cost is possible. The complication
            // leaves both tracks as they are and records the Risk text.
            j = Rolled(2, 0, 4); Game.Apply(j, "complication");
            Assert.Equal("New complication: The cart breaks", Game.Current(j).Consequence); Assert.Equal(0, j.Provision); Assert.Equal(4, j.Strain);
            // Rolls 5–6 give a benefit. Provision may rise to six and Strain may fall to zero.
            j = Rolled(5, 5, 3); Game.Apply(j, "p+"); Assert.Equal(6, j.Provision);
            j = Rolled(6, 5, 3); Game.Apply(j, "s-"); Assert.Equal(2, j.Strain);
            j = Rolled(6, 5, 3); Game.Apply(j, "none"); Assert.Equal("Progress; no track change.", Game.Current(j).Consequence);
            Assert.Equal("Provision is already at six.", Refusal(() => Game.Apply(Rolled(5, 6, 0), "p+")));
            Assert.Equal("Strain is already zero.", Refusal(() => Game.Apply(Rolled(6, 6, 0), "s-")));
            // A cost is never offered on a roll of 5 or 6.
            Assert.Equal("Choose a benefit or no change.", Refusal(() => Game.Apply(Rolled(6, 3, 0), "p-")));
        }

        [Fact]
        public void CompleteNeedsResolutionJournalAndEntryElevenResponseThenFinish()
        {
            // Entry 11 needs its passage read before the draw.
            Journey j = Play.At(11); Entry e = Game.Current(j); e.ScriptureRead = true; Game.Draw(j);
            Assert.StartsWith("Resolve the practical outcome", Refusal(() => Game.Complete(j)));
            e.Choice = "Listen"; Game.NoRoll(j);
            Assert.StartsWith("Write a few words", Refusal(() => Game.Complete(j)));
            e.Journal = "I stayed to hear them.";
            // Entry 11 alone also needs a response chosen.
            Assert.StartsWith("Choose your character’s response at Entry 11", Refusal(() => Game.Complete(j)));
            e.Response = Content.Responses[0]; Game.Complete(j);
            Assert.Equal(12, Game.Current(j).Number);
            // Finish needs stage 2, which comes only after entry 12 is complete.
            Assert.Equal("Complete all twelve entries first.", Refusal(() => Game.Finish(j)));
            Play.Through(j);
            Assert.Equal(2, j.Stage); Assert.Equal(12, j.Entries.Count);
            Assert.Equal("Write your epilogue before finishing.", Refusal(() => Game.Finish(j)));
            j.Epilogue = "Home again."; Game.Finish(j);
            // A finished journey passes Validate.
            Assert.Equal(3, j.Stage); Game.Validate(j);
        }

        [Fact]
        public void ValidateRefusesDamagedJourneys()
        {
            // Changing only the letter case of Id is enough for Validate to refuse the journey.
            Journey j = Play.At(3); j.Id = j.Id.ToUpperInvariant();
            Assert.Equal("Unsupported or damaged journey.", Assert.Throws<InvalidDataException>(() => Game.Validate(j)).Message);
            // Copying a card that an entry already holds into the deck makes a duplicate.
            j = Play.At(3); j.Deck[0] = j.Entries[0].Card;
            Assert.Equal("The deck is incomplete or contains duplicate cards.", Assert.Throws<InvalidDataException>(() => Game.Validate(j)).Message);
            // Validate compares the tracks with what the entries record.
            j = Play.At(3); j.Strain = 1;
            Assert.Equal("Tracks do not match the journal.", Assert.Throws<InvalidDataException>(() => Game.Validate(j)).Message);
            j = Play.At(3); j.Entries[0].Complete = false;
            Assert.Equal("Inconsistent entry state.", Assert.Throws<InvalidDataException>(() => Game.Validate(j)).Message);
            // Save validates before writing, so a damaged journey is never saved.
            Assert.Throws<InvalidDataException>(() => Game.Save(j, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".way")));
        }

        [Fact]
        public void LoadRefusesOverLargeFiles()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".way");
            // The file is made just over twenty million bytes long, and it is refused with the
            // size message rather than a parse error.
            using (FileStream f = File.Create(path)) f.SetLength(20000001L);
            Assert.Equal("This save is too large.", Assert.Throws<InvalidDataException>(() => Game.Load(path)).Message);
            File.Delete(path);
        }

        [Fact]
        public void ScriptureForEntrySevenFollowsTheRoute()
        {
            // A route of −1 means none has been chosen yet, so entry 7 asks for one.
            Assert.Equal("Choose an encounter route at Entry 6.", Content.Scripture(7, -1));
            // The route text and its help text are joined by a blank line.
            Assert.StartsWith(Content.Routes[2] + "\n\n" + Content.RouteHelp[2], Content.Scripture(7, 2));
            Assert.Equal("", Content.Scripture(8, 1));
            // Entry 9's passage does not depend on the route.
            Assert.Contains("Luke 23:32–49", Content.Scripture(9, -1));
        }
    }
}
